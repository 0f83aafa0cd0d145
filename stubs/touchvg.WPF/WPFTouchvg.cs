// Stands for touchvg.WPF.WPFTouchvg, the control of the touchvg vector-drawing engine, with the
// members TextFrameView uses. The engine is not rebuilt: this is a plain pen surface on WPF's
// InkCanvas, with a close button that raises OnWPFTouchvgCloseHandler.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace touchvg.WPF
{
    public enum WPFTouchvgTypeOptions
    {
        /// <summary>Pen drawing.</summary>
        DRAW
    }

    public class WPFTouchvg : UserControl
    {
        private readonly InkCanvas inkCanvas = new InkCanvas { Background = Brushes.Transparent };
        private WPFTouchvgTypeOptions typeOption;

        /// <summary>Raised when the user closes the drawing surface.</summary>
        public event Action OnWPFTouchvgCloseHandler;

        public WPFTouchvg()
        {
            Button close = new Button
            {
                Content = "\u00D7",
                Width = 24,
                Height = 24,
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Top
            };
            close.Click += (s, e) =>
            {
                Action handler = OnWPFTouchvgCloseHandler;
                if (handler != null) handler();
            };
            Grid root = new Grid();
            root.Children.Add(inkCanvas);
            root.Children.Add(close);
            Content = root;
            TypeOption = WPFTouchvgTypeOptions.DRAW;
        }

        public WPFTouchvgTypeOptions TypeOption
        {
            get { return typeOption; }
            set
            {
                typeOption = value;
                if (value == WPFTouchvgTypeOptions.DRAW)
                {
                    inkCanvas.EditingMode = InkCanvasEditingMode.Ink;
                }
            }
        }
    }
}

/*
 * Shows a text-input frame driven by TextFrameViewModel. On load it draws a background image from
 * JournalDataPath + Input_BG_Path. It then shows either a keyboard text view or a handwriting
 * canvas, depending on Input_Mode. On unload, keyboard text is appended to log.txt in the temp
 * folder and the background image is re-encoded. Mouse input on the canvas is forwarded to the
 * view model.
 */
using static CustomControls.Common.ControlHelper;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using touchvg.WPF;
using System.IO;
using CustomControls.Common;

namespace CustomControls.TextFrame
{
    /// <summary>
    /// TextFrameView.xaml 的交互逻辑
    /// </summary>
    public partial class TextFrameView : CommonBaseView
    {
        public TextFrameView()
        {
            InitializeComponent();
        }

        public void OnLoaded(object sender, RoutedEventArgs e)
        {
            LoadControl(sender, e);
        }

        private void mouseWheelInTextBox(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;
        }

        private void LoadKeyBoardView()
        {
            keyBoardView.Visibility = Visibility.Visible;
        }

        private void LoadHandwritingView()
        {
            touchvg.TypeOption = WPFTouchvgTypeOptions.DRAW;
            touchvg.Visibility = System.Windows.Visibility.Visible;
            // Closing the canvas only hides it, so it can be shown again without being rebuilt.
            this.touchvg.OnWPFTouchvgCloseHandler += new System.Action(touchvg_OnWPFTouchvgCloseHandler);
        }

        void touchvg_OnWPFTouchvgCloseHandler()
        {
            touchvg.Visibility = System.Windows.Visibility.Hidden;
        }

        public override void LoadControl(object sender, RoutedEventArgs e)
        {
            // The two parts are joined with no separator, so JournalDataPath must already end with
            // one.
            string imgPath = (DataContext as TextFrameViewModel).JournalDataPath + (DataContext as TextFrameViewModel).Input_BG_Path;
            LayoutRoot.Background = new ImageBrush(new BitmapImage(new Uri(imgPath)));
            // The match is exact and case-sensitive; any other value shows neither the keyboard
            // nor the canvas.
            if ((DataContext as TextFrameViewModel).Input_Mode == "KEYBOARD")
            {
                LoadKeyBoardView();
            }
            else if ((DataContext as TextFrameViewModel).Input_Mode == "HANDWRITING")
            {
                LoadHandwritingView();
            }

            base.LoadControl(sender, e);
        }

        public void OnUnLoaded(object sender, RoutedEventArgs e)
        {
            UnLoadControl(sender, e);
        }

        public override void UnLoadControl(object sender, RoutedEventArgs e)
        {
            // The base unload runs first here, while LoadControl calls its base last.
            base.UnLoadControl(sender, e);
            if ((DataContext as TextFrameViewModel).Input_Mode == "KEYBOARD" && (DataContext as TextFrameViewModel).textFrameTempPath != null)
            {
                // Opened in append mode, so each unload adds the current text to the end of any
                // existing log.
                StreamWriter logWriter = new StreamWriter((DataContext as TextFrameViewModel).textFrameTempPath + "/log.txt",true);
                try
                {
                    logWriter.Write(keyBoardView.Text);
                    logWriter.Flush();
                }
                finally
                {
                    if (logWriter != null) logWriter.Close();
                }
            }

            bool pluginRes = ExtendModel.EncryptedPluginRes;

            // Re-encoding happens only when a background path is set, using the plugin flag read
            // above.
            if ((DataContext as TextFrameViewModel).Input_BG_Path != null)
            {
                EnDecode.ResoEncode((DataContext as TextFrameViewModel).JournalDataPath + (DataContext as TextFrameViewModel).Model.Input_BG_Path, pluginRes);
            }
            
            
        }

        private void touchvg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The canvas is switched back to draw mode on each press before the event is passed to
            // the view model.
            touchvg.TypeOption = WPFTouchvgTypeOptions.DRAW;
            (DataContext as TextFrameViewModel).MouseLeftButtonDownMethod(e);
        }

        private void touchvg_MouseMove(object sender, MouseEventArgs e)
        {
            (DataContext as TextFrameViewModel).MouseMoveMethod(e);
        }

        private void touchvg_MouseUp(object sender, MouseButtonEventArgs e)
        {
           (DataContext as TextFrameViewModel).MouseUpMethod(e);
        }


    }
}

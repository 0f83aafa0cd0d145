/*
 * Adds two offset properties that a binding or storyboard can set. Each change scrolls the viewer
 * to the new offset.
 */
using System.Windows;
using System.Windows.Controls;

namespace CustomControls.Panim.Theme
{
    /// <summary>
    /// 可绑定、可动画的滚动位置。ScrollViewer's own offsets are read-only, so these two
    /// properties carry a wanted offset from a binding or a storyboard to ScrollToHorizontalOffset
    /// and ScrollToVerticalOffset.
    /// </summary>
    public class CusScrollViewer : ScrollViewer
    {
        public static readonly DependencyProperty CurrentHorizontalOffsetProperty = DependencyProperty.Register(
            "CurrentHorizontalOffset", typeof(double), typeof(CusScrollViewer),
            new PropertyMetadata(0.0, (d, e) => ((CusScrollViewer)d).ScrollToHorizontalOffset((double)e.NewValue)));

        public static readonly DependencyProperty CurrentVerticalOffsetProperty = DependencyProperty.Register(
            "CurrentVerticalOffset", typeof(double), typeof(CusScrollViewer),
            new PropertyMetadata(0.0, (d, e) => ((CusScrollViewer)d).ScrollToVerticalOffset((double)e.NewValue)));

        public double CurrentHorizontalOffset
        {
            // Returns the last offset that was set, which can differ from the real scroll position
            // after manual scrolling.
            get { return (double)GetValue(CurrentHorizontalOffsetProperty); }
            set { SetValue(CurrentHorizontalOffsetProperty, value); }
        }

        public double CurrentVerticalOffset
        {
            get { return (double)GetValue(CurrentVerticalOffsetProperty); }
            set { SetValue(CurrentVerticalOffsetProperty, value); }
        }
    }
}

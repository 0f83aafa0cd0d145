/*
 * Thumbnail view code-behind whose Loaded handler defers to CommonBaseView's LoadControl; a left
 * click reads the current show number from the SlideViewModel DataContext.
 */
#region using

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shell;
using CustomControls.Common; 

#endregion
namespace CustomControls.Slide
{
    /// <summary>
    /// 缩略图类
    /// </summary>
    public partial class ThumbImageView:CommonBaseView
    {
        public ThumbImageView()
        {
            InitializeComponent();

        }

        private void userControl_Loaded(object sender, RoutedEventArgs e)
        {
            LoadControl(sender, e);
        }

        public override void LoadControl(object sender, RoutedEventArgs e)
        {
            base.LoadControl(sender, e);
            
        }

        private void thumbImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A DataContext that is not a SlideViewModel makes the as-cast yield null, and this
            // line then throws.
            int curShowNo = (DataContext as SlideViewModel).CurShowNo;
        }
    }
}

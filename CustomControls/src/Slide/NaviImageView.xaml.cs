using System.Windows;
using CustomControls.Common;

namespace CustomControls.Slide
{
    /// <summary>
    /// 导航按钮（上一张/下一张）。SlideViewModel sets navImage and tags the view with its
    /// NavigationType; the XAML hands the mouse to the view model's Nav commands.
    /// </summary>
    public partial class NaviImageView : CommonBaseView
    {
        public NaviImageView()
        {
            InitializeComponent();
        }

        private void naviImageView_Loaded(object sender, RoutedEventArgs e)
        {
            LoadControl(sender, e);
        }
    }
}

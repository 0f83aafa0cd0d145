using System.Windows.Controls;

namespace CustomControls.SlideLine
{
    /// <summary>
    /// 时间轴滑块：a track line and the thumb icon. SlideLineView sets the thumb's Source,
    /// the slider's Width and Visibility, and moves the thumb.
    /// </summary>
    public partial class ImageThumbSlider : UserControl
    {
        public ImageThumbSlider(SlideLineViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}

using CustomControls.Common;

namespace CustomControls.ClickPlay
{
    /// <summary>
    /// 变速滑动条：playSpeed 的刻度是变速文件的角标，0 为原音频。
    /// Shown on the page canvas through ClickPlayView.showClickPlayViewEvent, and twice inside RECSetView.
    /// </summary>
    public partial class ClickPlaySpeedChangeSlider : CommonBaseView
    {
        public ClickPlaySpeedChangeSlider()
        {
            InitializeComponent();
        }
    }
}

/*
 * Forwards the view's Loaded and Unloaded events to the CommonBaseView LoadControl and
 * UnLoadControl hooks, so the base class does all loading and unloading work.
 */
using System.Windows;
using CustomControls.Common;

namespace CustomControls.Popup
{
    /// <summary>
    /// 弹出状态中的图片对象。PopupViewModel.ShowStatus 设置图片、位置、PopupTag 和点击关闭；
    /// 加载时经 LoadControl 发出 ControlLoaded，宿主把它接到 PopupViewModel.OnControlAddInPage，
    /// 由它显示图片并开始点击动画。图片的重新加密由 ICOView.UnLoadControl 负责。
    /// </summary>
    public partial class ImageObjectView : CommonBaseView
    {
        public ImageObjectView()
        {
            InitializeComponent();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The sender and event arguments pass through unchanged to the base hook.
            this.LoadControl(sender, e);
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            this.UnLoadControl(sender, e);
        }
    }
}

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CustomControls.Common;

namespace CustomControls.WeiBo
{
    /// <summary>
    /// WeiBoView.xaml 的交互逻辑：微博列表、刷新和翻页按钮、分享按钮
    /// </summary>
    public partial class WeiBoView : CommonBaseView
    {
        public WeiBoView()
        {
            InitializeComponent();
            DockPanel.SetDock(this.buttonPanel, Dock.Left);
            this.RootPanel.Children.Insert(0, this.buttonPanel);
        }

        public void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.LoadControl(sender, e);
        }

        /// <summary>
        /// The first load hands the view to the view model, whose worker thread fills
        /// _WeiBoitemsControl through it, places the share button and starts the feed. A later
        /// load (the view moved to another parent) leaves the feed as it is.
        /// </summary>
        public override void LoadControl(object sender, RoutedEventArgs e)
        {
            WeiBoViewModel vm = this.DataContext as WeiBoViewModel;
            if (vm.wbView == null)
            {
                vm.wbView = this;

                // 与 ControlHelper 相同：没有分享图片时不解码，也不显示分享按钮
                if (vm.Model.Share_Func_Img_Path != null)
                {
                    Rect box = vm.Share_Func_Box;
                    Canvas.SetLeft(shareButton, box.Left);
                    Canvas.SetTop(shareButton, box.Top);
                    shareButton.Width = box.Width;
                    shareButton.Height = box.Height;
                    shareImage.Source = new ImageSourceConverter().ConvertFromString(vm.JournalDataPath + vm.Model.Share_Func_Img_Path) as ImageSource;
                    shareButton.Visibility = Visibility.Visible;
                }

                vm.WeiBoStart();
            }
            base.LoadControl(sender, e);
        }

        public void OnUnloaded(object sender, RoutedEventArgs e)
        {
            this.UnLoadControl(sender, e);
        }

        /// <summary>
        /// ControlHelper decoded the share image in place; it is encoded again when the view leaves.
        /// </summary>
        public override void UnLoadControl(object sender, RoutedEventArgs e)
        {
            WeiBoViewModel vm = this.DataContext as WeiBoViewModel;
            if (vm.Model.Share_Func_Img_Path != null)
            {
                EnDecode.ResoEncode(vm.JournalDataPath + vm.Model.Share_Func_Img_Path, ControlHelper.ExtendModel.EncryptedPluginRes);
            }
            base.UnLoadControl(sender, e);
        }

        #region 刷新和翻页
        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as WeiBoViewModel).Refresh();
        }

        private void MoreData_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as WeiBoViewModel).MoreData();
        }

        private void LittleData_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as WeiBoViewModel).LittleData();
        }
        #endregion
    }
}

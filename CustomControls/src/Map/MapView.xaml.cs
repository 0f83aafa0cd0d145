/*
 * Writes a map page sized to the embedded browser into the view model's temporary map folder and
 * navigates to it. LoadControl first copies the two marker images the page reads into that folder.
 * A resize after loading writes and opens the page again at the new size. UnLoadControl encodes
 * the annotation image again.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using CustomControls.Common;

namespace CustomControls.Map
{
    /// <summary>
    /// 地图组件：在 WebBrowser 中显示 MapViewModel 写出的天地图页面。
    /// </summary>
    public partial class MapView : CommonBaseView
    {
        public MapView()
        {
            InitializeComponent();
            // Inserted first so that, in a DockPanel, the button panel claims its left strip
            // before the browser fills the remaining space.
            DockPanel.SetDock(this.buttonPanel, Dock.Left);
            this.RootPanel.Children.Insert(0, this.buttonPanel);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.LoadControl(sender, e);
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            this.UnLoadControl(sender, e);
        }

        public override void LoadControl(object sender, RoutedEventArgs e)
        {
            MapViewModel vm = this.DataContext as MapViewModel;
            // 页面从地图临时目录读取定位标注和方向标注
            CopyMarkerImage(vm.mapTempPath, "dtz.png");
            CopyMarkerImage(vm.mapTempPath, "go.png");
            // ShowMap runs after the markers exist, so the page can find them.
            ShowMap();
            base.LoadControl(sender, e);
        }

        /// <summary>
        /// 重新加密 ControlHelper 解密的标注图片
        /// </summary>
        public override void UnLoadControl(object sender, RoutedEventArgs e)
        {
            base.UnLoadControl(sender, e);
            MapViewModel vm = this.DataContext as MapViewModel;
            // Annotation_Image is optional; with none set there is nothing to encode.
            if (vm.Model.Annotation_Image != null)
            {
                EnDecode.ResoEncode(vm.JournalDataPath + vm.Model.Annotation_Image, ControlHelper.ExtendModel.EncryptedPluginRes);
            }
        }

        /// <summary>
        /// 全屏或还原后按新大小重写页面
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // SizeChanged also fires during the first layout, before Loaded. LoadControl does that
            // first ShowMap, so the page is not written twice.
            if (this.IsLoaded)
            {
                ShowMap();
            }
        }

        /// <summary>
        /// 按浏览器大小写出地图页面（每个地图组件一个文件）并打开
        /// </summary>
        private void ShowMap()
        {
            MapViewModel vm = this.DataContext as MapViewModel;
            // The name carries the view model's ID, so two map controls sharing the folder keep
            // separate pages. Each resize overwrites that same file.
            string htmlPath = vm.mapTempPath + "\\map" + vm.ID + ".html";
            // The sizes are truncated to whole pixels, for example 640.7 becomes 640.
            vm.WriteHtmlFile(htmlPath, (int)webBrowser.ActualWidth, (int)webBrowser.ActualHeight);
            webBrowser.Navigate(new Uri(htmlPath));
        }

        private static void CopyMarkerImage(string folder, string name)
        {
            string target = folder + "\\" + name;
            // An existing file is kept as it is, so the resource is copied only the first time for
            // each folder.
            if (!File.Exists(target))
            {
                // Both the resource stream and the new file are disposed when the copy ends, even
                // if it fails.
                using (Stream image = Application.GetResourceStream(new Uri("/CustomControls;component/src/Map/Theme/Image/" + name, UriKind.Relative)).Stream)
                using (FileStream file = File.Create(target))
                {
                    image.CopyTo(file);
                }
            }
        }
    }
}

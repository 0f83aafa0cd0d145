/*
 * Shows a web page inside the control through a WebBrowser, with a back, forward and refresh panel
 * at its left. When Allow_Safari is set, the browser is not used and a left click hands the view
 * model's Url to the system instead. LoadControl navigates at most once for each browser.
 * OnLoadCompleted can zoom the loaded page to the control's width, and the three button handlers
 * act on the browser's own history.
 */
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using CustomControls.Common;

namespace CustomControls.Hylnk
{
    /// <summary>
    /// 超链接组件：在页面上用 WebBrowser 显示网页（可带导航条、按宽度缩放），
    /// 或在 Allow_Safari 时点击后用系统浏览器打开。
    /// </summary>
    public partial class HylnkView : CommonBaseView
    {
        public HylnkView()
        {
            InitializeComponent();
            // The panel is inserted at index 0, so in a DockPanel it takes its left strip before
            // the later children fill the rest.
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

        /// <summary>
        /// 全屏换父控件时会再次加载，已打开的页面不再重新导航
        /// </summary>
        public override void LoadControl(object sender, RoutedEventArgs e)
        {
            HylnkViewModel vm = this.DataContext as HylnkViewModel;
            // With Allow_Safari the embedded browser never navigates; the page is only opened by a
            // click.
            if (!vm.Model.Allow_Safari && webBrowser.Source == null)
            {
                webBrowser.Navigate(vm.Url);
            }
            base.LoadControl(sender, e);
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            HylnkViewModel vm = this.DataContext as HylnkViewModel;
            if (vm.Model.Allow_Safari)
            {
                // Marking the click handled stops it from also reaching parent controls.
                e.Handled = true;
                Process.Start(vm.Url);
            }
        }

        /// <summary>
        /// Scale_To_Fit：把页面按控件宽度缩放
        /// </summary>
        private void OnLoadCompleted(object sender, NavigationEventArgs e)
        {
            HylnkViewModel vm = this.DataContext as HylnkViewModel;
            object doc = webBrowser.Document;
            // scrollWidth is the page's full laid-out width. For example, a 1600 px page in an 800
            // px browser gets the zoom "0.5". The pageWidth > 0 check keeps an empty page from
            // dividing by zero, and InvariantCulture keeps the decimal point a '.' in any locale.
            if (vm.Model.Scale_To_Fit && doc != null)
            {
                // mshtml 文档经 IDispatch 访问
                dynamic body = ((dynamic)doc).body;
                double pageWidth = body.scrollWidth;
                if (pageWidth > 0)
                {
                    body.style.zoom = (webBrowser.ActualWidth / pageWidth).ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        private void OnBackClick(object sender, RoutedEventArgs e)
        {
            // Only steps back when the browser reports a history entry; otherwise the click does
            // nothing.
            if (webBrowser.CanGoBack)
            {
                webBrowser.GoBack();
            }
        }

        private void OnForwardClick(object sender, RoutedEventArgs e)
        {
            if (webBrowser.CanGoForward)
            {
                webBrowser.GoForward();
            }
        }

        private void OnRefreshClick(object sender, RoutedEventArgs e)
        {
            webBrowser.Refresh();
        }
    }
}

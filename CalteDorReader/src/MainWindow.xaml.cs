/*
 * Main reader window that connects a DpubViewController to the PageView and to the navigation bar,
 * the contents list and the resource list. When the structure has loaded, plugin settings are
 * copied into the shared ControlHelper and MainMsg state and the plugin root path is fixed. When
 * the pages have loaded, navigation is enabled and the first page is shown. Each page change
 * reloads the page view, refreshes the counters and contents list, and keeps or switches the
 * background music. Plugins reach the window through delegates to pause music, jump to pages and
 * move controls into a full-screen layer.
 */
using CalteDor.Common;
using CalteDor.Controller;
using CustomControls.Common;
using CustomControls.Common.CustomEventArgs;
using MainFrame.Model;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace CalteDorReader
{
    /// <summary>
    /// 主窗口：打开教材，显示当前页面，翻页与目录
    /// </summary>
    public partial class MainWindow : Window
    {
        private DpubViewController _controller = new DpubViewController();
        private MainViewModel _mainViewModel;
        private MediaPlayer _bgMusicPlayer = new MediaPlayer();
        /// <summary>
        /// Path of the track the player was last given, or null; PlayBGMusic compares each page's
        /// track against it to decide between resuming and reopening.
        /// </summary>
        private string _bgMusicPath;
        /// <summary>
        /// Loop flag of the current page, read when a track ends to decide whether to restart it.
        /// </summary>
        private bool _bgMusicLoop;
        /// <summary>
        /// Plugin resource folder under JournalData, ending with a backslash; it is set when the
        /// structure loads and passed to every ShowPage.
        /// </summary>
        private string _pluginRootPath;

        public MainWindow(string dpubPath)
        {
            InitializeComponent();
            _bgMusicPlayer.MediaEnded += BGMusicPlayer_MediaEnded;
            // The page view copies these delegates into each plugin control as the control is
            // added, so they are set before any page is shown.
            pageView.controlBGMusicEvent = OnControlBGMusic;
            pageView.goToPageEvent = OnGoToPage;
            pageView.showControlHostInWindowEvent = OnShowControlHostInWindow;
            pageView.embedControlFullScreenEvent = OnEmbedControlFullScreen;
            pageView.embedControlUnFullScreenEvent = OnEmbedControlUnFullScreen;
            _controller.OnStructModelCompleted += Controller_OnStructModelCompleted;
            _controller.OnPageModelCompleted += Controller_OnPageModelCompleted;
            _controller.PageChanged += Controller_PageChanged;
            // LoadDpub comes last, so every controller handler above is already attached when
            // loading starts raising events.
            _controller.LoadDpub(dpubPath);
        }

        #region 加载
        /// <summary>
        /// 第一页之前：教材的加密与路径设置交给插件，屏幕 DPI 用于把插件的毫米坐标换算成像素
        /// </summary>
        private void Controller_OnStructModelCompleted(MainViewModel mainViewModel)
        {
            _mainViewModel = mainViewModel;
            FXModel fx = mainViewModel.ExtendModel;
            // These values go into the static ControlHelper state that plugin loading in
            // PageView.ShowPage reads; IsRelativeResPath is taken from the same
            // AbsolutePluginResPath value.
            ControlHelper.ExtendModel.AppName = fx.AppName;
            ControlHelper.ExtendModel.EncryptedExfc = fx.EncryptedExfc;
            ControlHelper.ExtendModel.EncryptedPluginRes = fx.EncryptedPluginRes;
            ControlHelper.ExtendModel.EncryptedLogo = fx.EncryptedLogo;
            ControlHelper.ExtendModel.AbsolutePluginResPath = fx.AbsolutePluginResPath;
            ControlHelper.IsRelativeResPath = fx.AbsolutePluginResPath;
            // DPI of the monitor showing this window, e.g. 96 at 100% scaling or 144 at 150%.
            MainMsg.maindpi = VisualTreeHelper.GetDpi(this).PixelsPerInchX;
            // A null PluginResBaseLoc yields the JournalData folder itself; e.g. a magazine at
            // C:\b with location Res gives C:\b\JournalData\Res\.
            _pluginRootPath = Path.Combine(mainViewModel.MagazineFullPath, "JournalData", mainViewModel.MainModel.PluginResBaseLoc ?? "") + "\\";
        }

        private void Controller_OnPageModelCompleted(PageModelManager pageModelManager)
        {
            // Navigation stays disabled until pages exist; the direction button is enabled only
            // when PageDirection is the string "2".
            navigationBar.IsEnabled = true;
            directionButton.IsEnabled = _mainViewModel.MainModel.PageDirection == "2";
            _controller.FirstPageModel();
            // 资源列表缓存在以 "book" 开始的相对路径下
            if (_mainViewModel.MagazineFullPath.Contains("book"))
            {
                DpubResourceFinder finder = new DpubResourceFinder();
                finder.RunWorkerCompleted += ResourceFinder_RunWorkerCompleted;
                finder.FindResources(_mainViewModel.MagazineFullPath, _mainViewModel.StructInfoModel, pageModelManager.ALLPage);
            }
        }

        private void ResourceFinder_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // On error the list keeps its old content; the result must be a JSON array string
            // whose items carry the "index" field read by Resource_SelectionChanged.
            if (e.Error == null)
            {
                resourceList.ItemsSource = JArray.Parse((string)e.Result);
            }
        }
        #endregion

        #region 显示页面
        private void Controller_PageChanged(PageModel page)
        {
            // Controls left in the full-screen layer from the previous page are dropped before the
            // new page is built.
            fullScreenLayer.Children.Clear();
            fullScreenLayer.Visibility = Visibility.Collapsed;
            // ShowPage calls LeavePage itself, so the previous page's plugins are torn down here
            // as well.
            pageView.ShowPage(page.JPGPath, page.CEBXPath, page.PageXmlPath, _pluginRootPath);
            pageBox.Text = _controller.CurrentPageIndex.ToString();
            pageCount.Text = "/ " + _controller.ALLPage.Count;
            // 目录与方向按钮随浏览方向
            List<ArticleViewModel> articles = _controller.SubDirection ? _controller.PageModelManager.SubDirectionArticleViewModel : _controller.PageModelManager.AllArticleViewModel;
            // The contents list is reassigned only when the direction's article list changes, so
            // turning pages within one direction does not rebuild it.
            if (contentsList.ItemsSource != articles)
            {
                contentsList.ItemsSource = articles;
            }
            directionButton.IsChecked = _controller.SubDirection;
            PlayBGMusic(page.BGMusicNameInPages, page.BGMusicPlayLoop);
        }

        /// <summary>
        /// 下一页是同一首背景音乐时继续播放（上一页的插件暂停了它时也继续）
        /// </summary>
        private void PlayBGMusic(string path, bool loop)
        {
            _bgMusicLoop = loop;
            // When the track is the same (both null included) the player is resumed instead of
            // reopened; with no track nothing plays.
            if (path == _bgMusicPath)
            {
                if (path != null)
                {
                    _bgMusicPlayer.Play();
                }
                return;
            }
            _bgMusicPath = path;
            // The old track is stopped and released before a new one is opened; a missing file
            // leaves the player closed.
            _bgMusicPlayer.Stop();
            _bgMusicPlayer.Close();
            if (path != null && File.Exists(path))
            {
                _bgMusicPlayer.Open(new Uri(path));
                _bgMusicPlayer.Play();
            }
        }

        /// <summary>
        /// 插件播放声音时暂停背景音乐，停止后继续
        /// </summary>
        private void OnControlBGMusic(object sender, ControlBGMusicEventArgs e)
        {
            // Music resumes only when a background track is set; with no track this stays silent.
            if (e.OtherAudioPlaying)
            {
                _bgMusicPlayer.Pause();
            }
            else if (_bgMusicPath != null)
            {
                _bgMusicPlayer.Play();
            }
        }

        private void BGMusicPlayer_MediaEnded(object sender, EventArgs e)
        {
            // A non-looping track simply ends; a looping one is rewound to zero and played again.
            if (_bgMusicLoop)
            {
                _bgMusicPlayer.Position = TimeSpan.Zero;
                _bgMusicPlayer.Play();
            }
        }
        #endregion

        #region 翻页
        private void First_Click(object sender, RoutedEventArgs e)
        {
            _controller.FirstPageModel();
        }

        private void Previous_Click(object sender, RoutedEventArgs e)
        {
            _controller.PreviousPageModel();
        }

        private void Next_Click(object sender, RoutedEventArgs e)
        {
            _controller.NextPageModel();
        }

        private void Last_Click(object sender, RoutedEventArgs e)
        {
            _controller.LastPageModel();
        }

        private void Direction_Click(object sender, RoutedEventArgs e)
        {
            _controller.SwitchDirection();
        }

        private void PageBox_KeyDown(object sender, KeyEventArgs e)
        {
            int pageIndex;
            // Non-numeric text and keys other than Enter are ignored; after the jump the box shows
            // the controller's current index, which may differ from what was typed.
            if (e.Key == Key.Enter && int.TryParse(pageBox.Text, out pageIndex))
            {
                _controller.GotoPageModel(pageIndex);
                pageBox.Text = _controller.CurrentPageIndex.ToString();
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Keys typed into a text box such as the page box, and all keys before pages are
            // loaded, are left to normal handling.
            if (e.OriginalSource is TextBox || !navigationBar.IsEnabled)
            {
                return;
            }
            switch (e.Key)
            {
                case Key.Home: _controller.FirstPageModel(); break;
                case Key.Left: case Key.PageUp: _controller.PreviousPageModel(); break;
                case Key.Right: case Key.PageDown: _controller.NextPageModel(); break;
                case Key.End: _controller.LastPageModel(); break;
                // Unlisted keys return before Handled is set, so they keep routing normally.
                default: return;
            }
            e.Handled = true;
        }

        private void Contents_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ArticleViewModel article = contentsList.SelectedItem as ArticleViewModel;
            // Articles without pages are ignored; otherwise the jump goes to the index of the
            // article's first page.
            if (article != null && article.PageList != null && article.PageList.Count > 0)
            {
                _controller.GotoPageModel(article.PageList[0].PageIndex);
            }
        }
        #endregion

        #region 插件全屏与跳转
        private void OnGoToPage(object sender, GoToPageArgs e)
        {
            // Plugins address pages by PageID, which is mapped here to a PageIndex; unknown IDs
            // are ignored.
            PageModel page = _controller.ALLPage.Find(item => item.PageID == e.PageID);
            if (page != null)
            {
                // 弹出层的处理程序返回之后再翻页
                Dispatcher.BeginInvoke(new Action(() => _controller.GotoPageModel(page.PageIndex)));
            }
        }

        private void OnShowControlHostInWindow(object sender, ShowControlHostInWindowEventArgs e)
        {
            ShowFullScreen(e.Content as CommonBaseView);
        }

        private void OnEmbedControlFullScreen(object sender, ShowEmbedControlFullScreenEventArgs e)
        {
            ShowFullScreen(e.Content);
        }

        /// <summary>
        /// 控件移入全屏层，铺满页面区域
        /// </summary>
        private void ShowFullScreen(CommonBaseView view)
        {
            // The control is detached from its current panel first, because a WPF element can have
            // only one parent and adding it to the layer while it still has one throws.
            Panel parent = VisualTreeHelper.GetParent(view) as Panel;
            if (parent != null)
            {
                parent.Children.Remove(view);
            }
            // NaN sizes let the control stretch to fill the layer instead of keeping its fixed
            // size on the page.
            view.Width = double.NaN;
            view.Height = double.NaN;
            fullScreenLayer.Children.Add(view);
            fullScreenLayer.Visibility = Visibility.Visible;
        }

        private void OnEmbedControlUnFullScreen(object sender, ShowEmbedControlFullScreenEventArgs e)
        {
            fullScreenLayer.Children.Remove(e.Content);
            // The layer collapses only when its last full-screen control has gone.
            if (fullScreenLayer.Children.Count == 0)
            {
                fullScreenLayer.Visibility = Visibility.Collapsed;
            }
        }
        #endregion

        private void Resource_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            JObject resource = resourceList.SelectedItem as JObject;
            if (resource != null)
            {
                // 资源列表的页码是主方向的
                _controller.GotoPageModel(false, (int)resource["index"]);
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Plugin controls are removed from the page before the music player is closed and the
            // controller unloaded.
            pageView.LeavePage();
            _bgMusicPlayer.Close();
            _controller.Unload();
        }
    }
}

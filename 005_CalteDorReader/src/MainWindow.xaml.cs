using CalteDor.Common;
using CalteDor.Controller;
using MainFrame.Model;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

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
        private string _bgMusicPath;
        private bool _bgMusicLoop;

        public MainWindow(string dpubPath)
        {
            InitializeComponent();
            _bgMusicPlayer.MediaEnded += BGMusicPlayer_MediaEnded;
            _controller.OnStructModelCompleted += Controller_OnStructModelCompleted;
            _controller.OnPageModelCompleted += Controller_OnPageModelCompleted;
            _controller.PageChanged += Controller_PageChanged;
            _controller.LoadDpub(dpubPath);
        }

        #region 加载
        private void Controller_OnStructModelCompleted(MainViewModel mainViewModel)
        {
            _mainViewModel = mainViewModel;
        }

        private void Controller_OnPageModelCompleted(PageModelManager pageModelManager)
        {
            contentsList.ItemsSource = pageModelManager.AllArticleViewModel;
            navigationBar.IsEnabled = true;
            _controller.FristPageModel();
        }
        #endregion

        #region 显示页面
        private void Controller_PageChanged(PageModel page)
        {
            if (File.Exists(page.JPGPath))
            {
                BitmapImage bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.UriSource = new Uri(page.JPGPath);
                bitmap.EndInit();
                pageImage.Source = bitmap;
                pageCanvas.Width = pageImage.Width = bitmap.PixelWidth;
                pageCanvas.Height = pageImage.Height = bitmap.PixelHeight;
            }
            else
            {
                pageImage.Source = null;
            }
            pageBox.Text = _controller.CurrentPageIndex.ToString();
            pageCount.Text = "/ " + _controller.TotalPageCount;
            PlayBGMusic(page.BGMusicNameInPages, page.BGMusicPlayLoop);
        }

        /// <summary>
        /// 下一页是同一首背景音乐时继续播放
        /// </summary>
        private void PlayBGMusic(string path, bool loop)
        {
            _bgMusicLoop = loop;
            if (path == _bgMusicPath)
            {
                return;
            }
            _bgMusicPath = path;
            _bgMusicPlayer.Stop();
            _bgMusicPlayer.Close();
            if (path != null && File.Exists(path))
            {
                _bgMusicPlayer.Open(new Uri(path));
                _bgMusicPlayer.Play();
            }
        }

        private void BGMusicPlayer_MediaEnded(object sender, EventArgs e)
        {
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
            _controller.FristPageModel();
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

        private void PageBox_KeyDown(object sender, KeyEventArgs e)
        {
            int pageIndex;
            if (e.Key == Key.Enter && int.TryParse(pageBox.Text, out pageIndex))
            {
                _controller.GotoPageModel(pageIndex);
                pageBox.Text = _controller.CurrentPageIndex.ToString();
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.OriginalSource is TextBox || !navigationBar.IsEnabled)
            {
                return;
            }
            switch (e.Key)
            {
                case Key.Home: _controller.FristPageModel(); break;
                case Key.Left: case Key.PageUp: _controller.PreviousPageModel(); break;
                case Key.Right: case Key.PageDown: _controller.NextPageModel(); break;
                case Key.End: _controller.LastPageModel(); break;
                default: return;
            }
            e.Handled = true;
        }

        private void Contents_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ArticleViewModel article = contentsList.SelectedItem as ArticleViewModel;
            if (article != null && article.PageList != null && article.PageList.Count > 0)
            {
                _controller.GotoPageModel(article.PageList[0].PageIndex);
            }
        }
        #endregion

        private void Window_Closed(object sender, EventArgs e)
        {
            _bgMusicPlayer.Close();
            _controller.Unload();
        }
    }
}

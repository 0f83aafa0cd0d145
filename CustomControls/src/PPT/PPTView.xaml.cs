/*
 * Plays a lecture video beside its slides. LoadControl picks the cover image, hands the
 * MediaElement to the view model and lets it prepare playback. On play, a 200 ms timer reports the
 * video position to ShowSlideAt and the page's background music is paused through
 * controlBGMusicEvent. When the video ends, the timer stops, the video rewinds, the slide image
 * shows again and the music resumes. Unloading stops everything and encodes again the slides,
 * cover and video.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using CustomControls.Common;
using CustomControls.Common.CustomEventArgs;

namespace CustomControls.PPT
{
    /// <summary>
    /// 幻灯片与讲课视频：显示封面（或第一张幻灯片），播放时隐藏封面，播放 ppt.mp4 并显示当前的幻灯片。
    /// </summary>
    public partial class PPTView : CommonBaseView
    {
        /// <summary>
        /// 播放前/后景音乐事件，由宿主（或 PanimView）赋值
        /// </summary>
        public EventHandler<ControlBGMusicEventArgs> controlBGMusicEvent;

        /// <summary>
        /// 播放时按播放位置更换幻灯片
        /// </summary>
        private DispatcherTimer slideTimer = new DispatcherTimer();

        public PPTView()
        {
            InitializeComponent();
            // Added as the grid's last child, so the button panel is drawn above the video and the
            // slide image.
            this.RootGrid.Children.Add(this.buttonPanel);
            // With this interval, the slide shown can trail the video position by up to about 200
            // ms.
            slideTimer.Interval = TimeSpan.FromMilliseconds(200);
            slideTimer.Tick += slideTimer_Tick;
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
            PPTViewModel vm = this.DataContext as PPTViewModel;
            // Gives the view model a way back to this view.
            vm.pptView = this;
            // JPGFileArray 已含完整路径，封面路径相对 JournalDataPath
            if (vm.FPO_Content_Image != null)
            {
                // A cover image wins over the first slide; with neither, DefaultPPTImage keeps
                // whatever it held.
                vm.DefaultPPTImage = vm.JournalDataPath + vm.FPO_Content_Image;
            }
            else if (vm.JPGFileArray != null && vm.JPGFileArray.Length > 0)
            {
                vm.DefaultPPTImage = vm.JPGFileArray[0];
            }
            // Runs after DefaultPPTImage is set, so the view model prepares playback with the
            // chosen cover.
            vm.InitPlay(this.mediaPlayer);
            base.LoadControl(sender, e);
        }

        /// <summary>
        /// 停止视频，把 ControlHelper 解密的幻灯片、封面和视频重新加密
        /// </summary>
        public override void UnLoadControl(object sender, RoutedEventArgs e)
        {
            base.UnLoadControl(sender, e);
            slideTimer.Stop();
            // Close releases the opened media before ResoEncode rewrites the video file below.
            mediaPlayer.Stop();
            mediaPlayer.Close();
            PPTViewModel vm = this.DataContext as PPTViewModel;
            // The single EncryptedPluginRes flag is passed to every ResoEncode call here.
            bool Isdecode = ControlHelper.ExtendModel.EncryptedPluginRes;
            if (vm.JPGFileArray != null)
            {
                for (int i = 0; i < vm.JPGFileArray.Length; i++)
                {
                    // These entries are already full paths, unlike the cover and the video, which
                    // are joined to JournalDataPath.
                    EnDecode.ResoEncode(vm.JPGFileArray[i], Isdecode);
                }
            }
            if (vm.FPO_Content_Image != null)
            {
                EnDecode.ResoEncode(vm.JournalDataPath + vm.FPO_Content_Image, Isdecode);
            }
            if (vm.VideoFile != null)
            {
                EnDecode.ResoEncode(vm.JournalDataPath + vm.VideoFile, Isdecode);
            }
        }

        /// <summary>
        /// 与 PLayCommand 同时触发：讲课视频开始，开始更换幻灯片，暂停页面背景音乐
        /// </summary>
        private void OnPlayClick(object sender, RoutedEventArgs e)
        {
            slideTimer.Start();
            if (controlBGMusicEvent != null)
            {
                // true marks the start of playback; OnMediaEnded sends false.
                controlBGMusicEvent(this, new ControlBGMusicEventArgs(true));
            }
        }

        /// <summary>
        /// 播完回到开头，重新显示幻灯片和播放按钮，恢复背景音乐
        /// </summary>
        private void OnMediaEnded(object sender, RoutedEventArgs e)
        {
            slideTimer.Stop();
            // Stop returns the position to the start, so the next play begins from the first
            // slide.
            mediaPlayer.Stop();
            pptimage.Visibility = Visibility.Visible;
            if (controlBGMusicEvent != null)
            {
                controlBGMusicEvent(this, new ControlBGMusicEventArgs(false));
            }
        }

        /// <summary>
        /// Every tick passes the current video position to the view model, which chooses the slide
        /// to show.
        /// </summary>
        private void slideTimer_Tick(object sender, EventArgs e)
        {
            (this.DataContext as PPTViewModel).ShowSlideAt(mediaPlayer.Position);
        }
    }
}

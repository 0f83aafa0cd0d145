/*
 * Code-behind for a video view driven by a VideoViewModel. On load it picks a preview image,
 * either the model's FPO_Content_Image or a frame written by the native GenMp4Image into a fresh
 * temp file, then hooks the delayplay timer and prepares the MediaElement. When delayplay ticks,
 * playback starts, the preview is hidden and the view may go full screen. When the media ends, it
 * either loops or rewinds, pauses and may leave full screen. Unloading stops the player and timer,
 * then encodes the logo, preview and video files.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

using CustomControls.Common;
using CustomControls.Common.CustomEventArgs;

using CustomControls.Core;

using CustomControls.ClickPlay;

using System.IO; 
using GalaSoft.MvvmLight.Messaging;
using System.Windows.Interop;

namespace CustomControls.Video
{
    /// <summary>
    /// Interaction logic for UserControl1.xaml
    /// </summary>
    public partial class VideoView : CommonBaseView
    {
        private String videoimgpath;

        /// <summary>
        /// Native export taking a video path and an output image path. Success is judged afterwards
        /// by whether the output file exists, not by the return value.
        /// </summary>
        [DllImport("FFmpegWrapper.dll", EntryPoint = "_GenMp4Image@8", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern int GenMp4Image(String infilename, String outfilename);

        public VideoView()
        {
            InitializeComponent();
            this.RootGrid.Children.Add(this.buttonPanel);
            // The registered handler has an empty body, so received NotificationMessages have no
            // effect here.
            Messenger.Default.Register<NotificationMessage>(this, (nm) =>
                {
                });
            this.MouseLeftButtonDown += new MouseButtonEventHandler(this.VideoView_MouseLeftButtonDown);
            this.MouseLeftButtonUp += new MouseButtonEventHandler(this.VideoView_MouseLeftButtonUp);
        }

        /// <summary>
        /// Both left-button handlers mark the event handled, so it stops routing to ancestor
        /// elements.
        /// </summary>
        private void VideoView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private void VideoView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }


        /// <summary>
        /// Stopping delayplay as well keeps a pending tick from starting playback after the view
        /// has stopped.
        /// </summary>
        public void VideoSTOP()
        {

            mediaPlayer.Stop();
            mediaPlayer.Close();
            (this.DataContext as VideoViewModel).delayplay.Stop();
        }

        public void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.LoadControl(sender, e);
        }

        public override void LoadControl(object sender, RoutedEventArgs e)
        {
            bool Isdecode = ControlHelper.ExtendModel.EncryptedPluginRes;
            if ((this.DataContext as VideoViewModel).Model.FPO_Content_Image != null)

            {
                String previewPath = null;
                try
                {
                    // The BitmapImage is built only to test that the image loads, and its path
                    // becomes the preview on success. On failure videores becomes -1, which blocks
                    // the timer hookup and autoplay below, and an error image is shown.
                    BitmapImage bitmap = new BitmapImage(new Uri((this.DataContext as VideoViewModel).JournalDataPath + (this.DataContext as VideoViewModel).Model.FPO_Content_Image));
                    previewPath = (this.DataContext as VideoViewModel).JournalDataPath + (this.DataContext as VideoViewModel).Model.FPO_Content_Image;
                   
                }
                catch
                {
                    (this.DataContext as VideoViewModel).videores = -1;
                    previewPath = "../Common/Theme/Image/ImageError.png";
                }
                (this.DataContext as VideoViewModel).videobmp = previewPath;
                
            }
            else
            {
                string videoPath = (this.DataContext as VideoViewModel).JournalDataPath + (this.DataContext as VideoViewModel).Model.Video_Path;
//生成临时文件名，如果存在，则数字累加再找
                for (int i = 0; ; i++)
                {
                    // Numbering starts at 1 and the first missing name is used, so with
                    // videoimg1.png and videoimg2.png present the frame goes to videoimg3.png. The
                    // name carries a leading backslash, so videoTempPath is joined without a
                    // trailing one.
                    string fileName = @"\videoimg"+(i+1).ToString()+".png";
                    videoimgpath = (this.DataContext as VideoViewModel).videoTempPath + fileName;
                    if (!System.IO.File.Exists(videoimgpath))
                    {
                        break;
                    }
                }
                GenMp4Image(videoPath, videoimgpath);
                // If the native call produced no file, a fallback image is shown; videores is left
                // unchanged on this path.
                if (!System.IO.File.Exists(videoimgpath))
                {
                    videoimgpath = "../Common/Theme/Image/videoimgerror.jpg";
                }
                (this.DataContext as VideoViewModel).videobmp = videoimgpath;
            }

            (this.DataContext as VideoViewModel).videoview = this;
            LogoModel.SetLogoPos((this.DataContext as VideoViewModel).JournalDataPath, this, logoimg);
            // Removing the handler before adding it keeps a single subscription when LoadControl
            // runs more than once.
            if ((this.DataContext as VideoViewModel).videores == 0)
            {
                (this.DataContext as VideoViewModel).delayplay.Tick-=delayplay_Completed;
                (this.DataContext as VideoViewModel).delayplay.Tick+=delayplay_Completed;
            }
            // InitPlay runs only while mediaPlayer is still a child of grid0, the same condition
            // AfterAnimation checks.
            if (this.grid0.Children.Contains(this.mediaPlayer))
            {
                (this.DataContext as VideoViewModel).InitPlay(this.mediaPlayer);
            }
            base.LoadControl(sender, e);

        }

        public override void ViewStoryboard_Completed(object sender, EventArgs e)
        {
            base.ViewStoryboard_Completed(sender, e);
        }

        /// <summary>
        /// All three animation hooks lead to AfterAnimation, so autoplay is decided in one place
        /// whether or not an animation runs.
        /// </summary>
        public override void CallWhenNoAnimation()
        {
            AfterAnimation();
        }

        public override void CallAfterLoadAnimation()
        {
            AfterAnimation();
        }

        public override void CallAfterClickAnimation()
        {
            AfterAnimation();
        }

        public void AfterAnimation()
        {
            // Autoplay needs four things: the view visible, the player still in grid0, the model's
            // Auto_Play set and a preview that loaded (videores 0).
            if (Visibility.Visible == this.Visibility &&this.grid0.Children.Contains(this.mediaPlayer) && (this.DataContext as VideoViewModel).Model.Auto_Play && (this.DataContext as VideoViewModel).videores == 0)
            {
                (this.DataContext as VideoViewModel).VideoPLAY(false);
            }
        }

        public void OnUnloaded(object sender, RoutedEventArgs e)
        {
            this.UnLoadControl(sender, e);
        }

        public override void UnLoadControl(object sender, RoutedEventArgs e)
        {
            // After playback stops, the logo, the FPO image and the video that ControlHelper
            // decoded are re-encrypted, each under its own flag.
            base.UnLoadControl(sender, e);
            this.VideoSTOP();
            bool Isdecode = ControlHelper.ExtendModel.EncryptedPluginRes;
            // EncryptedLogo governs only the logo; the preview and the video use
            // EncryptedPluginRes.
            bool iseecode = ControlHelper.ExtendModel.EncryptedLogo;
            if ((this.DataContext as VideoViewModel).Model.Logo_Loc != null)
            {
                EnDecode.ResoEncode((this.DataContext as VideoViewModel).JournalDataPath + (this.DataContext as VideoViewModel).Model.Logo_Loc, iseecode);
            }
            if ((this.DataContext as VideoViewModel).Model.FPO_Content_Image != null)
            {

                EnDecode.ResoEncode((this.DataContext as VideoViewModel).JournalDataPath + (this.DataContext as VideoViewModel).Model.FPO_Content_Image, Isdecode);
            }
            // The video is encoded with no null check on Video_Path, unlike the two files above.
            EnDecode.ResoEncode((this.DataContext as VideoViewModel).JournalDataPath + (this.DataContext as VideoViewModel).Model.Video_Path, Isdecode);

        }

        private void delayplay_Completed(object sender, EventArgs e)
        {
            VideoViewModel vmodel = this.DataContext as VideoViewModel;
            // Acts only when the view model's Auto_Play is set. In every case the timer is stopped
            // at the end, so each start of delayplay gives at most one play from this handler.
            if (vmodel.Auto_Play)
            {
               

                logoimg.Visibility = System.Windows.Visibility.Hidden;
                
                if ((this.DataContext as VideoViewModel).PanelVisible == System.Windows.Visibility.Visible)
                {
                    buttonPanel.resizeButton.Visibility = Visibility.Visible;
                }
                vmodel.DefaultVideoImageindex = 0;
                vmodel.FPOVisible = System.Windows.Visibility.Collapsed;
                SolidColorBrush brush = new SolidColorBrush();
                // Black replaces the background once the preview is hidden, and the play image
                // switches to the pause icon after Play.
                brush.Color = System.Windows.Media.Color.FromRgb(0,0,0);

                (this.DataContext as VideoViewModel).BackColor = brush;
                mediaPlayer.Play();
                vmodel.Play_Image = "Theme/Image/pause_1.png";

                (this.DataContext as VideoViewModel).controlBGMusicEvent(this, new ControlBGMusicEventArgs(true));
                // Full screen is entered only when AutoFullScreen is set and no custom control is
                // already full screen. The shared ControlHelper flag is set only if a handler
                // exists, while FullScreenState is set either way.
                if (vmodel.AutoFullScreen && !ControlHelper.CustomControlFullScreen)
                {
                    buttonPanel.resizeButton.IsChecked = true;
                    EventHandler handler = GetFullScreenEventHandler;
                    if (handler != null)
                    {
                        handler(this, EventArgs.Empty);
                        ControlHelper.CustomControlFullScreen = true;
                    }
                    FullScreenState = true;
                }
			    vmodel.IsFirstPlay=false;
            }
            (this.DataContext as VideoViewModel).delayplay.Stop();
        }

        private void OnMediaEnded(Object sender, RoutedEventArgs e)
        {
            // With Play_Loop, the player rewinds to zero ticks and plays again. Otherwise it
            // rewinds and pauses, the icon returns to play and controlBGMusicEvent is raised with
            // false.
            if ((this.DataContext as VideoViewModel).Model.Play_Loop)
            {
                mediaPlayer.Position = new TimeSpan(0); 
                mediaPlayer.Play();

            }
            else
            {
                mediaPlayer.Position = new TimeSpan(0);
                mediaPlayer.Pause();
                (this.DataContext as VideoViewModel).Play_Image = "Theme/Image/play_1.png";
                (this.DataContext as VideoViewModel).controlBGMusicEvent(this, new ControlBGMusicEventArgs(false));
                // With the panel visible, only the play button is shown again. Otherwise full
                // screen is left when AutoFullScreen is set, IsFirstPlay is reset and InitPlay
                // prepares the player again.
                if ((this.DataContext as VideoViewModel).PanelVisible == System.Windows.Visibility.Visible)
                {
                    (this.DataContext as VideoViewModel).PlayBtnVisible = System.Windows.Visibility.Visible;
                }
                else
                {
                    if ((this.DataContext as VideoViewModel).AutoFullScreen)
                    {
                        EventHandler handler = GetUnFullScreenEventHandler;
                        if (handler != null)
                        {
                            handler(this, EventArgs.Empty);
                            ControlHelper.CustomControlFullScreen = false;
                        }
                        FullScreenState = false;
                    }
                    (this.DataContext as VideoViewModel).IsFirstPlay = true;
                    (this.DataContext as VideoViewModel).InitPlay(this.mediaPlayer);

                }

            }
        }
    }
}

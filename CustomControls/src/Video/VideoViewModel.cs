/*
 * Drives a video control: it resolves the video file path, chooses between playback and an error
 * image, and toggles play and pause. Play and pause also signal background music and may switch
 * the view to full screen. The constructor ensures a VIDEO folder exists under the system temp
 * path and stores the VideoModel. InitPlay must run after videoview, Model and JournalDataPath are
 * set, because it assigns the MediaElement source and the initial visibility and image state.
 * PlayPauseCmd, reached through PLayCommand, treats the Play_Image path as the play/pause state
 * and uses videores to block playback after a failed setup. Most remaining properties either pass
 * straight through to the model or raise PropertyChanged for binding.
 */
using System;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Media;
using CustomControls.Core;
using System.Windows.Controls;
using CustomControls.Common;
using CustomControls.Common.CustomEventArgs;


namespace CustomControls.Video
{
    public class VideoViewModel : CommonBaseViewModel
    {
        public string videobmp;
        public VideoView videoview;
        /// <summary>
        /// Milliseconds computed by VideoPLAY from Model.Delay_Time.
        /// </summary>
        public int delaytime;
        /// <summary>
        /// 0 (the default) allows playback; InitPlay sets -1 when the path is not a usable MP4
        /// file, and PlayPauseCmd then does nothing.
        /// </summary>
        public int videores;
        /// <summary>
        /// A Windows Forms timer whose interval VideoPLAY sets. Its Tick handler is attached
        /// outside this class.
        /// </summary>
        public System.Windows.Forms.Timer delayplay = new System.Windows.Forms.Timer();
        public string videoTempPath;
        /// <summary>
        /// PlayPauseCmd invokes this with no null check, so it must have a subscriber before the
        /// first play or pause.
        /// </summary>
        public EventHandler<ControlBGMusicEventArgs> controlBGMusicEvent;
        public bool FullScreenState;
        /// <summary>
        /// Lets automatic full screen happen on the first play only.
        /// </summary>
        public bool IsFirstPlay = true;
        public bool AutoFullScreen;

        #region 构造函数
        public VideoViewModel() {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="model"></param>
        public VideoViewModel(VideoModel model)
            : base(model)
        {
            // The path is built as the system temp folder plus FPCViewerTemp\VIDEO.
            // CreateDirectory runs only when the folder is missing.
            string FPCViewerTempPath = System.IO.Path.GetTempPath() + @"FPCViewerTemp\";
            videoTempPath = FPCViewerTempPath + @"VIDEO";
            if (!System.IO.Directory.Exists(videoTempPath))
            {
                System.IO.Directory.CreateDirectory(videoTempPath);
            }   
            // Model is only set here; the parameterless constructor leaves it null, and InitPlay
            // and the pass-through properties then fail.
            videoModel = model;
        }



        #endregion 构造函数
        #region 方法

        public void InitPlay(MediaElement e)
        {
            // A null Local_File counts as local: only a case-insensitive "FALSE" leaves path null.
            string path = null;
            //CEBX中的视频
            if (Model.Local_File != null)
            {
                if (!Model.Local_File.Equals("FALSE", StringComparison.OrdinalIgnoreCase))
                {
                    path = this.JournalDataPath + Video_Path;
                }
            }
            else
            {
                path = this.JournalDataPath + Video_Path;
            }

            // Only a ".mp4" extension is accepted, in any case. Failure sets videores to -1 and
            // the error image, but the source is still assigned below. A null path (Local_File
            // "FALSE") fails the same way and leaves the player without a source.
            if (path == null || path.Substring(path.Length - 4, 4).ToLower() != ".mp4")
            {
                videores = -1;
                videobmp = "../Common/Theme/Image/VideoError.png";

            }
            //视频不存在
            if (!System.IO.File.Exists(path))
            {
                videores = -1;
                videobmp = "../Common/Theme/Image/VideoError.png";
            }


            // The MediaElement source is set directly rather than through MediaSource, so no
            // MediaSource change notification fires. A null path clears the source.
            videoview.mediaPlayer.Source = path != null ? new Uri(path, UriKind.RelativeOrAbsolute) : null;
            DefaultVideoImage = videobmp;
            // InitPlay sets this to 1 and PlayPauseCmd sets it to 0 once playback starts.
            DefaultVideoImageindex = 1;
            FPOVisible = Visibility.Visible;
            PlayBtnVisible = Visibility.Collapsed;
            // A Show_Panel of null or "TRUE" (any case) shows the panel, and any other value hides
            // it. Every branch resets the button image to the play icon, which PlayPauseCmd treats
            // as the paused state.
            if (Show_Panel != null)
            {
                if (Show_Panel.Equals("TRUE", StringComparison.OrdinalIgnoreCase))
                {
                    PanelVisible = Visibility.Visible;
                    this.Play_Image = "Theme/Image/play_1.png";
                }
                else
                {
                    PanelVisible = Visibility.Collapsed;
                    this.Play_Image = "Theme/Image/play_1.png";
                }
            }
            else
            {
                PanelVisible = Visibility.Visible;
                this.Play_Image = "Theme/Image/play_1.png";
            }

            // As with Show_Panel, a missing Full_Screen value counts as true, so automatic full
            // screen is on unless the model says otherwise.
            if (Full_Screen != null)
            {
                if (Full_Screen.Equals("TRUE", StringComparison.OrdinalIgnoreCase))
                {
                    AutoFullScreen = true;
                }
                else
                {
                    AutoFullScreen = false;
                }
            }
            else
            {
                AutoFullScreen = true;
            }

            // BeginInit is called only on a MediaElement that is not yet initialized.
            if (false == e.IsInitialized)
            {
                e.BeginInit();
            }
        }

        #region 图片点击播放/暂停
        RelayCommand<CommonBaseView> _PLayCommand;
        public RelayCommand<CommonBaseView> PLayCommand
        {
            get
            {
                if (_PLayCommand == null)
                {
                    // Created once on first access and cached. The CommonBaseView parameter is
                    // ignored.
                    _PLayCommand = new RelayCommand<CommonBaseView>(e =>
                        {
                            this.PlayPauseCmd();
                        });
                }
                return _PLayCommand;
            }
        }

        public void PlayPauseCmd()
        {
            #region
            // The logo is hidden on every click, even when the early return below blocks playback.
            videoview.logoimg.Visibility = Visibility.Hidden;
            if (videores != 0)
            {
                return;
            }
            if (this.PanelVisible == Visibility.Visible)
            {
                videoview.buttonPanel.resizeButton.Visibility = Visibility.Visible;
            }
            DefaultVideoImageindex = 0;
            FPOVisible = Visibility.Collapsed;
            SolidColorBrush backColor = new SolidColorBrush();
            backColor.Color = Color.FromRgb(0, 0, 0);
            this.BackColor = backColor;
            // The current Play_Image path is the only play/pause state: the play icon means
            // paused, so clicking plays; any other value pauses.
            if (this.Play_Image == "Theme/Image/play_1.png")
            {
                videoview.mediaPlayer.Play();
                this.Play_Image = "Theme/Image/pause_1.png";
                controlBGMusicEvent(this, new ControlBGMusicEventArgs(true));
                // Passing true stops the delay timer, so a pending delayed action cannot fire
                // after a manual play.
                this.VideoPLAY(true);
                PlayBtnVisible = Visibility.Collapsed;
                // Automatic full screen happens only on the first play, and only if the view is
                // not already full screen. IsFirstPlay is cleared after the first play whether or
                // not full screen was entered.
                if (AutoFullScreen && !videoview.FullScreenState && IsFirstPlay)
                {
                    // 执行视频全屏操作
                    videoview.buttonPanel.resizeButton.IsChecked = true;
                    //  应该执行全屏操作
                    EventHandler handler = videoview.GetFullScreenEventHandler;
                    // The view's full-screen delegate is raised with this view model as the
                    // sender. The resize button is checked first so its toggle state matches.
                    if (handler != null)
                        handler(this, EventArgs.Empty);

                    videoview.FullScreenState = true;
                }
                IsFirstPlay = false;
            }
            else
            {
                videoview.mediaPlayer.Pause();
                this.Play_Image = "Theme/Image/play_1.png";
                controlBGMusicEvent(this, new ControlBGMusicEventArgs(false));
                if (this.PanelVisible == Visibility.Visible)
                {
                    // After a pause, the large play button reappears only when the control panel
                    // is shown.
                    PlayBtnVisible = Visibility.Visible;
                }
                
            }

            #endregion
        }
        #endregion 图片点击播放/暂停


        #region 视频播放处理，延迟播放暂停
        public void VideoPLAY(bool IsBtnPlay)
        {
            #region  视频播放处理，延迟播放暂停
            if (IsBtnPlay)
            {
                delayplay.Stop();
            }
            else
            {
                // Delay_Time is in seconds and is truncated to whole milliseconds: 1.5 gives 1500.
                // Any value under 0.001 s truncates to 0 and becomes the 500 ms fallback.
                delaytime = (int)(this.Model.Delay_Time * 1000);
                if (delaytime == 0)
                {
                    delaytime = 500;
                }
                delayplay.Interval = delaytime;
                delayplay.Start();
            }
            #endregion 视频播放处理，延迟播放暂停
        }
        #endregion 视频播放处理，延迟播放暂停


        public override void Start()
        {
            base.Start();
            
        }
        public override void Close()
        {
            base.Close();
        }
        #endregion 方法
        #region 属性
        VideoModel videoModel;

        /// <summary>
        /// 类VideoView的Model层
        /// </summary>
        public VideoModel Model
        {
            set
            {
                videoModel = value;
            }
            get
            {
                return videoModel;
            }
        }


        /// <summary>
        /// Prefix that InitPlay joins directly to Video_Path, with no separator added.
        /// </summary>
        public string JournalDataPath { get; set; }   

        /// <summary>
        /// 媒体视频文件对象
        /// </summary>
        Uri _MediaSource;
        /// <summary>
        /// Raises PropertyChanged on every assignment. InitPlay does not use it.
        /// </summary>
        public Uri MediaSource
        {
            get
            {
                return _MediaSource;
            }
            set
            {
                _MediaSource = value;
                RaisePropertyChanged("MediaSource");
            }
        }

        /// <summary>
        /// 视频文件路径
        /// </summary>
        public string Video_Path
        {
            set
            {
                // Pass-through properties such as this one write the model without raising
                // PropertyChanged, so bound views do not refresh on change.
                Model.Video_Path = value;
            }
            get
            {
                return Model.Video_Path;
            }
        }

        string _DefaultVideoImage;
        /// <summary>
        /// 默认显示的视频图片
        /// </summary>
        public string DefaultVideoImage
        {
            get { return _DefaultVideoImage; }
            set 
            { 
                _DefaultVideoImage = value;
                RaisePropertyChanged("DefaultVideoImage"); 
            }
        }

        SolidColorBrush _BackColor;
        /// <summary>
        /// 默认背景色
        /// </summary>
        public SolidColorBrush BackColor
        {
            get { return _BackColor; }
            set
            {
                _BackColor = value;
                RaisePropertyChanged("BackColor"); 
            }
        }

        int _DefaultVideoImageindex;
        /// <summary>
        /// 默认显示的视频图片
        /// </summary>
        public int DefaultVideoImageindex
        {
            get { return _DefaultVideoImageindex;}
            set
            {
                _DefaultVideoImageindex = value;
                RaisePropertyChanged("DefaultVideoImageindex");
            }
        }

        Visibility _FPOVisible;
        /// <summary>
        /// FPO显示区是否显示
        /// </summary>
        public Visibility FPOVisible
        {
            set
            {
                _FPOVisible = value;
                RaisePropertyChanged("FPOVisible");
            }
            get { return _FPOVisible; }
        }

        /// <summary>
        /// 默认播放按钮是否显示
        /// </summary>
        Visibility _PlayBtnVisible;
        public Visibility PlayBtnVisible
        {
            get { return _PlayBtnVisible; }
            set
            {
                _PlayBtnVisible = value;
                RaisePropertyChanged("PlayBtnVisible");
            }
        }

        /// <summary>
        /// Passes through to the model without notification, like Video_Path.
        /// </summary>
        public string FPO_Content_Image
        {
            set
            {
                Model.FPO_Content_Image = value;
            }
            get
            {
                return Model.FPO_Content_Image;
            }


        }

        Visibility _PanelVisible;
        /// <summary>
        /// 是否显示面板
        /// </summary>
        public Visibility PanelVisible
        {
            set
            {
                _PanelVisible = value;
                RaisePropertyChanged("PanelVisible");
            }
            get { return _PanelVisible; }
        }

        public string Show_Panel
        {
            set
            {
                Model.Show_Panel = value;
            }
            get
            {
                return Model.Show_Panel;
            }
        }

        double _PanelWidth;
        /// <summary>
        /// 播放面板宽度
        /// </summary>
        public double PanelWidth
        {
            get
            {
                return _PanelWidth;
            }
            set
            {
                _PanelWidth = value;
                RaisePropertyChanged("PanelWidth");
            }
        }


        string _Play_Image;
        /// <summary>
        /// 播放按钮图片路径
        /// </summary>
        public string Play_Image
        {
            // Compared by exact string in PlayPauseCmd, so its values must stay exactly
            // "Theme/Image/play_1.png" and "Theme/Image/pause_1.png".
            get
            {
                return _Play_Image;
            }
            set
            {
                _Play_Image = value;
                RaisePropertyChanged("Play_Image");
            }
        }

        /// <summary>
        /// 是否全屏。
        /// </summary>
        public string Full_Screen
        {
            // Kept as text: InitPlay treats null or "TRUE" (any case) as on.
            set
            {
                Model.Full_Screen = value;
            }
            get
            {
                return Model.Full_Screen;
            }
        }

        /// <summary>
        /// 是否循环播放
        /// </summary>
        public bool Play_Loop
        {
            get { return Model.Play_Loop; }
            set
            {
                Model.Play_Loop = value;
            }
        }
        /// <summary>
        /// 间隔时间是否自动播放
        /// </summary>
        public bool Auto_Play
        {
            get { return Model.Auto_Play; }
            set
            {
                Model.Auto_Play = value;
            }
        }

        /// <summary>
        /// 延迟播放时间
        /// </summary>
        public double Delay_Time
        {
            // Seconds; VideoPLAY converts this to timer milliseconds.
            get { return Model.Delay_Time; }
            set
            {
                Model.Delay_Time = value;
            }
        }
        #endregion 属性
    }

}

/*
 * Turns an AudioModel into bindable state for an audio control and drives a WPF MediaElement
 * handed in by the view. InitPlay builds the file path from JournalDataPath and the model's
 * Audio_Path and checks that the file exists and ends in ".mp3". It then sets MediaSource, picks
 * which progress indicator is visible and sets the first button image. AutoPlay and
 * MouseLeftDownCommand start or pause the element, keep IsPlaying and Play_Image in step, and
 * raise controlBGMusicEvent with the new playing state. Most configuration properties read and
 * write straight through to Model, while display properties keep their own field and raise change
 * notifications.
 */
using System;
using System.IO;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Windows.Controls;
using System.Windows.Forms;
using GalaSoft.MvvmLight.Messaging;
using System.Windows.Media;
using CustomControls.Common;
using CustomControls.Common.CustomEventArgs;


namespace CustomControls.Audio
{
    public class AudioViewModel : CommonBaseViewModel
    {
        #region var

        /// <summary>
        /// Image paths swapped into Play_Image: playbmp while stopped or paused, pausebmp while
        /// playing. InitPlay overwrites both with the error image when the audio file is missing
        /// and an icon is configured.
        /// </summary>
        public string playbmp;
        public string pausebmp;
        // it is true when media is playing
        public bool IsPlaying = false;
        // it is true when be initialized media
        public bool InitedPlay = false;
        /// <summary>
        /// Raised with true whenever playback starts and with false when the command pauses it. It
        /// is invoked directly, so a handler is expected to be attached before AutoPlay or the
        /// command runs.
        /// </summary>
        public System.EventHandler<ControlBGMusicEventArgs> controlBGMusicEvent;
        private RelayCommand _UserControl_Loaded;
        /// <summary>
        /// Built on first read and cached; its action does nothing.
        /// </summary>
        public RelayCommand UserControl_Loaded
        {
            get
            {
                if (_UserControl_Loaded == null)
                    _UserControl_Loaded = new RelayCommand(
                        () =>
                        {
                        });
                return _UserControl_Loaded;

            }
        }


        /// <summary>
        /// Sets MediaSource, the progress visibilities and the first button image, then marks
        /// InitedPlay. The MediaElement argument is not used here.
        /// </summary>
        public void InitPlay(MediaElement e)
        {

            #region path

            // Stays null when Local_File is "FALSE" in any letter case; File.Exists then returns
            // false, so that case takes the missing-file branch. Any other Local_File value, or
            // null, builds the path by plain concatenation with no separator inserted, so
            // JournalDataPath must end with one.
            string path = null;
            //when is local plugin
            if (Model.Local_File != null)
            {
                if (!Model.Local_File.Equals("FALSE", StringComparison.OrdinalIgnoreCase))
                {
                    path = JournalDataPath + Audio_Path;
                }
            }
            else
            {
                path = JournalDataPath + Audio_Path;
            }

            //not exist file
            if (!File.Exists(path))
            {
                //setting play image
                if (Play_Icon != null || Pause_Icon != null)
                {
                    //if not exist set default image
                    pausebmp = playbmp = "../Common/Theme/Image/AudioError.png";
                }
                else
                {
                    //show warning
                    MessageBox.Show("找不到音频文件！", "错误信息", MessageBoxButtons.OK,
                                  MessageBoxIcon.Warning);
                }
            }
            else if (path.Substring(path.Length - 4, 4).ToLower() != ".mp3")
            {
                // Only the last four characters are checked, after lowercasing, so "a.MP3" passes
                // and "a.wav" shows this warning; MediaSource is then left as it was.
                MessageBox.Show("音频格式有误！", "错误信息", MessageBoxButtons.OK,
                                  MessageBoxIcon.Warning);
            }
            else
            {
                MediaSource = new Uri(path);
            }
            #endregion

            #region setting progress bar style
            // Case-sensitive match: "BAR" shows the bar, "ROUND" shows the pie, and anything else,
            // including null or "bar", hides both.
            if (Progress_Style == "BAR")
            {
                BarVisible = System.Windows.Visibility.Visible;
                PieVisible = System.Windows.Visibility.Collapsed;
            }
            else if (Progress_Style == "ROUND")
            {
                BarVisible = System.Windows.Visibility.Collapsed;
                PieVisible = System.Windows.Visibility.Visible;
            }
            else
            {
                BarVisible = System.Windows.Visibility.Collapsed;
                PieVisible = System.Windows.Visibility.Collapsed;
            }
            #endregion

            #region setting play image
            // Play_Imageindex becomes 1 when the text after the last dot of Model.Play_Icon is
            // "png" in any letter case, and 0 otherwise: "play.PNG" gives 1 and "play.gif" gives
            // 0. With no dot, LastIndexOf returns -1 and the whole string is compared.
            if (Play_Icon != null)
            {
                Play_Image = playbmp;
                Play_Imageindex = 0;
                string extension = Model.Play_Icon.Substring(Model.Play_Icon.LastIndexOf('.') + 1, Model.Play_Icon.Length - Model.Play_Icon.LastIndexOf('.') - 1);
                if (extension.Equals("png", StringComparison.OrdinalIgnoreCase))
                {
                    Play_Imageindex = 1;
                }
            }
            #endregion

            // Set even when the file was missing or had the wrong format, so it does not mean
            // MediaSource is valid.
            InitedPlay = true;
        }

        /// <summary>
        /// Does nothing unless Auto_Play is true. Unlike the click command, it sends no Messenger
        /// notification.
        /// </summary>
        public void AutoPlay(MediaElement e)
        {
            if (Auto_Play)
            {
                e.Play();
                IsPlaying = true;

                if (Play_Icon != null)
                {
                    Play_Image = pausebmp;
                }
                controlBGMusicEvent(this, new ControlBGMusicEventArgs(true));
            }
        }
        private RelayCommand<MediaElement> _MouseLeftDownCommand;
        public RelayCommand<MediaElement> MouseLeftDownCommand
        {
            get
            {
                if (_MouseLeftDownCommand == null)
                    _MouseLeftDownCommand = new RelayCommand<MediaElement>
                        (e =>
            {
                // Chooses between play and pause from IsPlaying rather than by asking the element,
                // so this flag must change with every Play and Pause call.
                if (IsPlaying == false)
                {
                    // When playback sits exactly at the end of the media, this rewinds to zero so
                    // that the click replays from the start.
                    if (e.Position == e.NaturalDuration)
                    {
                        e.Position = new TimeSpan(0);
                    }
                    e.Play();
                    IsPlaying = true;
                    Play_Image = pausebmp;
                    controlBGMusicEvent(this, new ControlBGMusicEventArgs(true));
                    // Only the start path broadcasts "AudioBtnPLAY" through the default Messenger;
                    // pausing only raises the event.
                    Messenger.Default.Send(new NotificationMessage(this, "AudioBtnPLAY"));
                }
                else
                {
                    e.Pause();
                    IsPlaying = false;
                    Play_Image = playbmp;
                    controlBGMusicEvent(this, new ControlBGMusicEventArgs(false));
                }
            });
                return _MouseLeftDownCommand;
            }
        }

        #region Play Stop Pause
        public override void Start()
        {
            base.Start();
        }

        public override void Close()
        {
            base.Close();
        }

        #endregion
        #endregion

        /// <summary>
        /// Leaves Model null, so InitPlay and every property that forwards to Model throw until
        /// Model is assigned.
        /// </summary>
        public AudioViewModel()
        { }

        private AudioModel audioModel;
        public AudioModel Model
        {
            get
            {
                return audioModel;
            }
            set
            {
                audioModel = value;
            }
        }
        /// <summary>
        /// Passes the model to the base view model and also keeps it for the forwarding properties.
        /// </summary>
        public AudioViewModel(AudioModel model)
            : base(model)
        {
            audioModel = model;
        }

        /// <summary>
        /// Folder prefix joined to Audio_Path in InitPlay; the owner sets it before calling
        /// InitPlay.
        /// </summary>
        public string JournalDataPath { set; get; }

        private Uri _MediaSource;
        /// <summary>
        /// InitPlay assigns this only for an existing ".mp3" file; each assignment raises
        /// PropertyChanged.
        /// </summary>
        public Uri MediaSource
        {
            set
            {
                _MediaSource = value;
                RaisePropertyChanged("MediaSource");
            }
            get
            {
                return _MediaSource;
            }
        }

        /// <summary>
        /// Reads and writes Model directly and raises no change notification, as do Play_Icon,
        /// Pause_Icon, Progress_Style, Auto_Play, Play_Loop and Delay_Time.
        /// </summary>
        public String Audio_Path
        {
            get
            {
                return Model.Audio_Path;
            }
            set
            {
                Model.Audio_Path = value;
            }
        }
        /// <summary>
        /// Bound button image. InitPlay starts it at playbmp, and playback changes swap it between
        /// playbmp and pausebmp.
        /// </summary>
        private string _Play_Image;
        public string Play_Image
        {
            set
            {
                _Play_Image = value;
                RaisePropertyChanged("Play_Image");
            }
            get
            {
                return _Play_Image;
            }
        }
        private int _Play_Imageindex;
        public int Play_Imageindex
        {
            set
            {
                _Play_Imageindex = value;
                RaisePropertyChanged("Play_Imageindex");
            }
            get
            {
                return _Play_Imageindex;
            }
        }
        public String Play_Icon
        {
            get
            {
                return Model.Play_Icon;
            }
            set
            {
                Model.Play_Icon = value;
            }
        }
        public String Pause_Icon
        {
            get
            {
                return Model.Pause_Icon;
            }
            set
            {
                Model.Pause_Icon = value;
            }
        }

        public String Progress_Style
        {
            get
            {
                return Model.Progress_Style;
            }
            set
            {
                Model.Progress_Style = value;
            }
        }

        private System.Windows.Visibility _PieVisible;
        public System.Windows.Visibility PieVisible
        {
            set
            {
                _PieVisible = value;
                RaisePropertyChanged("PieVisible");
            }
            get
            {
                return _PieVisible;
            }
        }

        private System.Windows.Visibility _BarVisible;
        public System.Windows.Visibility BarVisible
        {
            set
            {
                _BarVisible = value;
                RaisePropertyChanged("BarVisible");
            }
            get
            {
                return _BarVisible;
            }
        }

        private double _PieAngle;
        public double PieAngle
        {
            set
            {
                _PieAngle = value;
                RaisePropertyChanged("PieAngle");
            }
            get
            {
                return _PieAngle;
            }
        }

        private double _BarHeight;
        public double BarHeight
        {
            set
            {
                _BarHeight = value;
                RaisePropertyChanged("BarHeight");
            }
            get
            {
                return _BarHeight;
            }
        }

        private SolidColorBrush _Progress_Color;
        public SolidColorBrush Progress_Color
        {
            get
            {
                // Each read builds a new brush from Model.Progress_Color, black when that is null.
                // A brush passed to the setter is stored and announced, but the next read replaces
                // it.
                _Progress_Color = new SolidColorBrush();
                _Progress_Color.Color = System.Windows.Media.Color.FromRgb(0, 0, 0);

                if (Model.Progress_Color != null)
                {
                    // Drops the first and last character, then splits on commas and spaces.
                    // "(255,0,0)" or "(255, 0, 0)" gives red. Components outside 0–255 make
                    // Convert.ToByte throw.
                    string rgbText = Model.Progress_Color.Substring(1, Model.Progress_Color.Length - 2);
                    string[] rgb = rgbText.Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    _Progress_Color.Color = System.Windows.Media.Color.FromRgb(
                                                                Convert.ToByte(rgb[0]),
                                                                Convert.ToByte(rgb[1]),
                                                                Convert.ToByte(rgb[2]));
                }
                return _Progress_Color;
            }
            set
            {
                _Progress_Color = value;
                RaisePropertyChanged("Progress_Color");
            }
        }
        public bool Auto_Play
        {
            get
            {
                return Model.Auto_Play;
            }
            set
            {
                Model.Auto_Play = value;
            }
        }

        public bool Play_Loop
        {
            get
            {
                return Model.Play_Loop;
            }
            set
            {
                Model.Play_Loop = value;
            }
        }
        public double Delay_Time
        {
            get
            {
                return Model.Delay_Time;
            }
            set
            {
                Model.Delay_Time = value;
            }
        }

    }
}

/*
 * Drives a video-with-slides control. InitPPTNeededFiles builds the TimeList.plist and ppt.mp4
 * paths under PPT_PACKAGE_Loc, parses the plist into Model.PPT_TimeList, and lists one slide image
 * per entry. InitPlay points the view's player at the video, setting videores and videobmp when
 * the video is missing or isn't .mp4. ShowSlideAt picks the slide for a playback position.
 * JournalDataPath and pptView must be set first, and InitPPTNeededFiles must run before InitPlay
 * because VideoFile is set there.
 */
using System;
using System.Globalization;
using CustomControls.Common;
using GalaSoft.MvvmLight;
using System.IO;
using GalaSoft.MvvmLight.Command;
using System.Windows.Threading;
using System.Windows.Controls;
using Forms = System.Windows.Forms;//Forms是System.Windows.Forms的别名
namespace CustomControls.PPT
{
    class PPTViewModel : CommonBaseViewModel
    {
        public string[] jpgFileArray;
        public string plistFilePath;
        public string videoFilePath;
        public String videobmp;
        public PPTView pptView;
        /// <summary>
        /// -1 flags a missing or non-mp4 video. Nothing here sets it back.
        /// </summary>
        public int videores;
        /// <summary>
        /// The index of the last slide matched by ShowSlideAt.
        /// </summary>
        public int currentPPTPage;

        private RelayCommand _PLayCommand;
        private PPTModel pptModel;
        public void InitPlay(System.Windows.Controls.MediaElement e)
        {
            String videopath=null;
            // If VideoFile is still null, this yields just JournalDataPath, which then fails the
            // .mp4 test.
            if(Model.PPT_PACKAGE_Loc!=null)
            {
                videopath = JournalDataPath + VideoFile;
            }
            // The extension check ignores case, so "ppt.MP4" passes.
            if (videopath == null || videopath.Substring(videopath.Length - 4, 4).ToLower() != ".mp4")
            {
                videores = -1;
                videobmp = "../Common/Theme/Image/VideoError.png";
            }
            // A null path also lands here because File.Exists(null) is false.
            if (System.IO.File.Exists(videopath) == false)
            {
                // Both checks only set videores and videobmp, and the source below is assigned
                // whenever there is a path.
                videores = -1;
                videobmp = "../Common/Theme/Image/VideoError.png";
            }
            // The source is set even when the checks above flagged an error. It is left null only
            // when no path was built.
            pptView.mediaPlayer.Source = videopath == null ? null : new Uri(videopath, UriKind.RelativeOrAbsolute);
            if (e.IsInitialized == false)
            {
                e.BeginInit();
            }
        }


        /// <summary>
        /// The TimeList entry whose startTime–endTime (seconds) holds the position gives the slide.
        /// With no TimeList there are no slides (JPGFileArray stays null).
        /// </summary>
        public void ShowSlideAt(TimeSpan position)
        {
            // JPGFileArray has one slot per TimeList entry, so TimeList[i] stays in range. Ranges
            // are half-open [start, end): position 10.0 with ranges 0–10 and 10–20 picks slide 1.
            // There is no break, so with overlaps the last match wins. With no match the previous
            // slide stays shown.
            if (JPGFileArray != null)
            {
                for (int i = 0; i < JPGFileArray.Length; i++)
                {
                    // startTime and endTime are strings parsed as invariant-culture doubles, such
                    // as "12.5". A non-numeric value throws.
                    Time time = Model.PPT_TimeList.TimeList[i];
                    if (position.TotalSeconds >= double.Parse(time.startTime, CultureInfo.InvariantCulture) && position.TotalSeconds < double.Parse(time.endTime, CultureInfo.InvariantCulture))
                    {
                        currentPPTPage = i;
                        PPTPreviewImageIndex = i;
                        PPTPreviewImage = JPGFileArray[i];
                    }
                }
            }
        }

        public void VideoPLAY(bool IsBtnPlay)
        {
        }

        public RelayCommand PLayCommand
        {
            get
            {
                // The command is created on first read and the same instance is returned
                // afterwards.
                return _PLayCommand
                    ?? (_PLayCommand = new RelayCommand(
                                          () =>
                                          {
                                              PlayPauseCmd();
                                          }));
            }
        }

        public Forms.Timer delayPause = new Forms.Timer();

        /// <summary>
        /// Hides the slide image and starts the video. Nothing here pauses it.
        /// </summary>
        public void PlayPauseCmd()
        {
            pptView.pptimage.Visibility = System.Windows.Visibility.Hidden;
            pptView.mediaPlayer.Play();
        }

        public override void Start()
        {
            base.Start();
        }

        public override void Close()
        {
            base.Close();
        }

        public PPTModel Model
        {
            get
            {
                return this.pptModel;
            }
            set
            {
                this.pptModel = value;
            }
        }

        /// <summary>
        /// Keeps the typed model in its own field as well as passing it to the base.
        /// </summary>
        public PPTViewModel(PPTModel model)
            : base(model)
        {
            this.pptModel = model;
        }

        public string JournalDataPath { get; set; }

        private System.Uri _VideoSource;
        public System.Uri VideoSource
        {
            get
            {
                return _VideoSource;
            }
            set
            {
                _VideoSource = value;
                RaisePropertyChanged("VideoSource");
            }
        }


        /// <summary>
        /// Passes straight through to the model with no change notification.
        /// </summary>
        public string PPT_PACKAGE_Loc
        {
            get
            {
                return Model.PPT_PACKAGE_Loc;
            }
            set
            {
                Model.PPT_PACKAGE_Loc = value;
            }
        }

        public string FPO_Content_Image
        {
            get
            {
                return Model.FPO_Content_Image;
            }
            set
            {
                Model.FPO_Content_Image = value;
            }
        }

        private string _DefaultPPTImage;
        public string DefaultPPTImage
        {
            get
            {
                return _DefaultPPTImage;
            }
            set
            {
                _DefaultPPTImage = value;
                RaisePropertyChanged("DefaultPPTImage");
            }
        }

        private string _PPTPreviewImage;
        public string PPTPreviewImage
        {
            get
            {
                return _PPTPreviewImage;
            }
            set
            {
                _PPTPreviewImage = value;
                RaisePropertyChanged("PPTPreviewImage");
            }
        }

        private int _PPTPreviewImageIndex;
        public int PPTPreviewImageIndex
        {
            get
            {
                return _PPTPreviewImageIndex;
            }
            set
            {
                _PPTPreviewImageIndex = value;
                RaisePropertyChanged("PPTPreviewImageIndex");
            }
        }

        private string _PlistFile;
        public string PlistFile
        {
            get
            {
                return _PlistFile;
            }
            set
            {
                _PlistFile = value;
            }
        }

        private string _VideoFile;
        public string VideoFile
        {
            get
            {
                return _VideoFile;
            }
            set
            {
                _VideoFile = value;
            }
        }

        private string[] _JPGFileArray;
        public string[] JPGFileArray
        {
            get
            {
                return _JPGFileArray;
            }
            set
            {
                _JPGFileArray = value;
            }
        }

        //读取plist、mp4、JPG文件
        public void InitPPTNeededFiles()
        {
            // Order matters. The plist path must exist before parsing, and GetJPGFiles reads the
            // parsed PPT_TimeList.
            GetPlistFile();
            InitPlistFile();
            GetJPGFiles();
            GetVideoFile();
        }

        private void GetJPGFiles()
        {
            if (Model.PPT_TimeList != null)
            {
                // Throws DirectoryNotFoundException if the package folder does not exist.
                string[] jpgFiles = Directory.GetFiles(JournalDataPath + PPT_PACKAGE_Loc);

                _JPGFileArray = new string[Model.PPT_TimeList.TimeList.Count];

                for (int i = 0; i < _JPGFileArray.Length; i++)
                {
                    // Slide paths are built from the index, not found on disk. Three entries give
                    // ppt0.JPG, ppt1.JPG and ppt2.JPG under a backslash separator.
                    _JPGFileArray[i] = JournalDataPath + PPT_PACKAGE_Loc + "\\ppt" + i.ToString() + ".JPG";
                }
            }
        }

        private void GetPlistFile()
        {
            // The result is relative to JournalDataPath, which InitPlistFile prepends.
            _PlistFile = PPT_PACKAGE_Loc + "/TimeList.plist";
        }

        private void GetVideoFile()
        {
            _VideoFile = PPT_PACKAGE_Loc + "/ppt.mp4";
        }

        //读取时间轴parser里面的数据
        private void InitPlistFile()
        {
            // Replaces any TimeList already on the model, which drives both the slide count and
            // ShowSlideAt.
            Model.PPT_TimeList = (PPTTimeList)TimeListPlistParser.GenerateTimeListModelObj(JournalDataPath + PlistFile);
        }
    }
}

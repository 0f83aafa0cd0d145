/*
 * Drives a timed picture puzzle with several rounds for a WPF view. Each round crops one source
 * picture to the view's aspect ratio, cuts it into a grid of tiles and shuffles them, and the
 * player swaps pairs of tiles until every tile is back in place. The constructor reads the model's
 * picture list and orientation, then Init builds the first round; the poster click, Next and
 * Replay commands start a round again, either through Init or by reshuffling the first round's
 * stored tiles. OnFragSelected performs the swaps, marks finished tiles, and on completion stops
 * the one-second timer and opens either the next-round board or the success board. A private
 * GameStatus value records the waiting, playing, paused or next state, so that cancelling the exit
 * dialog can restore the matching controls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Drawing;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using CustomControls.Common;
using GalaSoft.MvvmLight.Command;
using System.Windows.Interop;
using System.Drawing.Imaging;
using System.Timers;
using System.Collections;
using CustomControls.Core;

namespace CustomControls.Puzzle
{
    /// <summary>
    /// Every bindable property has the same shape: the setter stores the backing field and raises
    /// PropertyChanged with the property name as a literal string, so renaming a property also
    /// means changing that string or its bindings stop updating. Most player buttons expose a
    /// whole-button visibility plus Normal (released) and On (pressed) image visibilities, and some
    /// also have an IsEnable flag.
    /// </summary>
    public class PuzzleViewModel : CommonBaseViewModel
    {
        #region 属性

        //开始按钮可用
        public bool PlayButtonIsEnable
        {
            get { return _PlayButtonIsEnable; }
            set
            {
                _PlayButtonIsEnable = value;
                RaisePropertyChanged("PlayButtonIsEnable");
            }
        }
        
        //运行总时间
        private int elapsedTimes;

        /// <summary>
        /// "开始游戏"按钮显示
        /// </summary>
        public Visibility StartButtonVisual
        {
            get { return _StartButtonVisual; }
            set
            {
                _StartButtonVisual = value;
                RaisePropertyChanged("StartButtonVisual");
            }
        }

        /// <summary>
        /// "开始游戏"按钮显示
        /// </summary>
        public Visibility StartNormalVisual
        {
            get { return _StartNormalVisual; }
            set
            {
                _StartNormalVisual = value;
                RaisePropertyChanged("StartNormalVisual");
            }
        }

        /// <summary>
        /// "开始游戏"按钮显示
        /// </summary>
        public Visibility StartOnVisual
        {
            get { return _StartOnVisual; }
            set
            {
                _StartOnVisual = value;
                RaisePropertyChanged("StartOnVisual");
            }
        }
        
        /// <summary>
        /// "下一步"按钮显示
        /// </summary>
        public Visibility NextButtonVisual
        {
            get { return _NextButtonVisual; }
            set
            {
                _NextButtonVisual = value;
                RaisePropertyChanged("NextButtonVisual");
            }
        }
         
         /// <summary>
        /// "下一步"按钮显示
        /// </summary>
        public Visibility NextNormalVisual
        {
            get { return _NextNormalVisual; }
            set
            {
                _NextNormalVisual = value;
                RaisePropertyChanged("NextNormalVisual");
            }
        }

         /// <summary>
        /// "下一步"按钮显示
        /// </summary>
        public Visibility NextOnVisual
        {
            get { return _NextOnVisual; }
            set
            {
                _NextOnVisual = value;
                RaisePropertyChanged("NextOnVisual");
            }
        }
        
        /// <summary>
        /// "重新"按钮显示
        /// </summary>
        public Visibility ReplayButtonVisual
        {
            get { return _ReplayButtonVisual; }
            set
            {
                _ReplayButtonVisual = value;
                RaisePropertyChanged("ReplayButtonVisual");
            }
        }
        
        /// <summary>
        /// "重新"按钮显示
        /// </summary>
        public Visibility ReplayNormalVisual
        {
            get { return _ReplayNormalVisual; }
            set
            {
                _ReplayNormalVisual = value;
                RaisePropertyChanged("ReplayNormalVisual");
            }
        }

        /// <summary>
        /// "重新"按钮显示
        /// </summary>
        public Visibility ReplayOnVisual
        {
            get { return _ReplayOnVisual; }
            set
            {
                _ReplayOnVisual = value;
                RaisePropertyChanged("ReplayOnVisual");
            }
        }

        // 暂停按钮可用
        public bool PauseButtonIsEnable
        {
            get { return _PauseButtonIsEnable; }
            set
            {
                _PauseButtonIsEnable = value;
                RaisePropertyChanged("PauseButtonIsEnable");
            }
        }	
        
        /// <summary>
        /// "暂停"按钮显示
        /// </summary>
        public Visibility PauseButtonVisual
        {
            get { return _PauseButtonVisual; }
            set
            {
                _PauseButtonVisual = value;
                RaisePropertyChanged("PauseButtonVisual");
            }
        }

        /// <summary>
        /// "暂停"按钮显示
        /// </summary>
        public Visibility PauseNormalVisual
        {
            get { return _PauseNormalVisual; }
            set
            {
                _PauseNormalVisual = value;
                RaisePropertyChanged("PauseNormalVisual");
            }
        }

        /// <summary>
        /// "暂停"按钮显示
        /// </summary>
        public Visibility PauseOnVisual
        {
            get { return _PauseOnVisual; }
            set
            {
                _PauseOnVisual = value;
                RaisePropertyChanged("PauseOnVisual");
            }
        }

        
        /// <summary>
        /// "继续"按钮显示
        /// </summary>
        public Visibility ContinueButtonVisual
        {
            get { return _ContinueButtonVisual; }
            set
            {
                _ContinueButtonVisual = value;
                RaisePropertyChanged("ContinueButtonVisual");
            }
        }
         
        /// <summary>
        /// "继续"按钮显示
        /// </summary>
        public Visibility ContinueNormalVisual
        {
            get { return _ContinueNormalVisual; }
            set
            {
                _ContinueNormalVisual = value;
                RaisePropertyChanged("ContinueNormalVisual");
            }
        }

        /// <summary>
        /// "继续"按钮显示
        /// </summary>
        public Visibility ContinueOnVisual
        {
            get { return _ContinueOnVisual; }
            set
            {
                _ContinueOnVisual = value;
                RaisePropertyChanged("ContinueOnVisual");
            }
        }


        public bool ViewImageIsEnable
        {
            get { return _ViewImageIsEnable; }
            set
            {
                _ViewImageIsEnable = value;
                RaisePropertyChanged("ViewImageIsEnable");
            }
        }	
        
        /// <summary>
        /// "查看原图"按钮显示
        /// </summary>
        public Visibility ViewImageNormalVisual
        {
            get { return _ViewImageNormalVisual; }
            set
            {
                _ViewImageNormalVisual = value;
                RaisePropertyChanged("ViewImageNormalVisual");
            }
        }

        /// <summary>
        /// "查看原图"按钮显示
        /// </summary>
        public Visibility ViewImageOnVisual
        {
            get { return _ViewImageOnVisual; }
            set
            {
                _ViewImageOnVisual = value;
                RaisePropertyChanged("ViewImageOnVisual");
            }
        }

        public bool ExitIsEnable
        {
            get { return _ExitIsEnable; }
            set
            {
                _ExitIsEnable = value;
                RaisePropertyChanged("ExitIsEnable");
            }
        }	
        
        /// <summary>
        /// "退出"按钮显示
        /// </summary>
        public Visibility ExitNormalVisual
        {
            get { return _ExitNormalVisual; }
            set
            {
                _ExitNormalVisual = value;
                RaisePropertyChanged("ExitNormalVisual");
            }
        }

        /// <summary>
        /// "退出"按钮显示
        /// </summary>
        public Visibility ExitOnVisual
        {
            get { return _ExitOnVisual; }
            set
            {
                _ExitOnVisual = value;
                RaisePropertyChanged("ExitOnVisual");
            }
        }


        public string PauseNormalImage
        {
            get { return _PauseNormalImage; }
            set
            {
                _PauseNormalImage = value;
                RaisePropertyChanged("PauseNormalImage");
            }
        }
        public string PauseOnImage
        {
            get { return _PauseOnImage; }
            set
            {
                _PauseOnImage = value;
                RaisePropertyChanged("PauseOnImage");
            }
        }

        /// <summary>
        /// 记录拼图游戏可用属性
        /// </summary>
        public bool PuzzleEnable
        {
            get { return _PuzzleEnable; }
            set
            {
                _PuzzleEnable = value;
                RaisePropertyChanged("PuzzleEnable");
            }
        }
        // 原图片显示宽度
        public double WholeImageWidth
        {
            // Computed on each read and not stored: the whole picture is drawn at 97 percent of
            // the puzzle area, so a 960 by 640 landscape area gives 931.2 by 620.8. Setting
            // PuzzleAreaWidth or PuzzleAreaHeight raises no change notification for these two
            // properties.
            get { return _PuzzleAreaWidth * 0.97d; }
        }
        // 原图片显示高度
        public double WholeImageHeight
        {
            get { return _PuzzleAreaHeight * 0.97d; }
        }
        //	拼图边距
        public Thickness PuzzleAreaMargin
        {
            // The margins depend on IsLandscape, which is a plain auto-property without change
            // notification, so a binding gets whichever value applies when it reads the property.
            get { return IsLandscape == false ? new Thickness(24, 27, 24, 28) : new Thickness(32, 29, 32, 30); }
        }
        //游戏进度显示框边距
        public Thickness GameRoundMargin
        {
            get { return IsLandscape == false ? new Thickness(0, 0, 120, 0) : new Thickness(0, 0, 120, 0); }
        }

        //游戏时间显示框边距
        public Thickness GameTimeMargin
        {
            get { return IsLandscape == false ? new Thickness(170, 0, 0, 0) : new Thickness(300, 0, 0, 0); }
        }

        /// <summary>
        /// Size, in device-independent units, of one tile's border cell: the puzzle area divided by
        /// the grid's column and row counts. Init and the Replay command set it, and
        /// SetFragCompleted reads it when it gives a finished tile its new border, so it has to
        /// match the grid whose tiles are on screen.
        /// </summary>
        private double BorderWidth { get; set; } //拼图框宽度
        private double BorderHeight { get; set; }//拼图框高度

        /// <summary>
        /// 拼图区整体宽度
        /// </summary>
        public double PuzzleAreaWidth
        {
            get { return _PuzzleAreaWidth; }
            set
            {
                _PuzzleAreaWidth = value;
                RaisePropertyChanged("PuzzleAreaWidth");
            }
        }

        /// <summary>
        /// 拼图区整体高度
        /// </summary>
        public double PuzzleAreaHeight
        {
            get { return _PuzzleAreaHeight; }
            set
            {
                _PuzzleAreaHeight = value;
                RaisePropertyChanged("PuzzleAreaHeight");
            }
        }

        /// <summary>
        /// 游戏进度轮次
        /// </summary>
        public int NowGame
        {
            get { return _NowGame; }
            set
            {
                // The setter stores value + 1, which turns a zero-based round index into the
                // one-based number shown to the player: NowGame = CurIndex with CurIndex 2 stores
                // 3, and the getter returns 3. Reading NowGame and assigning it back therefore
                // adds one each time.
                _NowGame = value + 1;
                RaisePropertyChanged("NowGame");
            }
        }

        /// <summary>
        /// 背景图片
        /// </summary>
        public string BackGroundImage
        {
            get { return IsLandscape == false ? "Theme/Image/puzzleBackGround.png" : "Theme/Image/puzzleBG_heng.png"; }
        }

        /// <summary>
        /// 暂停图片
        /// </summary>
        public string PauseImage
        {
            get { return IsLandscape == false ? "Theme/Image/puzzlePause.png" : "Theme/Image/pause_heng.png"; }
        }

        // 图片切换成功后显示框可见性
        public Visibility NextBroadVisual
        {
            get { return _NextBroadVisual; }
            set
            {
                _NextBroadVisual = value;
                RaisePropertyChanged("NextBroadVisual");
            }
        }

        // 全部拼图完成后显示框可见性
        public Visibility SuccessedBroadVisual
        {
            get { return _SuccessedBroadVisual; }
            set
            {
                _SuccessedBroadVisual = value;
                RaisePropertyChanged("SuccessedBroadVisual");
            }
        }

        // 退出游戏显示框
        public Visibility ExitBroadVisual
        {
            get { return _ExitBroadVisual; }
            set
            {
                _ExitBroadVisual = value;
                RaisePropertyChanged("ExitBroadVisual");
            }
        }

        #region 游戏状态相关属性

        /// <summary>
        /// 拼图区海报
        /// </summary>
        public Visibility PosterVisual
        {
            get { return _PosterVisual; }
            set
            {
                _PosterVisual = value;
                RaisePropertyChanged("PosterVisual");
            }
        }


        /// <summary>
        /// 拼图区海报
        /// </summary>
        public string PosterImage
        {
            get { return _PosterImage; }
            set
            {
                _PosterImage = value;
                RaisePropertyChanged("PosterImage");
            }
        }


        /// <summary>
        /// 拼图碎片区显示
        /// </summary>
        public Visibility FragImageVisibility
        {
            get { return _FragImageVisibility; }
            set
            {
                _FragImageVisibility = value;
                RaisePropertyChanged("FragImageVisibility");
            }
        }

        /// <summary>
        /// 原始照片显示区
        /// </summary>
        public Visibility WholeImageVisibility
        {
            get { return _WholeImageVisibility; }
            set
            {
                _WholeImageVisibility = value;
                RaisePropertyChanged("WholeImageVisibility");
            }
        }

        /// <summary>
        /// 拼图页面显示
        /// </summary>
        public Visibility PuzzleVisual
        {
            get { return _PuzzleVisual; }
            set
            {
                _PuzzleVisual = value;
                RaisePropertyChanged("PuzzleVisual");
            }
        }

        /// <summary>
        /// 暂停时显示
        /// </summary>
        public Visibility PauseVisual
        {
            get { return _PauseVisual; }
            set
            {
                _PauseVisual = value;
                RaisePropertyChanged("PauseVisual");
            }
        }
        #endregion

        //拼图模型
        public PuzzleModel Model { get; set; }
        /// <summary>
        /// 日志数据路径
        /// </summary>
        public String JournalDataPath { get; set; }

        //原图片路径显示
        private string _CurrentOriginalImage;
        /// <summary>
        /// 当前显示图片
        /// </summary>
        public string CurrentOriginalImage
        {
            get { return _CurrentOriginalImage; }
            set
            {
                _CurrentOriginalImage = value;
                RaisePropertyChanged("CurrentOriginalImage");
            }
        }
        
        //正在进行游戏图片路径模型
        public List<string> OriginalImagePath = new List<string>();
        //原图截取后的宽高
        public int OriginalImageWidth { get; set; }
        public int OriginalImageHeight { get; set; }
        /// <summary>
        /// One-second System.Timers.Timer that advances elapsedTimes and PlayTime. CreateViewModel
        /// sets its interval and attaches playTime_Elapsed once; after that the commands only
        /// switch it on and off.
        /// </summary>
        Timer timer = new Timer();
        /// <summary>
        /// Tiles of round 0 in their split order, kept so the Replay command can reshuffle the same
        /// PuzzleImage objects instead of cutting the picture again. Init refills it only when
        /// called with index 0. The objects are shared with FragImageList while round 0 is on
        /// screen, so changes made to them during play show here as well.
        /// </summary>
        List<PuzzleImage> firstFragList = new List<PuzzleImage>();
        //拼图区海报
        private string _PosterImage;
        //记录当前第几轮的索引
        private int _CurIndex;

        // 执行当前轮次的索引,从0开始，每轮结束后改变.CurIndex


        public int CurIndex
        {
            // Zero-based index into Model.Puzzle_Image_List and OriginalImagePath for the current
            // round. OnFragSelected advances it as soon as a round is solved, before the next
            // round is loaded, and sets it back to 0 after the last round. Replay and the exit
            // confirmation also set it to 0.
            get { return _CurIndex; }
            set
            {
                _CurIndex = value;
                RaisePropertyChanged("CurIndex");
            }
        }

        //记录游戏是否横屏显示
        public bool IsLandscape { get; set; }

        //拼图视图
        public PuzzleView puzview;
        //游戏状态
        private enumGameStatusType GameStatus;
        //拼图临时目录
        public string puzzleTempPath;

        /// <summary>
        /// Backing fields without an initializer take their type's default: Visibility.Visible for
        /// Visibility (its first enum value), false for bool and 0 for double. As a result every
        /// Normal button image, the whole Start and Pause buttons and the poster begin visible,
        /// while PauseButtonIsEnable, ViewImageIsEnable and PuzzleEnable begin false.
        /// </summary>
        private Visibility _StartButtonVisual;
        private Visibility _StartNormalVisual;
        private Visibility _NextNormalVisual;
        private Visibility _ReplayNormalVisual;
        private bool _PauseButtonIsEnable;
        private Visibility _PauseButtonVisual;
        private Visibility _PauseNormalVisual;
        private Visibility _ContinueNormalVisual;
        private bool _ViewImageIsEnable;
        private Visibility _ViewImageNormalVisual;
        private Visibility _ExitNormalVisual;
        private string _PauseNormalImage;
        private string _PauseOnImage;
        private bool _PuzzleEnable;
        private double _PuzzleAreaWidth;
        private double _PuzzleAreaHeight;
        private Visibility _PosterVisual;

        /// <summary>
        /// The initialized fields set the opening screen. Start and Exit are usable. Every pressed
        /// image, the Next, Replay and Continue buttons, all three dialog boards and the tile,
        /// picture, puzzle and pause panels start collapsed. The round number starts at 1 for the
        /// first round.
        /// </summary>
        private bool _PlayButtonIsEnable = true;
        private Visibility _StartOnVisual = Visibility.Collapsed;
        private Visibility _NextButtonVisual = Visibility.Collapsed;
        private Visibility _NextOnVisual = Visibility.Collapsed;
        private Visibility _ReplayButtonVisual = Visibility.Collapsed;
        private Visibility _ReplayOnVisual = Visibility.Collapsed;
        private Visibility _PauseOnVisual = Visibility.Collapsed;
        private Visibility _ContinueButtonVisual = Visibility.Collapsed;
        private Visibility _ContinueOnVisual = Visibility.Collapsed;
        private Visibility _ViewImageOnVisual = Visibility.Collapsed;
        private bool _ExitIsEnable = true;
        private Visibility _ExitOnVisual = Visibility.Collapsed;
        private int _NowGame = 1;
        private Visibility _NextBroadVisual = Visibility.Collapsed;
        private Visibility _SuccessedBroadVisual = Visibility.Collapsed;
        private Visibility _ExitBroadVisual = Visibility.Collapsed;
        private Visibility _FragImageVisibility = Visibility.Collapsed;
        private Visibility _WholeImageVisibility = Visibility.Collapsed;
        private Visibility _PuzzleVisual = Visibility.Collapsed;
        private Visibility _PauseVisual = Visibility.Collapsed;
        private BitmapSource _WholeImageImagePath;
        private ObservableCollection<PuzzleImage> _FragImageList = new ObservableCollection<PuzzleImage>();
        //碎片选中判断
        private string _FirstSelectedFrag;
        private bool _PauseStatusONOFF;
        /// <summary>
        /// //暂停状态
        /// </summary>
        public bool PauseStatusONOFF 
        {
            get { return _PauseStatusONOFF; }
            set
            {
                _PauseStatusONOFF = value;
                RaisePropertyChanged("PauseStatusONOFF");
            }
        }
        
        /// <summary>
        /// 拼图记录游戏时间
        /// </summary>
        private string _PlayTime = "00:00";

        /// <summary>
        /// 当前截取后的原图
        /// </summary>
        public Bitmap WholeImage { get; set; }

        /// <summary>
        /// 释放 GetHbitmap 创建的 GDI 位图句柄
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// 当前原图显示源
        /// </summary>
        public BitmapSource WholeImageImagePath
        {
            // WPF image source of the cropped picture. Init and Replay rebuild it from WholeImage
            // through a GDI bitmap handle that is deleted right after the copy is made.
            get { return _WholeImageImagePath; }
            set
            {
                _WholeImageImagePath = value;
                RaisePropertyChanged("WholeImageImagePath");
            }
        }

        /// <summary>
        /// 拼图碎片集合
        /// </summary>
        public ObservableCollection<PuzzleImage> FragImageList
        {
            get { return _FragImageList; }
            set
            {
                _FragImageList = value;
                RaisePropertyChanged("FragImageList");
            }
        }

        /// <summary>
        /// 第一次选中的碎片标记
        /// </summary>
        public string FirstSelectedFrag
        {
            get { return _FirstSelectedFrag; }
            set
            {
                _FirstSelectedFrag = value;
                RaisePropertyChanged("FirstSelectedFrag");
            }
        }

        /// <summary>
        /// 图片总数
        /// </summary>
        public int WholeImageCount { get; set; }

        /// <summary>
        /// 游戏时间显示
        /// </summary>
        public string PlayTime
        {
            get { return _PlayTime; }
            set
            {
                _PlayTime = value;
                RaisePropertyChanged("PlayTime");
            }
        }

        //按钮按下状态
        private bool PauseStatus { get; set; }
        /// <summary>
        /// Pressed flags. A mouse-down command sets one and the matching mouse-up command checks
        /// it, so a release acts only when the press began on the same button. The leave commands
        /// clear PlayStatus, ViewImageStatus and ExitStatus. PlayStatus is shared by the Start,
        /// Next and Replay buttons. PauseStatus stays true after a pause, and that is what lets the
        /// Continue button act.
        /// </summary>
        private bool PlayStatus { get; set; }
        private bool ViewImageStatus { get; set; }
        private bool ExitStatus { get; set; }


        #endregion

        #region 实现

        /// <summary>
        /// Creates the temp folder, stores the model and data root, reads the pictures and
        /// orientation, then builds round 0. The order matters: Init reads OriginalImagePath,
        /// IsLandscape and the area size, which CreateViewModel fills in. Model.Puzzle_Image_List
        /// must hold at least one entry, because Init indexes OriginalImagePath with CurIndex 0.
        /// </summary>
        public PuzzleViewModel(PuzzleModel model, string rootPath, string formatType)
            : base(model)
        {
            // Builds the temp folder path as FPCViewerTemp\PUZZLE under the temp directory by
            // plain concatenation. GetTempPath returns a path that ends in a separator, so none is
            // added before FPCViewerTemp. ClipImage writes its fallback picture into this folder
            // when a source picture fails to load.
            string tempDir = System.IO.Path.GetTempPath();
            string viewerTempPath = tempDir + "FPCViewerTemp\\";
            puzzleTempPath = viewerTempPath + "PUZZLE";

            if (!Directory.Exists(puzzleTempPath))
            {
                Directory.CreateDirectory(puzzleTempPath);
            }

            this.Model = model;
            // JournalDataPath is joined to each Image_Loc and Poster_Loc by plain string
            // concatenation, with no separator inserted between them.
            this.JournalDataPath = rootPath;
            this.CreateViewModel(formatType);
            Init(CurIndex);
        }

        /// <summary>
        /// Builds no game state: Model, the picture list, the area size and the timer handler are
        /// all left unset.
        /// </summary>
        public PuzzleViewModel()
        {
        }

        /// <summary>
        /// 根据模型创建ViewMode
        /// </summary>
        private void CreateViewModel(string formatType)
        {
            // CurIndex is set to 0 here so that the Init call made by the constructor builds the
            // first round.
            CurIndex = 0;
            WholeImageCount = this.Model.Puzzle_Image_List.Count;

            // The formatType "H" selects landscape with a 960 by 640 area, which is 3:2, the same
            // ratio ClipImage crops to in landscape. Any other value, including a lowercase "h",
            // selects portrait with a 700 by 900 area.
            if (formatType.CompareTo("H") == 0)
            {
                IsLandscape = true;
                PuzzleAreaWidth = 960;
                PuzzleAreaHeight = 640;
            }
            else
            {
                IsLandscape = false;
                PuzzleAreaWidth = 700;
                PuzzleAreaHeight = 900;
            }

            //获取图片路径集合
            foreach (ImageModel im in this.Model.Puzzle_Image_List)
            {
                // Constructing a BitmapImage serves only as a load test. If it throws for a
                // picture, the relative fallback image path is stored instead, so
                // OriginalImagePath keeps one entry per model entry, with the same indexes as
                // Puzzle_Image_List.
                try
                {
                    BitmapImage loadTest = new BitmapImage(new Uri(this.JournalDataPath + im.Image_Loc));
                    OriginalImagePath.Add(this.JournalDataPath + im.Image_Loc);
                }
                catch
                {
                    OriginalImagePath.Add("../Common/Theme/Image/ImageError.png");
                }
            }

            // With an empty picture list CurrentOriginalImage stays null, and without a Poster_Loc
            // PosterImage then becomes null as well.
            if (OriginalImagePath.Count != 0)
            {
                CurrentOriginalImage = OriginalImagePath[0];
            }


            // A poster location that is set gets the same load test as the pictures; without one,
            // the poster shows the first puzzle picture.
            if (this.Model.Poster_Loc != null)
            {
                PosterImage = this.JournalDataPath + this.Model.Poster_Loc;
                try
                {
                    BitmapImage loadTest = new BitmapImage(new Uri(PosterImage));
                }
                catch
                {
                    PosterImage = "../Common/Theme/Image/ImageError.png";
                }
            }
            else
            {
                PosterImage = CurrentOriginalImage;
            }

            // Interval is in milliseconds, so playTime_Elapsed runs about once a second while the
            // timer is enabled. CreateViewModel runs once per instance, from the constructor, so
            // the handler is attached a single time.
            timer.Interval = 1000;
            this.timer.Elapsed += new ElapsedEventHandler(playTime_Elapsed);   //到达时间的时候执行事件；  
        }

        #region 图片方法

        /// <summary>
        /// 截取中间比例图片并返回图片
        /// </summary>
        /// <param name="imagePath">Image path.</param>
        private Bitmap ClipImage(string imagePath)
        {
            // Loads the picture at imagePath and returns a new Bitmap holding its centred crop at
            // the play area's ratio: 4:5 (width to height) in portrait and 3:2 in landscape. As a
            // side effect it sets OriginalImageWidth and OriginalImageHeight to the crop size. The
            // loaded source bitmap is disposed before the method returns, and the caller owns the
            // returned bitmap. It returns null when the computed crop starts outside the picture.
            Bitmap sourceImage = null;
            try
            {
                sourceImage = new Bitmap(imagePath);
            }
            catch (Exception)
            {
                //错误图片存放目录
                string errorImageDir = puzzleTempPath;
                //错误图片文件路径
                string errorImagePath = errorImageDir + "\\ImageError.png";

                // The fallback picture is written from the embedded resource only when it is not
                // already on disk. It is then loaded like a normal source, so a picture that
                // cannot be read still produces a full grid of tiles.
                if (!File.Exists(errorImagePath))
                {
                    Common.Resource1.ImageError.Save(errorImagePath);
                }
                sourceImage = new Bitmap(errorImagePath);
            }

            if (sourceImage == null) { return null; }
            int imageWidth = sourceImage.Width;
            int imageHeight = sourceImage.Height;
            int startX, startY, width, height;

            // Portrait keeps the full width when the picture is at least 1.25 times as tall as it
            // is wide, and trims equal bands from top and bottom. Otherwise it keeps the full
            // height and trims the sides to a width of 0.8 times the height. For 1000 by 2000:
            // 2000 >= 1250, so startY = (2000 - 1250) / 2 = 375 and the crop is 1000 by 1250. For
            // 1000 by 1000: width = 800 and startX = 100.
            if (IsLandscape == false)
            {
                //获取中部截取图片的宽高（描述起始位置用）
                if (imageHeight >= imageWidth * 1.25)
                {
                    startY = (int)(imageHeight - (imageWidth * 1.25)) / 2;
                    height = (int)(imageWidth * 1.25);
                    startX = 0;
                    width = imageWidth;
                    OriginalImageWidth = imageWidth;
                    OriginalImageHeight = height;
                }
                else
                {
                    startY = 0;
                    height = imageHeight;
                    startX = (int)(imageWidth - (imageHeight * 0.8)) / 2;
                    width = (int)(imageHeight * 0.8);
                    OriginalImageWidth = width;
                    OriginalImageHeight = imageHeight;
                }
            }
            else//横屏
            {
                //获取中部截取图片的宽高（描述起始位置用）
                if (imageHeight >= imageWidth * 2 / 3)
                {
                    // Landscape uses integer arithmetic for the 3:2 test, multiplying before
                    // dividing. For 1200 by 1000, 1200 * 2 / 3 = 800, so startY = (1000 - 800) / 2
                    // = 100 and the crop is 1200 by 800.
                    startY = (imageHeight - (imageWidth * 2 / 3)) / 2;
                    height = imageWidth * 2 / 3;
                    startX = 0;
                    width = imageWidth;
                    OriginalImageWidth = imageWidth;
                    OriginalImageHeight = height;
                }
                else
                {
                    startY = 0;
                    height = imageHeight;
                    // For 1200 by 600, the height is below 800, so the crop keeps the full height,
                    // width = 900 and startX = (1200 - 900) / 2 = 150.
                    startX = (int)(imageWidth - (1.5 * imageHeight)) / 2;
                    width = (int)(1.5 * imageHeight);
                    OriginalImageWidth = width;
                    OriginalImageHeight = imageHeight;
                }
            }

            // These checks return null for a crop that would start outside the picture, and shrink
            // width or height so the rectangle never passes the right or bottom edge.
            if (startX >= imageWidth || startY >= imageHeight)
                return null;

            if ((startX + width) > imageWidth)
                width = imageWidth - startX;

            if ((startY + height) > imageHeight)
                height = imageHeight - startY;


            // The using statements dispose both the loaded source and the drawn target. The method
            // returns a Clone of the target, so the bitmap handed back is a separate object that
            // survives that disposal.
            using (sourceImage)
            using (Bitmap target = new Bitmap(width, height))  //创建一个新的图片对象，目标宽高；
            {
                using (Graphics g = Graphics.FromImage(target))    //创建画板；
                {
                    try
                    {
                        // Copies the crop rectangle of the source onto the whole target at the
                        // same pixel size, so no scaling takes place.
                        g.DrawImage(sourceImage,   //源图片对象；
                            new System.Drawing.Rectangle(0, 0, width, height),   //输出尺寸;
                            new System.Drawing.Rectangle(startX, startY, width, height),  //原始图像截取尺寸；
                            GraphicsUnit.Pixel);

                        g.Dispose();
                        return target.Clone() as Bitmap;
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(ex.Message);
                    }
                }
            }
        }



        /// <summary>
        /// 序列化图片
        /// </summary>
        /// <param name="bitmap">The image.</param>
        /// <param name="portionWidth">Width of the portion.</param>
        /// <param name="portionHeight">Height of the portion.</param>
        /// <param name="savePath">The save path.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="format">The format.</param>
        /// <param name="isSave">是否保存图片到磁盘</param>
        private List<PuzzleImage> SplitImage(Bitmap bitmap, int portionWidth, int portionHeight, double borderWidth, double borderHeight, string savePath, string fileName, ImageFormat format, bool isSave)
        {
            // Passes everything unchanged to Split. Init always calls it with an empty save path
            // and file name and with isSave false, so no tile files are written.
            return Split(bitmap, portionWidth, portionHeight, borderWidth, borderHeight, savePath, fileName, format, isSave);
        }

        /// <summary>
        /// 序列化图片
        /// </summary>
        private List<PuzzleImage> Split(System.Drawing.Image img, int portionWidth, int portionHeight, double borderWidth, double borderHeight, string savePath, string fileName, System.Drawing.Imaging.ImageFormat format, bool isSave)
        {
            //碎片保存文件序号
            int fileNo = 0;

            // Cuts img into a grid of portionWidth by portionHeight tiles, row by row from the top
            // left, and returns one PuzzleImage per tile in that order. ImageNo runs 0, 1, 2 and
            // so on, so a tile's ImageNo equals row * columnCount + column. Each tile also gets a
            // new Border of borderWidth by borderHeight whose Tag holds the same number. Pixels
            // beyond the last whole tile on the right or bottom are left out.
            Int32 imgheight = img.Height;
            Int32 imgwidth = img.Width;

            // Integer division: a 900 by 600 crop cut into 225 by 200 tiles gives 3 rows and 4
            // columns, 12 tiles in all. Init sets tile sizes only for a Puzzle_Num of 12, 20, 35
            // or 48; for any other count the sizes stay 0.
            int rowCount = imgheight / portionHeight;
            int columnCount = imgwidth / portionWidth;
            int imageNo = 0;//用于记录碎片索引
            List<PuzzleImage> tempPuzzleImageList = new List<PuzzleImage>();
            //将截取的图写到此位图上
            using (Bitmap bmPhoto = new Bitmap(portionWidth, portionHeight))
            {
                // One scratch bitmap and one Graphics object are reused for every tile. Each
                // tile's pixels are copied out into their own BitmapSource before the next draw,
                // so one tile's image never carries into another.
                using (Graphics gphoto = Graphics.FromImage(bmPhoto))
                {
                    int curheight = 0;
                    int curWidth = 0;
                    //h:纵向分割次数,w:横向分割次数
                    for (int h = 0; h < rowCount; h++)
                    {
                        // curWidth goes back to the left edge at the start of each row, and
                        // curheight moves down by one tile height after each row.
                        curWidth = 0;
                        for (int w = 0; w < columnCount; w++)
                        {
                            try
                            {
                                // 清除画布  
                                gphoto.Clear(System.Drawing.Color.Transparent);
                                // Clears the scratch bitmap to transparent, then copies one
                                // tile-sized rectangle of the source, taken at curWidth and
                                // curheight, onto the whole scratch bitmap.
                                gphoto.DrawImage(img,
                                                    new System.Drawing.Rectangle(0, 0, portionWidth, portionHeight),
                                                    curWidth,
                                                    curheight,
                                                    portionWidth,
                                                    portionHeight,
                                                    GraphicsUnit.Pixel);
                                gphoto.Save();

                                // When isSave is true, tile files are named fileName plus the
                                // running number plus the format name, in savePath.
                                if (isSave)   //检验是否保存碎片图片到硬盘上
                                {
                                    if (!Directory.Exists(savePath))
                                    {
                                        Directory.CreateDirectory(savePath);
                                        System.Threading.Thread.Sleep(1000);
                                    }
                                    bmPhoto.Save(Path.Combine(savePath, fileName + fileNo.ToString() + "." + format.ToString()), format);
                                }
                                // GetHbitmap makes a GDI bitmap copy,
                                // CreateBitmapSourceFromHBitmap copies that into a WPF source, and
                                // DeleteObject then frees the GDI handle, which GDI+ does not
                                // release by itself.
                                IntPtr fragHbitmap = bmPhoto.GetHbitmap(System.Drawing.Color.Transparent);
                                BitmapSource fragPhotoImageSource = Imaging.CreateBitmapSourceFromHBitmap(
                                    fragHbitmap,
                                    IntPtr.Zero,
                                    new System.Windows.Int32Rect(0, 0, bmPhoto.Width, bmPhoto.Height),
                                    null);
                                DeleteObject(fragHbitmap);

                                // Border for the tile's cell in the play area. It is sized from
                                // the area rather than from the pixel tile, and carries the
                                // rounded two-unit outline that marks an unfinished tile.
                                Border borderFrag = new Border();
                                borderFrag.CornerRadius = new CornerRadius(5);
                                borderFrag.BorderThickness = new Thickness(2);
                                borderFrag.Width = borderWidth;
                                borderFrag.Height = borderHeight;
                                borderFrag.Tag = imageNo; //记录碎片索引


                                // A new tile starts unfinished, with IsEnable true;
                                // IntermingleFrag later sets its ListNo and IsSelected.
                                PuzzleImage puzzleImage = new PuzzleImage();
                                puzzleImage.ImageSource = fragPhotoImageSource;
                                puzzleImage.ImageBorder = borderFrag;
                                puzzleImage.ImageNo = imageNo; //记录碎片索引
                                puzzleImage.IsEnable = true;
                                //记录初始状态的图片碎片（开始游戏时使用）

                                tempPuzzleImageList.Add(puzzleImage);

                                fileNo++;
                                // fileNo and imageNo both advance by one per tile; fileNo is used
                                // only to name saved files.
                                curWidth = curWidth + portionWidth;
                                imageNo ++;
                            }
                            catch (Exception ex)
                            {
                                throw new Exception("Split:" + ex.Message);
                            }
                        }
                        curheight = curheight + portionHeight;
                    }
                }
            }
            return tempPuzzleImageList;
        }

        /// <summary>
        /// 初始化拼图
        /// </summary>
        private void Init(int index)
        {
            //应用当前沙级别创建
            if (WholeImage != null) WholeImage.Dispose();
            // Init rebuilds a round from its index alone. It crops OriginalImagePath[index], shows
            // the crop as WholeImageImagePath, picks the grid from Puzzle_Num and the orientation,
            // then splits and shuffles the tiles into FragImageList. The previous WholeImage is
            // disposed just before this, since each call replaces it.
            WholeImage = ClipImage(OriginalImagePath[index]);
            // ClipImage returns null only for a crop outside the picture. Init then stops early
            // and leaves the previous image source and tiles in place.
            if (WholeImage == null) return;//没有图片路径的时候，返回

            IntPtr wholeHbitmap = WholeImage.GetHbitmap(System.Drawing.Color.Transparent);
            WholeImageImagePath = Imaging.CreateBitmapSourceFromHBitmap(
            wholeHbitmap,
            IntPtr.Zero,
            new System.Windows.Int32Rect(0, 0, WholeImage.Width, WholeImage.Height),
            null);
            DeleteObject(wholeHbitmap);

            int portionWidth = 0;
            int portionHeight = 0;

            // Landscape grids are wider than they are tall: 12 tiles as 4 columns by 3 rows, 20 as
            // 5 by 4, 35 as 7 by 5 and 48 as 8 by 6. Tile pixel sizes come from the crop, and
            // border sizes come from the area.
            if (IsLandscape)//横屏方式处理
            {
                #region 拼接为多行多列的截取图，并返回存有截取碎片图路径的List

                //初始化拼图框碎片
                if (Model.Puzzle_Image_List[index].Puzzle_Num == 12)
                {
                    // Example: a 1200 by 800 crop with 12 tiles gives 300 by 266 pixel tiles
                    // (integer division), while the 960 by 640 area gives borders of 240 by 213.33
                    // units.
                    portionWidth = WholeImage.Width / 4;
                    portionHeight = WholeImage.Height / 3;

                    BorderWidth = PuzzleAreaWidth / 4;
                    BorderHeight = PuzzleAreaHeight / 3;
                }
                else if (Model.Puzzle_Image_List[index].Puzzle_Num == 20)
                {
                    portionWidth = WholeImage.Width / 5;
                    portionHeight = WholeImage.Height / 4;

                    BorderWidth = PuzzleAreaWidth / 5;
                    BorderHeight = PuzzleAreaHeight / 4;
                }
                else if (Model.Puzzle_Image_List[index].Puzzle_Num == 35)
                {
                    portionWidth = WholeImage.Width / 7;
                    portionHeight = WholeImage.Height / 5;

                    BorderWidth = PuzzleAreaWidth / 7;
                    BorderHeight = PuzzleAreaHeight / 5;
                }
                else if (Model.Puzzle_Image_List[index].Puzzle_Num == 48)
                {
                    portionWidth = WholeImage.Width / 8;
                    portionHeight = WholeImage.Height / 6;

                    BorderWidth = PuzzleAreaWidth / 8;
                    BorderHeight = PuzzleAreaHeight / 6;
                }

                // The split runs only for paths whose last three characters are png or jpg, in any
                // case. A path ending in jpeg yields peg. Any other ending leaves frags empty,
                // so the round has no tiles.
                string extension = OriginalImagePath[index].Substring(OriginalImagePath[index].Length - 3, 3).ToLower();//获取文字路径最好三位
                List<PuzzleImage> frags = new List<PuzzleImage>();

                if (extension == "png")
                {
                    frags = SplitImage(WholeImage, portionWidth, portionHeight, BorderWidth, BorderHeight, "", "", System.Drawing.Imaging.ImageFormat.Png, false);
                }
                else if (extension == "jpg")
                {
                    frags = SplitImage(WholeImage, portionWidth, portionHeight, BorderWidth, BorderHeight, "", "", System.Drawing.Imaging.ImageFormat.Jpeg, false);
                }

                //记录拼凑碎片
                if (FragImageList.Count != 0)
                {
                    // The old collection is emptied before the setter replaces it, so anything
                    // still holding the old collection sees it empty.
                    FragImageList.Clear();
                }

                // Only round 0's freshly split tiles are kept in firstFragList, replacing the
                // previous copy. The list is filled before the shuffle but holds the same objects,
                // so the ListNo and outline set by IntermingleFrag appear in it too.
                if (index == 0)
                { 
                    //记录游戏第一轮，碎片集合，之后可直接调用实现网格重启
                    firstFragList.Clear();
                    foreach (PuzzleImage frag in frags)
                    {
                        firstFragList.Add(frag);
                    }
                }

                //初始化碎片顺序为乱序
                FragImageList = IntermingleFrag(frags);

                #endregion
            }
            else//竖屏方式处理
            {
                #region 拼接为多行多列的截取图，并返回存有截取碎片图路径的List

                // Portrait grids turn the landscape ones on their side: 12 tiles as 3 columns by 4
                // rows, 20 as 4 by 5, 35 as 5 by 7 and 48 as 6 by 8.
                if (Model.Puzzle_Image_List[index].Puzzle_Num == 12)
                {
                    // Example: a 720 by 900 crop with 12 tiles gives 240 by 225 pixel tiles, while
                    // the 700 by 900 area gives borders of 233.33 by 225 units.
                    portionWidth = WholeImage.Width / 3;
                    portionHeight = WholeImage.Height / 4;

                    BorderWidth = PuzzleAreaWidth / 3;
                    BorderHeight = PuzzleAreaHeight / 4;
                }
                else if (Model.Puzzle_Image_List[index].Puzzle_Num == 20)
                {
                    portionWidth = WholeImage.Width / 4;
                    portionHeight = WholeImage.Height / 5;

                    BorderWidth = PuzzleAreaWidth / 4;
                    BorderHeight = PuzzleAreaHeight / 5;
                }
                else if (Model.Puzzle_Image_List[index].Puzzle_Num == 35)
                {
                    portionWidth = WholeImage.Width / 5;
                    portionHeight = WholeImage.Height / 7;

                    BorderWidth = PuzzleAreaWidth / 5;
                    BorderHeight = PuzzleAreaHeight / 7;
                }
                else if (Model.Puzzle_Image_List[index].Puzzle_Num == 48)
                {
                    portionWidth = WholeImage.Width / 6;
                    portionHeight = WholeImage.Height / 8;

                    BorderWidth = PuzzleAreaWidth / 6;
                    BorderHeight = PuzzleAreaHeight / 8;
                }

                // Same three-character extension rule as the landscape branch: only png and jpg
                // endings are split.
                string extension = OriginalImagePath[index].Substring(OriginalImagePath[index].Length - 3, 3).ToLower();
                List<PuzzleImage> frags = new List<PuzzleImage>();

                if (extension == "png")
                {
                    frags = SplitImage(WholeImage, portionWidth, portionHeight, BorderWidth, BorderHeight, "", "", System.Drawing.Imaging.ImageFormat.Png, false);
                }
                else if (extension == "jpg")
                {
                    frags = SplitImage(WholeImage, portionWidth, portionHeight, BorderWidth, BorderHeight, "", "", System.Drawing.Imaging.ImageFormat.Jpeg, false);
                }

                //记录拼凑碎片
                if (FragImageList.Count != 0)
                {
                    FragImageList.Clear();
                }

                //记录游戏第一轮，碎片集合，之后可直接调用实现网格重启
                if (index == 0)
                {
                    firstFragList.Clear();
                    foreach (PuzzleImage frag in frags)
                    {
                        firstFragList.Add(frag);
                    }
                }
             
                //初始化碎片顺序为乱序
                FragImageList = IntermingleFrag(frags);

                #endregion
            }


        }

        /// <summary>
        /// 拼图碎片乱序
        /// </summary>
        /// <param name="frags">PuzzleImage List.</param>
        private ObservableCollection<PuzzleImage> IntermingleFrag( List<PuzzleImage> frags)
        {
            // Shuffles the tiles and resets their play state. It serves both a freshly split list
            // and the reused first-round list on replay. frags must be in ImageNo order, as
            // Split returns it, so an entry's index equals its ImageNo. ListNo is set to the
            // tile's new position. Any pending first pick is dropped.
            FirstSelectedFrag = null;
            ObservableCollection<PuzzleImage> shuffled = new ObservableCollection<PuzzleImage>();

            Random rand = new Random();
            int position = 0;
            // remaining holds the ImageNo values not yet placed, which are also their indexes in
            // frags.
            List<int> remaining = new List<int>();

            for (int i = 0; i < frags.Count; i++)
            {
                remaining.Add(i);
            }


            // Each pass draws one remaining tile for the next position and rejects it if it would
            // land on its own index, unless it is the last tile left. With two or more tiles left,
            // at most one of them equals position, so the loop always ends. Example with 3 tiles:
            // position 0 draws 1 and accepts it; position 1 draws 0 and accepts it; position 2
            // takes 2, because only that tile is left.
            while (remaining.Count > 0)
            {
                //碎片乱序中，保证了排列顺序始终与数组总数不同
                int pick = rand.Next(0, remaining.Count);

                //判断碎片是否已经以此排列顺序随机完成
                if (remaining[pick] != position || remaining.Count <= 1)
                {
                    //将乱序后碎片的“当前匹配值”记录在碎片队列对应的位置
                    frags[remaining[pick]].ListNo = position;

                    //用来确认碎片当前是否已经处于正确状态（若完成，则仅显示border边线；若未完成，则显示碎片隔离区）
                    ///应注意此处碎片的IsEnable与碎片序列值（即ImageNo）的区分
                    //ListNo == ImageNo ：碎片已完成
                    //IsEnable == true  ：碎片未完成
                    //IsEnable == false ：碎片已完成
                    frags[remaining[pick]].IsEnable = true;

                    //确认碎片是否被选中，决定是否进行碎片选择
                    frags[remaining[pick]].IsSelected = false;

                    //未完成的碎片显示边框方式（是否边角为圆形）
                    Border border = frags[remaining[pick]].ImageBorder;
                    // Resets the outline to the unfinished style on whatever border the tile has
                    // now. This matters on Replay, where SetFragCompleted has already given
                    // finished tiles flat borders of zero thickness.
                    border.CornerRadius = new CornerRadius(5);
                    border.BorderThickness = new Thickness(2);

                    // ListNo was set before position advances, so ListNo equals the tile's index
                    // in shuffled.
                    position++;

                    //回写碎片出现顺遍乱序完成的拼图碎片集合
                    shuffled.Add(frags[remaining[pick]]);

                    //完成随机后删除相应的随机数
                    remaining.Remove(remaining[pick]);
                }
            }
            return shuffled;
        }

        /// <summary>
        /// 生成不重复的随机数
        /// </summary>
        /// <param name="arrayLength">break number.</param>
        /// <param name="minValue">Minimum value.</param>
        /// <param name="maxValue">Max value.</param>
        private int[] GetRandomNotRepeater(int arrayLength, int minValue, int maxValue)
        {
            // Returns null when the range minValue to maxValue holds fewer than arrayLength
            // distinct values: asking for 5 numbers from 0 to 3 gives 3 < 4, so the result is
            // null.
            if ((maxValue - minValue) < (arrayLength - 1))
                return null;

            ArrayList alist = new ArrayList();
            Random rd = new Random();
            int temp = 0;
            while (alist.Count < arrayLength)
            {
                int tempRd = rd.Next(minValue, maxValue + 1);
                if (!alist.Contains(tempRd))
                {
                    if (temp != tempRd)
                    {
                        alist.Add(tempRd);
                        temp++;
                    }
                }
            }
            return (int[])alist.ToArray(typeof(int));
        }

        //执行碎片交换判断
        private bool CheckIsCompleted()
        {
            // The puzzle is solved when every position i holds the tile whose ImageNo is i, which
            // is the split order. An empty list counts as solved.
            for (int i = 0; i < FragImageList.Count; i++)
            {
                if (i != FragImageList[i].ImageNo)
                {
                    return false;
                }
            }
            return true;
        }

        //记录碎片当前是否处于正确状态
        private bool CheckFragIsCompleted(PuzzleImage image)
        {
            // A tile is finished when its recorded position, ListNo, equals its home index,
            // ImageNo. This depends on OnFragSelected keeping ListNo in step with every move.
            if (image.ListNo == image.ImageNo)
            {
                return true;
            }
            return false;
        }

        //将碎片处理为完成状态
        private PuzzleImage SetFragCompleted(PuzzleImage puzzle)
        {
            // Marks a tile finished. IsEnable false stops OnFragSelected from picking it, and a
            // new flat Border sized to the current BorderWidth and BorderHeight replaces the
            // rounded one. The new border carries no Tag. The method returns the same object it
            // was given.
            puzzle.IsEnable = false;
            Border border = new Border();
            //去除边线，区分未完成碎片状态，碎片已完成碎片边框显示设置
            border.CornerRadius = new CornerRadius(0);
            border.BorderThickness = new Thickness(0);
            border.Width = BorderWidth;
            border.Height = BorderHeight;
            puzzle.ImageBorder = border;
            
            return puzzle;
        }

        #endregion

        #region 播放器方法
        /// <summary>
        /// 播放器
        /// </summary>
        private RelayCommand<System.Windows.Input.MouseButtonEventArgs> _StartButtonDownCommand;
        private RelayCommand<System.Windows.Input.MouseButtonEventArgs> _StartButtonUpCommand;
        private RelayCommand<System.Windows.Input.MouseEventArgs> _StartButtonLeaveCommand;

        private RelayCommand<System.Windows.Input.MouseButtonEventArgs> _NextButtonDownCommand;
        private RelayCommand<System.Windows.Input.MouseButtonEventArgs> _NextButtonUpCommand;
        private RelayCommand<System.Windows.Input.MouseEventArgs> _NextButtonLeaveCommand;

        private RelayCommand<System.Windows.Input.MouseButtonEventArgs> _ReplayButtonDownCommand;
        private RelayCommand<System.Windows.Input.MouseButtonEventArgs> _ReplayButtonUpCommand;
        private RelayCommand<System.Windows.Input.MouseEventArgs> _ReplayButtonLeaveCommand;

        private RelayCommand<System.Windows.Input.MouseButtonEventArgs> _PauseButtonDownCommand;
        private RelayCommand<System.Windows.Input.MouseButtonEventArgs> _PauseButtonUpCommand;
        private RelayCommand<System.Windows.Input.MouseEventArgs> _PauseButtonLeaveCommand;

        private RelayCommand<System.Windows.Input.MouseButtonEventArgs> _ContinueButtonDownCommand;
        private RelayCommand<System.Windows.Input.MouseButtonEventArgs> _ContinueButtonUpCommand;
        private RelayCommand<System.Windows.Input.MouseEventArgs> _ContinueButtonLeaveCommand;

        private RelayCommand<System.Windows.Input.MouseButtonEventArgs> _ViewImageButtonDownCommand;
        private RelayCommand<System.Windows.Input.MouseButtonEventArgs> _ViewImageButtonUpCommand;
        private RelayCommand<System.Windows.Input.MouseEventArgs> _ViewImageButtonLeaveCommand;

        private RelayCommand<System.Windows.Input.MouseButtonEventArgs> _ExitButtonDownCommand;
        private RelayCommand<System.Windows.Input.MouseButtonEventArgs> _ExitButtonUpCommand;
        private RelayCommand<System.Windows.Input.MouseEventArgs> _ExitButtonLeaveCommand;


        /// <summary>
        /// PosterClickMethod raises FullScreenEvent and the exit confirmation raises
        /// UnfullScreenEvent. Both events are invoked directly, so each needs a handler attached
        /// before those commands run.
        /// </summary>
        public event EventHandler FullScreenEvent;//控件全屏事件
        public event EventHandler UnfullScreenEvent;//控件非全屏事件

        #region 实现

        /// <summary>
        /// Every button's down command follows this pattern: it marks the event handled, switches
        /// to the pressed image and sets the pressed flag that the matching up command checks. All
        /// commands are created on the first get and then cached.
        /// </summary>
        public RelayCommand<System.Windows.Input.MouseButtonEventArgs> StartButtonDownCommand
        {
            get
            {
                if (_StartButtonDownCommand == null)
                {
                    _StartButtonDownCommand = new RelayCommand<System.Windows.Input.MouseButtonEventArgs>(
                       (e) =>
                       {
                           e.Handled = true;
                           StartNormalVisual = Visibility.Collapsed;
                           StartOnVisual = Visibility.Visible;
                           PlayStatus = true;
                       }
                       );
                }

                return _StartButtonDownCommand;
            }

        }

        public RelayCommand<System.Windows.Input.MouseButtonEventArgs> StartButtonUpCommand//
        {
            get
            {
                if (_StartButtonUpCommand == null)
                {
                    _StartButtonUpCommand = new RelayCommand<System.Windows.Input.MouseButtonEventArgs>(
                        (e) =>
                        {
                            // Starts play only when the press began on this button. It enables
                            // Pause and View Image, starts or resumes the timer, replaces the
                            // whole picture with the tile area, and shows Replay in place of
                            // Start.
                            if (PlayStatus)
                            {


                                e.Handled = true;                    //原来
                                StartNormalVisual = Visibility.Visible;
                                StartOnVisual = Visibility.Hidden;

                                PauseButtonIsEnable = true;
                                ViewImageIsEnable = true;

                                #region 计时方法
                                // Both branches switch the timer on, since Start is the same as
                                // setting Enabled to true on a System.Timers.Timer. elapsedTimes
                                // is not reset, so the clock keeps counting across rounds until
                                // Replay or the exit confirmation sets it to zero.
                                if (CurIndex == 0)
                                {
                                    timer.Start();
                                }
                                else //关闭现时器后重载
                                {
                                    timer.Enabled = true;
                                }
                                #endregion

                                WholeImageVisibility = Visibility.Collapsed;
                                FragImageVisibility = Visibility.Visible;
                                StartButtonVisual = Visibility.Collapsed;

                                ReplayButtonVisual = Visibility.Visible;

                                PlayStatus = false;
                                PuzzleEnable = true; //原来
                                GameStatus = enumGameStatusType.PLAY;
                            }

                        }

                        );
                }

                return _StartButtonUpCommand;
            }
        }

        public RelayCommand<System.Windows.Input.MouseEventArgs> StartButtonLeaveCommand//
        {
            get
            {
                if (_StartButtonLeaveCommand == null)
                {
                    _StartButtonLeaveCommand = new RelayCommand<System.Windows.Input.MouseEventArgs>(

                        (e) =>
                        {
                            e.Handled = true;
                            StartNormalVisual = Visibility.Visible;
                            StartOnVisual = Visibility.Hidden;
                            PlayStatus = false;
                        }
                        );
                }

                return _StartButtonLeaveCommand;
            }
        }



        public RelayCommand<System.Windows.Input.MouseButtonEventArgs> NextButtonDownCommand//
        {
            get
            {
                if (_NextButtonDownCommand == null)
                {
                    _NextButtonDownCommand = new RelayCommand<System.Windows.Input.MouseButtonEventArgs>(
                       (e) =>
                       {
                           e.Handled = true;
                           NextNormalVisual = Visibility.Collapsed;
                           NextOnVisual = Visibility.Visible;
                           PlayStatus = true;
                       }
                       );
                }

                return _NextButtonDownCommand;
            }

        }

        public RelayCommand<System.Windows.Input.MouseButtonEventArgs> NextButtonUpCommand//
        {
            get
            {
                if (_NextButtonUpCommand == null)
                {
                    _NextButtonUpCommand = new RelayCommand<System.Windows.Input.MouseButtonEventArgs>(
                        (e) =>
                        {
                            // Loads the round at CurIndex, which OnFragSelected already advanced
                            // when the previous round was solved. It sets the round number, the
                            // reference picture and a new shuffled grid, and leaves Start visible
                            // to begin the round.
                            if (PlayStatus)
                            {
                                e.Handled = true;                    //原来
                                NextNormalVisual = Visibility.Visible;
                                NextOnVisual = Visibility.Collapsed;
                                NextButtonVisual = Visibility.Collapsed;
                                StartButtonVisual = Visibility.Visible;
                                // NowGame adds one, so CurIndex 1 shows round 2.
                                NowGame = CurIndex;

                                CurrentOriginalImage = OriginalImagePath[CurIndex]; //当前要显示原始大图片路径
                                PlayStatus = false;

                                Init(CurIndex);
                                GameStatus = enumGameStatusType.WAIT;
                            }
                        }

                        );
                }

                return _NextButtonUpCommand;
            }
        }

        public RelayCommand<System.Windows.Input.MouseEventArgs> NextButtonLeaveCommand//
        {
            get
            {
                if (_NextButtonLeaveCommand == null)
                {
                    _NextButtonLeaveCommand = new RelayCommand<System.Windows.Input.MouseEventArgs>(

                        (e) =>
                        {
                            e.Handled = true;
                            NextNormalVisual = Visibility.Visible;
                            NextOnVisual = Visibility.Collapsed;
                            PlayStatus = false;
                        }
                        );
                }

                return _NextButtonLeaveCommand;
            }
        }



        public RelayCommand<System.Windows.Input.MouseButtonEventArgs> ReplayButtonDownCommand//
        {
            get
            {
                if (_ReplayButtonDownCommand == null)
                {
                    _ReplayButtonDownCommand = new RelayCommand<System.Windows.Input.MouseButtonEventArgs>(
                       (e) =>
                       {
                           e.Handled = true;
                           ReplayNormalVisual = Visibility.Collapsed;
                           ReplayOnVisual = Visibility.Visible;
                           PlayStatus = true;
                       }
                       );
                }

                return _ReplayButtonDownCommand;
            }

        }

        public RelayCommand<System.Windows.Input.MouseButtonEventArgs> ReplayButtonUpCommand//
        {
            get
            {
                if (_ReplayButtonUpCommand == null)
                {
                    _ReplayButtonUpCommand = new RelayCommand<System.Windows.Input.MouseButtonEventArgs>(
                        (e) =>
                        {
                            if (PlayStatus)
                            {
                                e.Handled = true;                    //原来

                                // Replay always restarts at round 0 and reuses firstFragList,
                                // whose tiles were cut for round 0's grid. BorderWidth and
                                // BorderHeight are therefore recomputed from Puzzle_Image_List[0]
                                // with the same table Init uses, so that SetFragCompleted sizes
                                // new borders for that grid.
                                if (IsLandscape)
                                {
                                    if (Model.Puzzle_Image_List[0].Puzzle_Num == 12)
                                    {
                                        BorderWidth = PuzzleAreaWidth / 4;
                                        BorderHeight = PuzzleAreaHeight / 3;
                                    }
                                    else if (Model.Puzzle_Image_List[0].Puzzle_Num == 20)
                                    {
                                        BorderWidth = PuzzleAreaWidth / 5;
                                        BorderHeight = PuzzleAreaHeight / 4;
                                    }
                                    else if (Model.Puzzle_Image_List[0].Puzzle_Num == 35)
                                    {
                                        BorderWidth = PuzzleAreaWidth / 7;
                                        BorderHeight = PuzzleAreaHeight / 5;
                                    }
                                    else if (Model.Puzzle_Image_List[0].Puzzle_Num == 48)
                                    {
                                        BorderWidth = PuzzleAreaWidth / 8;
                                        BorderHeight = PuzzleAreaHeight / 6;
                                    }
                                }
                                else
                                {
                                    if (Model.Puzzle_Image_List[0].Puzzle_Num == 12)
                                    {
                                        BorderWidth = PuzzleAreaWidth / 3;
                                        BorderHeight = PuzzleAreaHeight / 4;
                                    }
                                    else if (Model.Puzzle_Image_List[0].Puzzle_Num == 20)
                                    {
                                        BorderWidth = PuzzleAreaWidth / 4;
                                        BorderHeight = PuzzleAreaHeight / 5;
                                    }
                                    else if (Model.Puzzle_Image_List[0].Puzzle_Num == 35)
                                    {
                                        BorderWidth = PuzzleAreaWidth / 5;
                                        BorderHeight = PuzzleAreaHeight / 7;
                                    }
                                    else if (Model.Puzzle_Image_List[0].Puzzle_Num == 48)
                                    {
                                        BorderWidth = PuzzleAreaWidth / 6;
                                        BorderHeight = PuzzleAreaHeight / 8;
                                    }
                                }

                                ReplayNormalVisual = Visibility.Visible;
                                ReplayOnVisual = Visibility.Collapsed;

                                //播放器状态
                                PauseButtonIsEnable = true;
                                ViewImageIsEnable = true;
                                ExitIsEnable = true;
                                PuzzleEnable = true;

                                #region 计时方法

                                // Setting elapsedTimes to zero restarts the clock count; PlayTime
                                // shows the new value at the next tick.
                                elapsedTimes = 0;
                                timer.Enabled = true;

                                #endregion

                                CurIndex = 0;

                                // The round-0 crop and its image source are rebuilt the same way
                                // Init builds them, but the picture is not split again.
                                if (WholeImage != null) WholeImage.Dispose();
                                WholeImage = ClipImage(OriginalImagePath[CurIndex]);
                                //将Bitmap转化为ImageSource
                                IntPtr wholeHbitmap = WholeImage.GetHbitmap(System.Drawing.Color.Transparent);
                                WholeImageImagePath = Imaging.CreateBitmapSourceFromHBitmap(
                                wholeHbitmap,
                                IntPtr.Zero,
                                new System.Windows.Int32Rect(0, 0, WholeImage.Width, WholeImage.Height),
                                null);
                                DeleteObject(wholeHbitmap);

                                // Reshuffles the stored round-0 tiles. IntermingleFrag resets
                                // IsEnable, IsSelected, ListNo and the outline on each one, so
                                // tiles finished in the last game can be picked again.
                                FragImageList = IntermingleFrag(firstFragList);

                                WholeImageVisibility = Visibility.Collapsed;
                                FragImageVisibility = Visibility.Visible;

                                NowGame = CurIndex;

                                PlayStatus = false;

                                GameStatus = enumGameStatusType.PLAY;
                            }
                        }

                        );
                }

                return _ReplayButtonUpCommand;
            }
        }

        public RelayCommand<System.Windows.Input.MouseEventArgs> ReplayButtonLeaveCommand//
        {
            get
            {
                if (_ReplayButtonLeaveCommand == null)
                {
                    _ReplayButtonLeaveCommand = new RelayCommand<System.Windows.Input.MouseEventArgs>(

                        (e) =>
                        {
                            e.Handled = true;
                            ReplayNormalVisual = Visibility.Visible;
                            ReplayOnVisual = Visibility.Collapsed;
                            PlayStatus = false;
                        }
                        );
                }

                return _ReplayButtonLeaveCommand;
            }
        }



        public RelayCommand<System.Windows.Input.MouseButtonEventArgs> PauseButtonDownCommand//
        {
            get
            {
                if (_PauseButtonDownCommand == null)
                {
                    _PauseButtonDownCommand = new RelayCommand<System.Windows.Input.MouseButtonEventArgs>(
                       (e) =>
                       {
                           e.Handled = true;
                           PauseNormalVisual = Visibility.Collapsed;
                           PauseOnVisual = Visibility.Visible;
                           PauseStatus = true;
                       }
                       );
                }

                return _PauseButtonDownCommand;
            }

        }

        public RelayCommand<System.Windows.Input.MouseButtonEventArgs> PauseButtonUpCommand//
        {
            get
            {
                if (_PauseButtonUpCommand == null)
                {
                    _PauseButtonUpCommand = new RelayCommand<System.Windows.Input.MouseButtonEventArgs>(
                        (e) =>
                        {
                            // Pause acts only when the press began on Pause. It stops the timer,
                            // hides the tiles behind the pause panel and shows Continue in place
                            // of Pause. PauseStatus is left true, which the Continue up command
                            // depends on.
                            if (PauseStatus)
                            {
                                e.Handled = true;
                                PauseNormalVisual = Visibility.Visible;
                                PauseOnVisual = Visibility.Collapsed;
                                ContinueButtonVisual = Visibility.Visible;
                                PauseButtonVisual = Visibility.Collapsed;
                                #region 计时方法
                                //暂停：停止计时
                                timer.Enabled = false;
                                #endregion
                                PauseVisual = Visibility.Visible;
                                FragImageVisibility = Visibility.Collapsed;
                                PlayButtonIsEnable = false;
                                ViewImageIsEnable = false;
                                GameStatus = enumGameStatusType.PAUSE;
                            }
                        }

                        );
                }

                return _PauseButtonUpCommand;
            }
        }

        public RelayCommand<System.Windows.Input.MouseEventArgs> PauseButtonLeaveCommand//
        {
            get
            {
                if (_PauseButtonLeaveCommand == null)
                {
                    _PauseButtonLeaveCommand = new RelayCommand<System.Windows.Input.MouseEventArgs>(

                        (e) =>
                        {
                            // Leaving Pause restores only its image; unlike most other leave
                            // commands, it leaves PauseStatus as it is.
                            e.Handled = true;
                            PauseNormalVisual = Visibility.Visible;
                            PauseOnVisual = Visibility.Collapsed;
                        }
                        );
                }

                return _PauseButtonLeaveCommand;
            }
        }


        public RelayCommand<System.Windows.Input.MouseButtonEventArgs> ContinueButtonDownCommand//
        {
            get
            {
                if (_ContinueButtonDownCommand == null)
                {
                    _ContinueButtonDownCommand = new RelayCommand<System.Windows.Input.MouseButtonEventArgs>(
                       (e) =>
                       {
                           e.Handled = true;
                           ContinueOnVisual = Visibility.Visible;
                           ContinueNormalVisual = Visibility.Collapsed;
                       }
                       );
                }

                return _ContinueButtonDownCommand;
            }

        }

        public RelayCommand<System.Windows.Input.MouseButtonEventArgs> ContinueButtonUpCommand//
        {
            get
            {
                if (_ContinueButtonUpCommand == null)
                {
                    _ContinueButtonUpCommand = new RelayCommand<System.Windows.Input.MouseButtonEventArgs>(
                        (e) =>
                        {
                            e.Handled = true;
                            // Continue acts only while PauseStatus is still true from the pause;
                            // it then clears the flag, resumes the timer and shows the tiles
                            // again. Continue's own down command sets no flag.
                            if (PauseStatus)
                            {
                                ContinueButtonVisual = Visibility.Collapsed;
                                ContinueOnVisual = Visibility.Collapsed;
                                ContinueNormalVisual = Visibility.Visible;
                                PauseButtonVisual = Visibility.Visible;
                                #region 计时方法
                                //继续：计时与播放器使能状态恢复
                                timer.Enabled = true;
                                #endregion
                                PlayButtonIsEnable = true;
                                ViewImageIsEnable = true;
                                PauseVisual = Visibility.Collapsed;
                                FragImageVisibility = Visibility.Visible;
                                PauseStatus = false;
                                GameStatus = enumGameStatusType.PLAY;
                            }
                        }

                        );
                }

                return _ContinueButtonUpCommand;
            }
        }

        public RelayCommand<System.Windows.Input.MouseEventArgs> ContinueButtonLeaveCommand//
        {
            get
            {
                if (_ContinueButtonLeaveCommand == null)
                {
                    _ContinueButtonLeaveCommand = new RelayCommand<System.Windows.Input.MouseEventArgs>(

                        (e) =>
                        {
                            e.Handled = true;
                            ContinueOnVisual = Visibility.Collapsed;
                            ContinueNormalVisual = Visibility.Visible;
                        }
                        );
                }

                return _ContinueButtonLeaveCommand;
            }
        }



        public RelayCommand<System.Windows.Input.MouseButtonEventArgs> ViewImageButtonDownCommand//
        {
            get
            {
                if (_ViewImageButtonDownCommand == null)
                {
                    _ViewImageButtonDownCommand = new RelayCommand<System.Windows.Input.MouseButtonEventArgs>(
                       (e) =>
                       {
                           e.Handled = true;
                           ViewImageNormalVisual = Visibility.Collapsed;
                           ViewImageOnVisual = Visibility.Visible;
                           // View Image shows the whole picture only while the button is held:
                           // down makes it visible, and either up or leave hides it again.
                           WholeImageVisibility = Visibility.Visible;
                           ViewImageStatus = true;
                       }
                       );
                }

                return _ViewImageButtonDownCommand;
            }
        }
        public RelayCommand<System.Windows.Input.MouseButtonEventArgs> ViewImageButtonUpCommand//
        {
            get
            {
                if (_ViewImageButtonUpCommand == null)
                {
                    _ViewImageButtonUpCommand = new RelayCommand<System.Windows.Input.MouseButtonEventArgs>(
                        (e) =>
                        {
                            if (ViewImageStatus)
                            {
                                e.Handled = true;
                                ViewImageNormalVisual = Visibility.Visible;
                                ViewImageOnVisual = Visibility.Collapsed;
                                WholeImageVisibility = Visibility.Collapsed;
                                ViewImageStatus = false;
                            }
                        }

                        );
                }

                return _ViewImageButtonUpCommand;
            }
        }

        public RelayCommand<System.Windows.Input.MouseEventArgs> ViewImageButtonLeaveCommand//
        {
            get
            {
                if (_ViewImageButtonLeaveCommand == null)
                {
                    _ViewImageButtonLeaveCommand = new RelayCommand<System.Windows.Input.MouseEventArgs>(

                        (e) =>
                        {
                            e.Handled = true;
                            ViewImageNormalVisual = Visibility.Visible;
                            ViewImageOnVisual = Visibility.Collapsed;
                            WholeImageVisibility = Visibility.Collapsed;
                            ViewImageStatus = false;
                        }
                        );
                }

                return _ViewImageButtonLeaveCommand;
            }
        }



        public RelayCommand<System.Windows.Input.MouseButtonEventArgs> ExitButtonDownCommand//
        {
            get
            {
                if (_ExitButtonDownCommand == null)
                {
                    _ExitButtonDownCommand = new RelayCommand<System.Windows.Input.MouseButtonEventArgs>(
                       (e) =>
                       {
                           e.Handled = true;
                           ExitNormalVisual = Visibility.Collapsed;
                           ExitOnVisual = Visibility.Visible;
                           ExitStatus = true;
                       }
                       );
                }

                return _ExitButtonDownCommand;
            }
        }

        public RelayCommand<System.Windows.Input.MouseButtonEventArgs> ExitButtonUpCommand//
        {
            get
            {
                if (_ExitButtonUpCommand == null)
                {
                    _ExitButtonUpCommand = new RelayCommand<System.Windows.Input.MouseButtonEventArgs>(
                        (e) =>
                        {
                            // Opens the exit board and disables the player buttons and the tiles
                            // while it is open. The timer keeps its state here, because only the
                            // OK command stops it, and ExitCancelCommand restores the controls
                            // from GameStatus.
                            if (ExitStatus)
                            {
                                e.Handled = true;
                                ExitNormalVisual = Visibility.Visible;
                                ExitOnVisual = Visibility.Collapsed;
                                ExitBroadVisual = Visibility.Visible;

                                ExitIsEnable = false;
                                ExitStatus = false;

                                ViewImageIsEnable = false;
                                PlayButtonIsEnable = false;
                                PauseButtonIsEnable = false;
                                PuzzleEnable = false;
                            }
                        }

                        );
                }

                return _ExitButtonUpCommand;
            }
        }

        public RelayCommand<System.Windows.Input.MouseEventArgs> ExitButtonLeaveCommand//
        {
            get
            {
                if (_ExitButtonLeaveCommand == null)
                {
                    _ExitButtonLeaveCommand = new RelayCommand<System.Windows.Input.MouseEventArgs>(

                        (e) =>
                        {
                            e.Handled = true;
                            ExitNormalVisual = Visibility.Visible;
                            ExitOnVisual = Visibility.Collapsed;
                            ExitStatus = false;
                        }
                        );
                }

                return _ExitButtonLeaveCommand;
            }
        }

        #endregion

        #region 计时方法

        /// <summary>
        /// Timer tick: adds one second and formats elapsedTimes as two-digit minutes and seconds.
        /// The timer has no SynchronizingObject set here, so this runs on a thread-pool thread, and
        /// PlayTime raises its change notification from that thread.
        /// </summary>
        private void playTime_Elapsed(Object sender, ElapsedEventArgs e)
        {
            string playMinute = null;
            string playSecond = null;
            // Example: 125 ticks give minutes 2 and seconds 5, shown as "02:05"; 605 ticks give
            // "10:05".
            elapsedTimes = elapsedTimes + 1;
            int minutes = elapsedTimes / 60;
            int seconds = elapsedTimes % 60;

            if (minutes < 10)
            {
                playMinute = "0" + minutes.ToString();
            }
            else
            {
                playMinute = minutes.ToString();
            }

            if (seconds < 10)
            {
                playSecond = "0" + seconds.ToString();
            }
            else
            {
                playSecond = seconds.ToString();
            }

            if (minutes > 59)
            {
                minutes = 0;
            }
            PlayTime = playMinute + ":" + playSecond;
        }
        #endregion

        #endregion

        #region 碎片点击方法

        /// <summary>
        /// 点击切换顺序方法
        /// </summary>
        public void OnFragSelected(Border border)
        {
            // Handles a click on a tile border, reading its Tag as the tile's index in
            // FragImageList. A click on a finished tile (IsEnable false) is ignored and leaves any
            // first pick in place. The first click on an unfinished tile records its index and
            // highlights it. The second click swaps the two tiles, updates their ListNo, marks any
            // newly finished tile, and checks whether the puzzle is solved.
            if (FragImageList[(int.Parse(border.Tag.ToString()))].IsEnable)
            {
                //第一次选择
                if (FirstSelectedFrag == null)
                {
                    //记录第一次选择标记为TAG
                    FirstSelectedFrag = border.Tag.ToString();
                    //标记碎片为第一次选择
                    FragImageList[(int.Parse(FirstSelectedFrag))].IsSelected = true;
                }
                else
                {
                    // secondIndex is where the second click landed; after the swap below, the
                    // first-picked tile sits at that index.
                    int firstIndex = int.Parse(FirstSelectedFrag);
                    int secondIndex = int.Parse(border.Tag.ToString());

                    //当两次选择不同时
                    if (border.Tag.ToString().CompareTo(FirstSelectedFrag) != 0)
                    {
                        //记录两次选择的碎片索引
                        PuzzleImage firstFrag = FragImageList[firstIndex];
                        PuzzleImage secondFrag = FragImageList[secondIndex];
                        //碎片移动“位置”
                        if (firstIndex < secondIndex)
                        {
                            // Two Move calls swap the tiles without disturbing the ones between
                            // them. With first 2 and second 5: Move(5, 2) brings the second tile
                            // to 2 and pushes the first to 3, then Move(3, 5) sends the first tile
                            // to 5. The else branch mirrors this when the first pick lies further
                            // down the list.
                            FragImageList.Move(secondIndex, firstIndex);
                            FragImageList.Move(firstIndex + 1, secondIndex);
                        }
                        else
                        {
                            FragImageList.Move(firstIndex, secondIndex);
                            FragImageList.Move(secondIndex + 1, firstIndex);
                        }

                        //碎片顺序数值相互转换
                        int firstListNo = firstFrag.ListNo;
                        // Swapping ListNo keeps each tile's recorded position equal to its new
                        // index in FragImageList.
                        firstFrag.ListNo = secondFrag.ListNo;
                        secondFrag.ListNo = firstListNo;

                        //判断一次交换后的拼图碎片是否有完成的，若有完成的则设置为已完成状态
                        if (CheckFragIsCompleted(firstFrag))
                        {
                            // Either tile may have just reached its home position; a finished tile
                            // gets the flat border and can no longer be picked.
                            firstFrag = SetFragCompleted(firstFrag);
                        }
                        if (CheckFragIsCompleted(secondFrag))
                        {
                            secondFrag = SetFragCompleted(secondFrag);
                        }


                        // Completion is checked against the collection order after every swap.
                        // Once the puzzle is solved, all player buttons and the tiles are disabled
                        // and the clock stops.
                        if (CheckIsCompleted())
                        {
                            //拼图完成判断
                            PlayButtonIsEnable = false;
                            PauseButtonIsEnable = false;
                            ViewImageIsEnable = false;
                            ExitIsEnable = false;
                            PuzzleEnable = false;

                            // If more pictures follow, CurIndex moves to the next round at once
                            // and the next-round board and the Next button appear. After the last
                            // picture, CurIndex goes back to 0 and the success board appears.
                            // Example with 3 pictures: solving round index 1 sets CurIndex to 2,
                            // and solving index 2 sets it to 0.
                            if (CurIndex < Model.Puzzle_Image_List.Count - 1)
                            {
                                NextBroadVisual = Visibility.Visible;
                                ReplayButtonVisual = Visibility.Collapsed;
                                NextButtonVisual = Visibility.Visible;
                                CurIndex = CurIndex + 1;
                            }
                            else
                            {
                                SuccessedBroadVisual = Visibility.Visible;
                                CurIndex = 0;
                            }
                            timer.Enabled = false;
                        }
                    }
                    //标记碎片非第一次选择
                    FragImageList[secondIndex].IsSelected = false;
                    // The line above removes the highlight: after a swap the first pick sits at
                    // secondIndex, and a second click on the same tile makes both indexes equal,
                    // so in either case the first pick is unmarked before the selection is
                    // dropped.
                    FirstSelectedFrag = null;
                }
            }
        }
        #endregion
        
        #region 海报相关属性

        private RelayCommand<System.Windows.Input.MouseEventArgs> _PosterClickCommand;

        public RelayCommand<System.Windows.Input.MouseEventArgs> PosterClickCommand
        {
            get
            {
                if(_PosterClickCommand==null)
                {
                    _PosterClickCommand = new RelayCommand<System.Windows.Input.MouseEventArgs>(

                        (e) =>
                        {
                            e.Handled = true;
                            PosterClickMethod();
                        }
                        );
                }
                return _PosterClickCommand;
            }

         
        }
        

        /// <summary>
        /// Moves from the poster to the puzzle page. It hides the view's logo, shows the whole
        /// picture, switches to full screen and raises FullScreenEvent, then rebuilds round
        /// CurIndex and shows a zero clock. puzview must be assigned before this runs. Init runs
        /// again even for the round the constructor already built, so each visit gets a fresh
        /// shuffle.
        /// </summary>
        public  void PosterClickMethod()
        {
            puzview.logoimg.Visibility = Visibility.Hidden;
            PosterVisual = Visibility.Collapsed;
            PuzzleVisual = Visibility.Visible;     //此时拼图页面设置为可视
            WholeImageVisibility = Visibility.Visible;
           
            //切换到全屏
            ControlHelper.CustomControlFullScreen = true;
            FullScreenEvent(this, EventArgs.Empty); //引发全屏切换事件
            GameStatus = enumGameStatusType.WAIT;
            Init(CurIndex);
            PlayTime = "00:00";
        }

        #endregion
        
        #region 交互弹出框MVVM

        /// <summary>
        /// 进入下一图片拼图
        /// </summary>
        private RelayCommand _NextGameCommand;

        public RelayCommand NextGameCommand
        {
            get
            {
                if (_NextGameCommand == null)
                {
                    _NextGameCommand = new RelayCommand(
                        () =>
                        {
                            // Next-round board: restores Start and Exit, keeps Pause and View
                            // Image off until Start is pressed, and loads round CurIndex (already
                            // advanced by OnFragSelected) the same way the Next button does. The
                            // whole picture stays visible until Start is pressed.
                            PlayButtonIsEnable = true;
                            ExitIsEnable = true;

                            PauseButtonIsEnable = false;
                            ViewImageIsEnable = false;
                            NextBroadVisual = Visibility.Collapsed;
                            NowGame = CurIndex;

                            #region ++++++++

                            CurrentOriginalImage = OriginalImagePath[CurIndex];


                            #endregion

                            WholeImageVisibility = Visibility.Visible;
                            FragImageVisibility = Visibility.Collapsed;

                            NextButtonVisual = Visibility.Collapsed;
                            StartButtonVisual = Visibility.Visible;

                            GameStatus = enumGameStatusType.WAIT;

                            Init(CurIndex);
                        }
                        );

                }
                return _NextGameCommand;
            }
        }

        /// <summary>
        /// 查看原始图片
        /// </summary>
        private RelayCommand _SeeOrignalImageCommand;

        public RelayCommand SeeOrignalImageCommand
        {
            get
            {
                if (_SeeOrignalImageCommand == null)
                {
                    _SeeOrignalImageCommand = new RelayCommand(
                        () =>
                        {
                            // Closes the next-round board but stays on the solved round, showing
                            // its whole picture. GameStatus NEXT makes a cancelled exit restore
                            // this view, and the Next button shown by OnFragSelected stays
                            // available to move on.
                            PlayButtonIsEnable = true;
                            ExitIsEnable = true;

                            PauseButtonIsEnable = false;
                            ViewImageIsEnable = false;
                            NextBroadVisual = Visibility.Collapsed;


                            WholeImageVisibility = Visibility.Visible;
                            FragImageVisibility = Visibility.Collapsed;

                            GameStatus = enumGameStatusType.NEXT;
                        }
                        );

                }
                return _SeeOrignalImageCommand;
            }
        }

        /// <summary>
        /// 拼图成功
        /// </summary>
        private RelayCommand<System.Windows.Input.MouseButtonEventArgs> _SucessedCommand;

        public RelayCommand<System.Windows.Input.MouseButtonEventArgs> SucessedCommand
        {
            get
            {
                if (_SucessedCommand == null)
                {
                    _SucessedCommand = new RelayCommand<System.Windows.Input.MouseButtonEventArgs>(
                        (e) =>
                        {
                            // Closes the success board after the last round and makes Start and
                            // Exit usable again; CurIndex is already back at 0 from
                            // OnFragSelected.
                            e.Handled = true;
                            SuccessedBroadVisual = Visibility.Collapsed;
                            PlayButtonIsEnable = true;
                            ExitIsEnable = true;

                            GameStatus = enumGameStatusType.WAIT;
                        }

                        );
                }
                return _SucessedCommand;
            }

        }

        #region ExitBroadVisual

        private RelayCommand _ExitOKCommand;//yes

        public RelayCommand ExitOKCommand
        {
            get
            {
                if (_ExitOKCommand == null)
                {
                    _ExitOKCommand = new RelayCommand(
                        () =>
                        {
                            // Confirming exit returns to the poster. It leaves full screen and
                            // raises UnfullScreenEvent, resets CurIndex, the round number, the
                            // buttons and the clock, and stops the timer. The tiles are not
                            // rebuilt here; PosterClickMethod calls Init on the next visit.
                            PuzzleEnable = true;
                            FragImageVisibility = Visibility.Collapsed;
                            PlayButtonIsEnable = true;
                            PauseButtonIsEnable = false;
                            ViewImageIsEnable = false;
                            ExitIsEnable = true;
                            PosterVisual = Visibility.Visible;
                            PuzzleVisual = Visibility.Collapsed;
                            ExitBroadVisual = Visibility.Collapsed;
                            UnfullScreenEvent(this, EventArgs.Empty); //引发非全屏切换事件
                            ControlHelper.CustomControlFullScreen = false;
                            CurIndex = 0;                   //退出游戏后也要从image[0]开始

                            #region ++++++++

                            CurrentOriginalImage = OriginalImagePath[CurIndex];

                            #endregion

                            StartButtonVisual = Visibility.Visible;
                            ReplayButtonVisual = Visibility.Collapsed;
                            NextButtonVisual = Visibility.Collapsed;
                            PauseVisual = Visibility.Collapsed;
                            WholeImageVisibility = Visibility.Collapsed;
                            ContinueButtonVisual = Visibility.Collapsed;
                            PauseButtonVisual = Visibility.Visible;
                            #region 计时方法
                            // Stop switches the timer off; the counter and the displayed text are
                            // zeroed so the next game starts at 00:00.
                            elapsedTimes = 0;
                            timer.Stop();
                            PlayTime = "00:00";
                            #endregion
                            GameStatus = enumGameStatusType.WAIT;
                            NowGame = CurIndex;
                        }
                        );
                }

                return _ExitOKCommand;
            }
        }

        private RelayCommand _ExitCancelCommand;//Cancel

        /// <summary>
        /// 退出后关闭，并让播放按钮有用
        /// </summary>
        public RelayCommand ExitCancelCommand
        {
            get
            {
                if (_ExitCancelCommand == null)
                {
                    _ExitCancelCommand = new RelayCommand(
                       () =>
                       {
                           // Closes the exit board and restores the controls to match the state
                           // the game was in when Exit was pressed, as the other commands recorded
                           // it in GameStatus.
                           ExitBroadVisual = Visibility.Collapsed;
                           ExitIsEnable = true;
                           PuzzleEnable = true;
                           // WAIT and NEXT show the whole picture with only Start usable. PLAY
                           // shows the tiles with Pause and View Image usable. PAUSE keeps the
                           // pause panel, with Start and View Image off and Pause usable.
                           switch (GameStatus)
                           {
                               case enumGameStatusType.WAIT:
                                   PlayButtonIsEnable = true;
                                   ViewImageIsEnable = false;
                                   PauseButtonIsEnable = false;
                                   FragImageVisibility = Visibility.Collapsed;
                                   WholeImageVisibility = Visibility.Visible;
                                   break;
                               case enumGameStatusType.PLAY:
                                   PlayButtonIsEnable = true;
                                   PauseButtonIsEnable = true;
                                   ViewImageIsEnable = true; 
                                   FragImageVisibility = Visibility.Visible;
                                   WholeImageVisibility = Visibility.Collapsed;
                                   break;
                               case enumGameStatusType.NEXT:
                                   PlayButtonIsEnable = true;
                                   ViewImageIsEnable = false;
                                   PauseButtonIsEnable = false;
                                   FragImageVisibility = Visibility.Collapsed;
                                   WholeImageVisibility = Visibility.Visible;
                                   break;
                               case enumGameStatusType.PAUSE:
                                   PlayButtonIsEnable = false;
                                   ViewImageIsEnable = false;
                                   PauseButtonIsEnable = true;
                                   FragImageVisibility = Visibility.Collapsed;
                                   PauseVisual = Visibility.Visible;
                                   WholeImageVisibility = Visibility.Collapsed;
                                   break;
                               default:
                                   break;
                           }
                       }
                        );

                }
                return _ExitCancelCommand;
            }
        }
        #endregion
        #endregion
        #endregion
    }
}

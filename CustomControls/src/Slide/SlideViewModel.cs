/*
 * Runs a slideshow control. The constructor reads a SlideModel's image entries into main, text,
 * thumbnail and navigation lists, builds one view per region sized from millimetre bounding boxes,
 * and sets up a storyboard of two animations. Each transition copies the current picture into a
 * copy view, steps CurShowNo with wrap-around and begins the storyboard, which either slides the
 * copy out and the main view in, or cross-fades them. When the storyboard's clock turns active,
 * SetCurrentImage swaps in the new main, text and audio sources; under auto-play, sb_Completed
 * queues the next transition, and that transition's BeginTime supplies the wait. Drags, thumbnail
 * clicks and navigation buttons all work on the same CurShowNo and WindowList views, and a drag or
 * Start must build the animations before any transition runs.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Xml.Linq;
using CustomControls.Common;
using CustomControls.Core;
using System.IO;

namespace CustomControls.Slide {
    public class SlideViewModel : CommonBaseViewModel {

        /// <summary>
        /// Relative path of the fallback picture. PrepareImagePath returns it in place of a slide
        /// that fails to load, and the constructor loads it into ImageError for thumbnails.
        /// </summary>
        private const string ImageErrorPath = "../Common/Theme/Image/ImageError.png";

        /// <summary>
        /// Backing field of Model. The constructor sets it after the decoded path lists are filled
        /// and before InitImageList reads it.
        /// </summary>
        private SlideModel _SlideModel;

        /// <summary>
        /// This is true from sb.Begin in ShowAnimation until sb_Completed, and it blocks a second
        /// transition.
        /// </summary>
        private bool NowAnimating = false;
        /// <summary>
        /// Where a one-click press started, relative to the root (GetPosition(null)).
        /// MouseUpCommand measures the drag from here, and sb_Completed resets it to (0,0).
        /// </summary>
        private Point startPoint;
        /// <summary>
        /// Decoded main-slide paths, one per comma-separated name in each MAIN_IMG entry, in slide
        /// order, so CurShowNo indexes it. A name that fails to load becomes ImageErrorPath, which
        /// keeps the indexes aligned with Main_Img_List.
        /// </summary>
        public List<string> mainbmplist = new List<string>();
        /// <summary>
        /// Like mainbmplist, but for the TEXT_IMG names. It is read at CurShowNo whenever the text
        /// picture follows the slide.
        /// </summary>
        public List<string> txtbmplist = new List<string>();
        /// <summary>
        /// False until the first automatic transition begins. While it is false, ShowAnimation
        /// leaves BeginTime at the Delay_Time set by the constructor, so only the first automatic
        /// transition waits that long.
        /// </summary>
        private bool StartedAnimation = false;
        /// <summary>
        /// Set by the first navigation-button press and never cleared here. Until it is set,
        /// NavEnterCommand shows no hover highlight.
        /// </summary>
        private bool NaviClick = false;
        /// <summary>
        /// True while ResetAnimation restarts the storyboard. sb_Completed checks it to skip both
        /// the auto-play chaining and the hiding of the copy view.
        /// </summary>
        private bool SizeChangedAni = false;

        /// <summary>
        /// Current size of the slide area, starting at the main box size in device units.
        /// ResetAnimation and drag transitions take their slide distances from this and from
        /// ViewboxHeight.
        /// </summary>
        private double _ViewboxWidth;
        /// <summary>
        /// Brush behind the slide. It is transparent normally and black in full screen.
        /// </summary>
        private System.Windows.Media.SolidColorBrush _backgroundBrush;
        private double _ViewboxHeight;

        /// <summary>
        /// Leaves Model null and every list empty, so members that read Model or MainImage need a
        /// model set first.
        /// </summary>
        public SlideViewModel() {
        }

        /// <summary>
        /// Order matters here. InitImageList must set MainImage before CreateWindowList and the
        /// viewbox sizes read MainImageBounder_Box, so the model must contain a MAIN_IMG entry. The
        /// storyboard handlers are attached before Start can begin it.
        /// </summary>
        public SlideViewModel(SlideModel model, string journalDataPath)
            : base(model) {
            // Read once and passed to every ResoDecode call, for main, text, thumbnail and
            // navigation files alike.
            bool encrypted = ControlHelper.ExtendModel.EncryptedPluginRes;
            foreach (ImageModel imgModel in model.Img_Obj_Array) {
                if (imgModel.Type == SlideType.MAIN_IMG) {
                    // Image_Path lists several file names separated by commas, and each becomes
                    // one slide; for example "a.png,b.png" gives entries at indexes 0 and 1.
                    foreach (string name in imgModel.Image_Path.Split(new char[] { ',' })) {
                        mainbmplist.Add(PrepareImagePath(journalDataPath + name, encrypted));
                    }
                } else if (imgModel.Type == SlideType.TEXT_IMG) {
                    foreach (string name in imgModel.Image_Path.Split(new char[] { ',' })) {
                        txtbmplist.Add(PrepareImagePath(journalDataPath + name, encrypted));
                    }
                } else {
                    // Thumbnail, navigation and any other entries are decoded here too, before
                    // CreateWindowList loads them. Highlight_Path is optional and is decoded only
                    // when present.
                    EnDecode.ResoDecode(journalDataPath + imgModel.Image_Path, encrypted);
                    if (imgModel.Highlight_Path != null) {
                        EnDecode.ResoDecode(journalDataPath + imgModel.Highlight_Path, encrypted);
                    }
                    // These bitmaps are created and then discarded, and any load failure is
                    // ignored. The views get their own sources later, with their own fallbacks.
                    try {
                        new BitmapImage(new Uri(journalDataPath + imgModel.Image_Path));
                        new BitmapImage(new Uri(journalDataPath + imgModel.Highlight_Path));
                    } catch (Exception) {
                    }
                }
            }
            Model = model;
            JournalDataPath = journalDataPath;
            // Stays transparent until a double-click enters full screen with a handler attached.
            BackgroundBrush = Brushes.Transparent;
            InitImageList();
            // Audio is optional. Without Audio_Loc_Array, Audio_Loc_List stays empty and
            // SetCurrentImage and ThumbClickCommand skip all audio work.
            if (!string.IsNullOrEmpty(Model.Audio_Loc_Array)) {
                InitAudioList();
                // Marks slide 0 as the one whose audio was last handled, so SetCurrentImage only
                // touches the player once the index changes.
                LastShowNO = 0;
            }
            CreateWindowList();
            // Starts both viewbox values at the main box size in device units; ResetAnimation and
            // drag transitions later read these values rather than the box.
            ViewboxWidth = MainImageBounder_Box.Width;
            ViewboxHeight = MainImageBounder_Box.Height;
            // Completed chains auto-play. CurrentStateInvalidated swaps the pictures when the
            // clock turns active and resets the view positions in any other state.
            sb.Completed += new EventHandler(sb_Completed);
            // The first transition waits Delay_Time seconds (10 when unset). ShowAnimation
            // overwrites BeginTime for later transitions.
            sb.BeginTime = TimeSpan.FromSeconds(Delay_Time);
            sb.CurrentStateInvalidated += new EventHandler(sb_CurrentStateInvalidated);
            // HoldEnd keeps the final positions or opacities after each transition, so the
            // incoming view stays in place until the next Begin.
            sb.FillBehavior = FillBehavior.HoldEnd;
            // A missing slide-level box becomes all zeros. This runs after the views were placed,
            // and those used the image entries' own boxes.
            if (Model.Bound_Box == null) {
                Model.Bound_Box = "0 0 0 0";
            }
            // ImageError is a relative-URI bitmap shown on thumbnails whose file can't be
            // converted. BeginInit and EndInit bracket the setting of UriSource.
            ImageError.BeginInit();
            ImageError.UriSource = new Uri(ImageErrorPath, UriKind.Relative);
            ImageError.EndInit();
        }

        //Decode the resource and check that it loads, otherwise use the error image
        private static string PrepareImagePath(string path, bool encrypted) {
            // Decoding comes first so the load test sees the decoded file. Building the
            // BitmapImage is only a test: an exception from either step, a missing file, or a
            // relative path that new Uri rejects all return ImageErrorPath instead of throwing.
            try {
                EnDecode.ResoDecode(path, encrypted);
                new BitmapImage(new Uri(path));
                return path;
            } catch (Exception) {
                return ImageErrorPath;
            }
        }

        /// <summary>
        /// The setter raises no change notification, so bound views don't see a replaced model.
        /// </summary>
        public SlideModel Model {
            get { return _SlideModel; }
            set {
                _SlideModel = value;
            }
        }

        /// <summary>
        /// Joined directly to every file name from the model, with no separator added, so it must
        /// end with one itself.
        /// </summary>
        public string JournalDataPath {
            get;
            set;
        }

        #region properties
        /// <summary>
        /// Only when this is set does a double-click toggle full screen in
        /// MouseLeftButtonDownCommand.
        /// </summary>
        public bool Full_Screen {
            get { return Model.Full_Screen; }
            set { Model.Full_Screen = value; }
        }

        /// <summary>
        /// True moves the views along Canvas.Left or Canvas.Top; false cross-fades their opacity
        /// (see InitAnimation).
        /// </summary>
        public bool Slide_Smooth {
            get { return Model.Slide_Smooth; }
            set { Model.Slide_Smooth = value; }
        }

        public bool Touch_To_Slide {
            get {
                bool result = true;
                // Stored as text. Null, or anything except "false" in any letter case, counts as
                // true: "FALSE" turns dragging off, while "no" leaves it on.
                if (Model.Touch_To_Slide != null && Model.Touch_To_Slide.ToLower() == "false") {
                    result = false;
                }
                return result;
            }
            // Writes "True" or "False", which the getter reads back the same way.
            set { Model.Touch_To_Slide = value.ToString(); }
        }

        public bool Auto_Play {
            get { return Model.Auto_Play; }
            set { Model.Auto_Play = value; }
        }

        public double Interval_Time {
            get {                
                // Seconds between automatic transitions. Null gives 5; otherwise the stored text
                // is parsed, and a non-numeric string throws FormatException.
                return (Model.Interval_Time == null) ? 5 : Double.Parse(Model.Interval_Time); ;
            }
            set { Model.Interval_Time = value.ToString(); }
        }

        public Duration Scroll_Speed {
            get {
                // Transition length is 3 seconds by default, 2 for FAST and 5 for SLOW; any other
                // value keeps 3.
                Duration result = new TimeSpan(0,0,3);
                if (Model.Scroll_Speed == enumScrollSpeed.FAST) result=new TimeSpan(0,0,2);
                if (Model.Scroll_Speed == enumScrollSpeed.SLOW) result=new TimeSpan(0,0,5);                
                return result;
            }
        }

        public double Delay_Time {
            get {                
                // Seconds before the first automatic transition after Start; null gives 5 less
                // than twice... null gives 10.
                return (Model.Delay_Time == null) ? 10 : Double.Parse(Model.Delay_Time); ;
            }
            set { Model.Delay_Time = value.ToString(); }
        }

        public List<ImageModel> Img_obj_Array {
            get { return Model.Img_Obj_Array; }
        }        
        /// <summary>
        /// Read and cleared only by ShowAnimation in its automatic branch.
        /// </summary>
        private bool Manual { get; set; }
        /// <summary>
        /// The setters of these two sizes raise PropertyChanged so that bindings in the views
        /// follow.
        /// </summary>
        public double ViewboxWidth {
            get {
                return _ViewboxWidth;
            }
            set {
                _ViewboxWidth = value;
                RaisePropertyChanged("ViewboxWidth");
            }
        }
        /// <summary>
        /// Set to black or transparent only when the matching full-screen handler on the main view
        /// is attached.
        /// </summary>
        public System.Windows.Media.SolidColorBrush BackgroundBrush {
            get {
                return _backgroundBrush;
            }
            set {
                _backgroundBrush = value;
                RaisePropertyChanged("BackgroundBrush");
            }
        }
        public double ViewboxHeight {
            get {
                return _ViewboxHeight;
            }
            set {
                _ViewboxHeight = value;
                RaisePropertyChanged("ViewboxHeight");
            }
        }
        /// <summary>
        /// 1 moves to the next slide and -1 to the previous one. Drags set it, and it multiplies
        /// the slide distances in ResetAnimation and ShowAnimation.
        /// </summary>
        private int _ScrollDirection = 1;
        public int ScrollDirection {
            get {
                return _ScrollDirection;
            }
            set { _ScrollDirection = value; }
        }
        #endregion

        #region private properties

        /// <summary>
        /// Thumbnail entries in model order. A thumbnail view's Tag is its index in this list,
        /// which is also the slide index it selects.
        /// </summary>
        private List<ImageModel> Thumb_Img_List = new List<ImageModel>();
        /// <summary>
        /// Raw text paths, not the decoded ones. Only their count is used; CurTxtImage reads from
        /// txtbmplist.
        /// </summary>
        public List<String> Txt_Img_List = new List<string>();
        /// <summary>
        /// Navigation entries. Each one's view is tagged with the entry's NAV_Type.
        /// </summary>
        private List<ImageModel> Nav_Img_List = new List<ImageModel>();
        /// <summary>
        /// Raw main paths, JournalDataPath plus each name. Transitions and navigation use its count
        /// for wrap-around, while the pictures shown come from mainbmplist.
        /// </summary>
        private List<String> _Main_Img_List =new List<string>();
        /// <summary>
        /// One path per comma-separated entry of Audio_Loc_Array, indexed by slide number.
        /// </summary>
        private List<String> _Audio_Loc_List =new List<string>();
        /// <summary>
        /// The single main view. It is added to WindowList with Tag "mainImg", and the other
        /// methods find this same instance there by that tag.
        /// </summary>
        private MainImageView mainImgVW = new MainImageView();
        /// <summary>
        /// Every view built by CreateWindowList: the main view first, then the thumbnails, the text
        /// view and the navigation views. Their Tag values (a string, an int index or a NAV_Type)
        /// tell them apart.
        /// </summary>
        public List<CommonBaseView> WindowList = new List<CommonBaseView>();

        #endregion

        #region Command properties
        /// <summary>
        /// One storyboard is reused for every transition. It holds exactly two DoubleAnimations
        /// after InitAnimation, and none before that or after UnInit.
        /// </summary>
        public Storyboard sb = new Storyboard();
        /// <summary>
        /// The last MAIN_IMG entry seen by InitImageList; its Bound_Box places the main view.
        /// </summary>
        public ImageModel MainImage {
            get;
            set;
        }
        public ImageModel TxtImage {
            get;
            set;
        }
        private string _CurMainImage;
        public string CurMainImage {
            get { return this._CurMainImage; }
            set {
                this._CurMainImage = value;
                RaisePropertyChanged("CurMainImage");
            }
        }
        private string _MPlayerSource;
        public string MPlayerSource {
            get { return this._MPlayerSource; }
            set {
                this._MPlayerSource = value;
                RaisePropertyChanged("MPlayerSource");
            }
        }       
        private string _CurTxtImage;
        public string CurTxtImage {
            get { return this._CurTxtImage; }
            set {
                this._CurTxtImage = value;
                RaisePropertyChanged("CurTxtImage");
            }
        }
        /// <summary>
        /// Bound_Box holds four numbers, "x y width height", separated by commas or spaces, read as
        /// millimetres and scaled by dpi/25.4. At 96 dpi, "0 0 50.8 25.4" becomes a 192 by 96
        /// rectangle at the origin.
        /// </summary>
        public Rect MainImageBounder_Box {
            get {
                // Recomputed on every read, so a change to MainMsg.maindpi shows on the next
                // access.
                Double maindpi = MainMsg.maindpi;                
                string[] boxParts = this.MainImage.Bound_Box.Split(new char[] { ',', ' ' });
                return new Rect(Convert.ToDouble(boxParts[0]) * maindpi / 25.4, Convert.ToDouble(boxParts[1]) * maindpi / 25.4, Convert.ToDouble(boxParts[2]) * maindpi / 25.4, Convert.ToDouble(boxParts[3]) * maindpi / 25.4);
            }
        }
       
        /// <summary>
        /// The same conversion, applied to the text entry. TxtImage is only set when a TEXT_IMG
        /// entry exists.
        /// </summary>
        public Rect TxtImageBounder_Box {
            get {
                Double maindpi = MainMsg.maindpi;
                string[] boxParts = this.TxtImage.Bound_Box.Split(new char[] { ',', ' ' });
                return new Rect(Convert.ToDouble(boxParts[0]) * maindpi / 25.4, Convert.ToDouble(boxParts[1]) * maindpi / 25.4, Convert.ToDouble(boxParts[2]) * maindpi / 25.4, Convert.ToDouble(boxParts[3]) * maindpi / 25.4);
            }
        }        
        /// <summary>
        /// Index of the slide shown or being moved to. Transitions, drags, thumbnails and
        /// navigation all share it, and it indexes mainbmplist, txtbmplist, Audio_Loc_List and the
        /// thumbnail tags.
        /// </summary>
        private int _CurShowNo =0;
        public int CurShowNo {
            get { return this._CurShowNo; }
            set { this._CurShowNo = value; }
        }
        /// <summary>
        /// Slide whose audio was last handled, so audio only restarts when the index actually
        /// changes.
        /// </summary>
        private int _LastShowNO = 0;
        public int LastShowNO {
            get { return this._LastShowNO; }
            set { this._LastShowNO = value; }
        }
        public List<String> Main_Img_List {
            get { return this._Main_Img_List; }
            set { this._Main_Img_List = value; }
        }
        public List<String> Audio_Loc_List {
            get { return this._Audio_Loc_List; }
            set { this._Audio_Loc_List = value; }
        }
        /// <summary>
        /// Loaded once in the constructor and shared by every thumbnail that fails to load.
        /// </summary>
        public BitmapImage ImageError = new BitmapImage();
        private RelayCommand<MouseButtonEventArgs> _MouseLeftButtonDownCommand;
        public RelayCommand<MouseButtonEventArgs> MouseLeftButtonDownCommand {
            get {
                if (_MouseLeftButtonDownCommand == null) {
                    // Marked handled so the press goes no further. One click starts a drag only
                    // when Touch_To_Slide is on: it records the start point and captures the mouse
                    // so the release reaches MouseUpCommand even off the element.
                    _MouseLeftButtonDownCommand = new RelayCommand<MouseButtonEventArgs>(e => {
                        e.Handled = true;
                        FrameworkElement fe = e.OriginalSource as FrameworkElement;
                        fe.Cursor = Cursors.Hand;
                        if ((e.ClickCount == 1) && this.Touch_To_Slide) {
                            startPoint = e.GetPosition(null);
                            fe.CaptureMouse();
                        } else if (Model.Full_Screen && e.ClickCount == 2) {
                            // Releases the capture taken by the first click of the double-click,
                            // so no drag is measured.
                            fe.ReleaseMouseCapture();
                            // On entering full screen, the state and the resize button are set
                            // whether or not a handler is attached, but the black background only
                            // comes with the handler.
                            if (!mainImgVW.FullScreenState) {

                                mainImgVW.FullScreenState = true;
                                mainImgVW.buttonPanel.resizeButton.IsChecked = true;
                                if (mainImgVW.GetFullScreenEventHandler != null) {
                                    mainImgVW.GetFullScreenEventHandler(this, EventArgs.Empty);
                                    this.BackgroundBrush = System.Windows.Media.Brushes.Black;
                                }

                            } else {
                                // Leaving full screen mirrors this, bringing back the transparent
                                // background.
                                if (mainImgVW.GetUnFullScreenEventHandler != null) {
                                    mainImgVW.GetUnFullScreenEventHandler(this, EventArgs.Empty);
                                    this.BackgroundBrush = Brushes.Transparent;
                                }
                                mainImgVW.FullScreenState = false;
                                mainImgVW.buttonPanel.resizeButton.IsChecked = false;
                            }
                        }
                    });
                }
                return _MouseLeftButtonDownCommand;
            }
        }
        private RelayCommand<MouseButtonEventArgs> _MouseUpCommand;
        public RelayCommand<MouseButtonEventArgs> MouseUpCommand {
            get {
                if (_MouseUpCommand == null) {
                    _MouseUpCommand = new RelayCommand<MouseButtonEventArgs>(e => {
                        e.Handled = true;
                        FrameworkElement fe = e.OriginalSource as FrameworkElement;
                        // Capture is released and the cursor reset on every release, even when
                        // dragging is off.
                        fe.ReleaseMouseCapture();
                        fe.Cursor = Cursors.Arrow;
                       if (Touch_To_Slide) {
                            Point endpoint = e.GetPosition(null);
                            // The drag length is horizontal, or vertical for the up/down
                            // directions, and under 30 units either way nothing moves. A drag from
                            // x 200 to x 150 gives -50, so ScrollDirection becomes 1 and the next
                            // slide comes in; a drag from 200 to 260 gives 60 and the previous
                            // slide.
                            double distance = (endpoint.X - startPoint.X);
                            if (Model.Slide_Direction == enumSlideDirection.UP_TO_DOWN || Model.Slide_Direction == enumSlideDirection.DOWN_TO_UP) {
                                distance = (endpoint.Y - startPoint.Y);
                            }
                            if (Math.Abs(distance) < 30) return;
                            if (distance > 0) {
                                ScrollDirection = -1;
                            } else {
                                ScrollDirection = 1;
                            }
                            // A drag before Start builds the two animations here, because
                            // ShowAnimation indexes sb.Children.
                            if (sb.Children.Count == 0) {
                                InitAnimation();
                            }
                            // Begins with no delay. If a transition is still running,
                            // ShowAnimation returns without stepping the slide.
                            ShowAnimation(true);
                            // This is set after ShowAnimation, so the auto-play step that follows
                            // this transition starts with no Interval_Time wait.
                            Manual = true;
                        }
                    });
                }
                return _MouseUpCommand;
            }
        }
        /// <summary>
        /// Restarts a running transition with distances from the current ViewboxWidth and
        /// ViewboxHeight, resuming at the same clock time. UP_TO_DOWN and LEFT_TO_RIGHT negate the
        /// distance. For width 400 and any other horizontal direction with ScrollDirection 1, the
        /// copy goes from 0 to -400 and the main view from 400 to 0; with -1 they go 0 to 400 and
        /// -400 to 0.
        /// </summary>
        public void ResetAnimation() {
            try {
                SizeChangedAni = true;
                // The time is read before Stop, and Seek puts the restarted storyboard back to
                // that point.
                TimeSpan ts = sb.GetCurrentTime();
                sb.Stop();
                double distance = ViewboxWidth;
                if (Model.Slide_Direction == enumSlideDirection.UP_TO_DOWN) {
                    distance = -ViewboxHeight;
                } else if (Model.Slide_Direction == enumSlideDirection.DOWN_TO_UP) {
                    distance = ViewboxHeight;
                } else if (Model.Slide_Direction == enumSlideDirection.LEFT_TO_RIGHT) {
                    distance = -ViewboxWidth;
                }
                ((DoubleAnimation)sb.Children[0]).From = 0;
                ((DoubleAnimation)sb.Children[0]).To = 0 - distance * ScrollDirection;

                ((DoubleAnimation)sb.Children[1]).From = distance * ScrollDirection;
                ((DoubleAnimation)sb.Children[1]).To = 0;

                // BeginTime is zeroed so the seek time counts from the restart rather than from a
                // pending delay.
                sb.BeginTime = TimeSpan.FromSeconds(0);
                sb.Begin();
                sb.Seek(ts);
                SizeChangedAni = false;
            } catch (Exception e) {
                // Any exception is written to the console rather than thrown.
                Console.WriteLine("Error StoryBoard:  " + e.Message);
            }


        }

        /// <summary>
        /// Runs when the storyboard clock changes state. Active comes once any BeginTime delay has
        /// passed, so the new pictures appear as the movement starts, not when Begin was called.
        /// Every other state sets both views' Canvas positions back to 0.
        /// </summary>
        private void sb_CurrentStateInvalidated(object sender, EventArgs e) {
            MainImageView mainImgVW = this.WindowList.Find(x => {
                return "mainImg".CompareTo(x.Tag) == 0;
            }) as MainImageView;           
            if (((ClockGroup)sender).CurrentState == ClockState.Active) {
                this.SetCurrentImage();
            } else {                
                Canvas.SetLeft(mainImgVW.viewbox, 0);
                Canvas.SetLeft(mainImgVW.copyViewbox, 0);
                Canvas.SetTop(mainImgVW.viewbox, 0);
                Canvas.SetTop(mainImgVW.copyViewbox, 0); 
            }
        }

        public bool Unload { get; set; }
        /// <summary>
        /// Does nothing once Unload is set. Otherwise it frees the transition lock, restores every
        /// thumbnail's normal picture, and highlights the one whose Tag text equals CurShowNo,
        /// provided it has a highlight and isn't a GIF.
        /// </summary>
        private void sb_Completed(object sender, EventArgs e) {
            if (Unload) return;
            startPoint = new Point(0, 0);
            NowAnimating = false;
            if (Thumb_Img_List.Count != 0) {
                ResetThumbImage();
                // A CurShowNo beyond the thumbnail count skips the highlight; for example, five
                // slides with three thumbnails highlight nothing for slides 3 and 4.
                if (CurShowNo < Thumb_Img_List.Count && !string.IsNullOrEmpty(Thumb_Img_List[CurShowNo].Highlight_Path) && Thumb_Img_List[CurShowNo].Image_Path.Substring(Thumb_Img_List[CurShowNo].Image_Path.Length - 4, 4).ToLower() != ".gif") {
                    ThumbImageView curVW = this.WindowList.Find(x => CurShowNo.ToString().CompareTo(x.Tag.ToString()) == 0) as ThumbImageView;
                    try {
                        curVW.thumbImage.Source = new ImageSourceConverter().ConvertFromString(JournalDataPath + Thumb_Img_List[CurShowNo].Highlight_Path) as ImageSource;
                    } catch {
                        curVW.thumbImage.Source = ImageError;
                    }
                }
            }
            MainImageView mainImgVW = this.WindowList.Find(x => {
                return "mainImg".CompareTo(x.Tag) == 0;
            }) as MainImageView;           
            // Skipped while ResetAnimation restarts. Under auto-play the next transition is queued
            // at once and its BeginTime supplies the wait; otherwise the copy view is hidden,
            // leaving only the new slide.
            if (!this.SizeChangedAni) {
                if (Auto_Play) {
                    // Removing and then adding leaves exactly one subscription, since delegates to
                    // the same method on the same object compare equal.
                    this.sb.Completed -= new EventHandler(this.sb_Completed);
                    this.sb.Completed += new EventHandler(this.sb_Completed);
                    ShowAnimation(false);
                } else {
                    mainImgVW.copyViewbox.Visibility = System.Windows.Visibility.Collapsed;                
                }
            }
        }
       
        #endregion

        #region manager windows
        /// <summary>
        /// Stops and empties the storyboard and removes its clock. A later Start or drag builds new
        /// animations because sb.Children is empty, and the handlers attached in the constructor
        /// stay attached.
        /// </summary>
        public void UnInit() {
            this.sb.Stop();
            this.sb.Children.Clear();
            this.sb.Remove();
        }

        //For Adding
        public void InitImageList() {            
            // Fills the lists in entry order. The last MAIN_IMG and TEXT_IMG entries become
            // MainImage and TxtImage, while names from every such entry are appended. Calling it
            // again appends duplicates.
            string[] names;
            foreach (ImageModel model in this.Model.Img_Obj_Array) {
                if (model.Type == SlideType.MAIN_IMG) {
                    this.MainImage = model;
                    names = model.Image_Path.Split(new char[] { ',' });
                    foreach (string name in names) {
                        Main_Img_List.Add(JournalDataPath+name);                     
                    }
                } else if (model.Type == SlideType.THUMB_IMG) this.Thumb_Img_List.Add(model);
                  else if (model.Type == SlideType.TEXT_IMG) {
                    this.TxtImage = model;
                    string[] txtNames = model.Image_Path.Split(new char[] { ',' });
                    foreach (string name in txtNames) {
                        Txt_Img_List.Add(JournalDataPath+name);
                    }
                } else if (model.Type == SlideType.NAV_IMG) this.Nav_Img_List.Add(model);
            }                  
        }

        public void InitAudioList() {
            // One path per comma-separated entry, read later at CurShowNo, so one entry per slide
            // is expected. An empty entry gives the bare JournalDataPath, which SetCurrentImage's
            // File.Exists check rejects.
            string[] audioLocs = Model.Audio_Loc_Array.Split(new char[] { ',' });
            foreach(string audioLoc in audioLocs) {
                Audio_Loc_List.Add(JournalDataPath + audioLoc);
            }
        }
        /// <summary>
        /// Builds every view with this view model as DataContext, sizes and places it on the canvas
        /// from its bounding box, and tags it so the commands can tell the views apart.
        /// </summary>
        public  void CreateWindowList() {
            //Create MainImage Control
            mainImgVW.DataContext = this;
            mainImgVW.Width = this.MainImageBounder_Box.Width;
            mainImgVW.Height = this.MainImageBounder_Box.Height;
            Canvas.SetLeft(mainImgVW, this.MainImageBounder_Box.Left);
            Canvas.SetTop(mainImgVW, this.MainImageBounder_Box.Top);
            mainImgVW.Tag = "mainImg";
            WindowList.Add(mainImgVW);
            //Create ThumbImage Control if template has thumb img            
            if (Thumb_Img_List.Count != 0) {
                int thumbNo = 0;
                foreach (ImageModel model in Thumb_Img_List) {
                    ThumbImageView thumbVW = new ThumbImageView();
                    thumbVW.DataContext = this;
                    // The first thumbnail starts highlighted because CurShowNo starts at 0. GIF
                    // thumbnails play as animations from Image_Path and never switch to a
                    // highlight.
                    if (thumbNo == 0 && !string.IsNullOrEmpty(model.Highlight_Path)) {
                        try {
                            // The extension is taken from the last four characters and compared
                            // case-insensitively.
                            if (model.Image_Path.Substring(model.Image_Path.Length - 4, 4).ToLower() == ".gif") {
                                thumbVW.thumbImage.AnimatedImageControl(JournalDataPath + model.Image_Path);
                            } else {
                                thumbVW.thumbImage.Source = new ImageSourceConverter().ConvertFromString(JournalDataPath + model.Highlight_Path) as ImageSource;
                            }
                        } catch {
                            thumbVW.thumbImage.Source = ImageError;
                        }
                    } else {
                        try {
                            if (model.Image_Path.Substring(model.Image_Path.Length - 4, 4).ToLower() == ".gif") {
                                thumbVW.thumbImage.AnimatedImageControl(JournalDataPath + model.Image_Path);
                            } else {
                                thumbVW.thumbImage.Source = new ImageSourceConverter().ConvertFromString(JournalDataPath + model.Image_Path) as ImageSource;
                            }
                        } catch {
                            thumbVW.thumbImage.Source = ImageError;
                        }
                    }
                    // The same millimetre-to-device conversion as MainImageBounder_Box, applied to
                    // this thumbnail's own box.
                    string[] boxParts = model.Bound_Box.Split(new char[] { ',', ' ' });
                    Rect rect = new Rect(Convert.ToDouble(boxParts[0]) * MainMsg.maindpi / 25.4, Convert.ToDouble(boxParts[1]) * MainMsg.maindpi / 25.4, Convert.ToDouble(boxParts[2]) * MainMsg.maindpi / 25.4, Convert.ToDouble(boxParts[3]) * MainMsg.maindpi / 25.4);
                    thumbVW.Width = rect.Width;
                    thumbVW.Height = rect.Height;
                    Canvas.SetLeft(thumbVW, rect.Left);
                    Canvas.SetTop(thumbVW, rect.Top);
                    // This integer Tag is parsed back with Convert.ToInt32 to index
                    // Thumb_Img_List, and compared as text with CurShowNo.
                    thumbVW.Tag = thumbNo;//Highlight第几个缩略图
                    thumbNo++;
                    WindowList.Add(thumbVW);
                }
            }
            //Create TextImage Control if template has text img
            if (Txt_Img_List.Count != 0) {
                TxtImageView txtImgVW = new TxtImageView();
                txtImgVW.DataContext = this;
                txtImgVW.Width = this.TxtImageBounder_Box.Width;
                txtImgVW.Height = this.TxtImageBounder_Box.Height;
                Canvas.SetLeft(txtImgVW, this.TxtImageBounder_Box.Left);
                Canvas.SetTop(txtImgVW, this.TxtImageBounder_Box.Top);
                txtImgVW.Tag = "txtImg";
                WindowList.Add(txtImgVW);
            }
            //Create NavImage Control if template has nav img
            if (Nav_Img_List.Count != 0) {
                foreach (ImageModel model in Nav_Img_List) {
                    NaviImageView navVW = new NaviImageView();
                    navVW.DataContext = this;
                    if (model.Image_Path.Substring(model.Image_Path.Length - 4, 4).ToLower() == ".gif") {
                        navVW.navImage.AnimatedImageControl(JournalDataPath + model.Image_Path);
                    } else {
                        navVW.navImage.Source = new ImageSourceConverter().ConvertFromString(JournalDataPath + model.Image_Path) as ImageSource;
                    }
                    string[] boxParts = model.Bound_Box.Split(new char[] { ',', ' ' });
                    Rect rect = new Rect(Convert.ToDouble(boxParts[0]) * MainMsg.maindpi / 25.4, Convert.ToDouble(boxParts[1]) * MainMsg.maindpi / 25.4, Convert.ToDouble(boxParts[2]) * MainMsg.maindpi / 25.4, Convert.ToDouble(boxParts[3]) * MainMsg.maindpi / 25.4);
                    navVW.Width = rect.Width;
                    navVW.Height = rect.Height;
                    Canvas.SetLeft(navVW, rect.Left);
                    Canvas.SetTop(navVW, rect.Top);
                    // The thumbnail loops skip views whose tag text is mainImg, txtImg,
                    // NAV_TO_PREV or NAV_TO_NEXT, and treat every other view as a thumbnail.
                    navVW.Tag = model.NAV_Type;
                    WindowList.Add(navVW);
                }

            }
        }

        #endregion

        #region start eange animation procdure
        //Start the scrollView
        public override void Start() {
            // The animations are built once, on the first Start or drag. With auto-play on a fresh
            // instance, the first transition is queued and waits Delay_Time because
            // StartedAnimation is still false.
            base.Start();
            if (sb.Children.Count == 0) {
                InitAnimation();
            }
            if (Auto_Play) {
                ShowAnimation(false);
            }
        }
        private void ShowAnimation(bool mouseControl) {
            // Sets BeginTime and then, unless a transition is running, freezes the current picture
            // in the copy view, steps CurShowNo and begins the storyboard. The picture swap itself
            // waits for sb_CurrentStateInvalidated.
            MainImageView mainImgVW = this.WindowList.Find(x => {
                return "mainImg".CompareTo(x.Tag) == 0;
            }) as MainImageView;
            if (mouseControl) {
                // A drag re-aims the slide animations with the unsigned width or height, so only
                // ScrollDirection sets their direction: height 300 with -1 moves the copy from 0
                // to 300 and the main view from -300 to 0. In fade mode the opacity values are
                // kept.
                if (Slide_Smooth) {
                    double distance = ViewboxWidth;
                    if (Model.Slide_Direction == enumSlideDirection.UP_TO_DOWN || Model.Slide_Direction == enumSlideDirection.DOWN_TO_UP) {
                        distance = ViewboxHeight;
                    }
                    ((DoubleAnimation)sb.Children[0]).From = 0;
                    ((DoubleAnimation)sb.Children[0]).To = 0 - distance * ScrollDirection;

                    ((DoubleAnimation)sb.Children[1]).From = distance * ScrollDirection;
                    ((DoubleAnimation)sb.Children[1]).To = 0;
                }
                sb.BeginTime = TimeSpan.FromSeconds(0);
            } else {
                // Of the automatic steps, the first keeps Delay_Time, one right after a drag
                // starts at once and clears Manual, and the rest wait Interval_Time.
                if (StartedAnimation) {
                    if (Manual) {
                        sb.BeginTime = TimeSpan.FromSeconds(0);
                        Manual = false;
                    } else {
                        sb.BeginTime = TimeSpan.FromSeconds(Interval_Time);
                    }
                }
            }
            // BeginTime may already have changed above, but a transition in progress is never
            // restarted or stepped twice.
            if (NowAnimating) return;               
            if (mainImgVW.mainImage.Source != null) {
                // The outgoing copy keeps the picture shown now, while the main view gets the next
                // one when the clock turns active.
                mainImgVW.copyMainImage.Source = mainImgVW.mainImage.Source;
            }

            // Forward wraps from the last slide to 0 and backward from 0 to the last. With 3
            // slides, 2 forward gives 0 and 0 backward gives 2; with one slide, both give 0.
            if (this.ScrollDirection > 0) {
                if (Main_Img_List.Count > 1 && CurShowNo < (Main_Img_List.Count - 1)) {
                    CurShowNo = CurShowNo + 1;
                } else {
                    CurShowNo = 0;
                }
            } else {
                if (Main_Img_List.Count > 1 && CurShowNo > 0) {
                    CurShowNo = CurShowNo - 1;
                } else {
                    CurShowNo = Main_Img_List.Count - 1;
                }
            }
            // Made visible for the transition; sb_Completed collapses it again only when auto-play
            // is off.
            mainImgVW.copyViewbox.Visibility = System.Windows.Visibility.Visible;

            // Set just before Begin and cleared in sb_Completed.
            NowAnimating = true;             
            sb.Begin();
            if (!StartedAnimation) {
                StartedAnimation = true;
            }
            

        }
        //Init Animation 
        private void InitAnimation() {
            // Index 0 animates the outgoing copyViewbox and index 1 the incoming viewbox.
            // ResetAnimation and ShowAnimation rely on this order.
            MainImageView mainImgVW = this.WindowList.Find(x => {
                return "mainImg".CompareTo(x.Tag) == 0;
            }) as MainImageView;
            // Both durations come from Scroll_Speed, read once here, so a later change to the
            // speed needs the animations rebuilt.
            DoubleAnimation animation1 = new DoubleAnimation();
            DoubleAnimation animation2 = new DoubleAnimation();
            animation1.Duration = Scroll_Speed;
            animation2.Duration = Scroll_Speed;
            // Smooth mode slides along Canvas.Top for the vertical directions and Canvas.Left
            // otherwise: the copy moves from 0 to minus the distance and the main view from the
            // distance to 0. UP_TO_DOWN and LEFT_TO_RIGHT negate the distance, so a 300-high box
            // going UP_TO_DOWN moves the copy from 0 to 300 and brings the main view in from -300.
            if (Slide_Smooth) {
                double distance = this.MainImageBounder_Box.Width;
                if (Model.Slide_Direction == enumSlideDirection.DOWN_TO_UP || Model.Slide_Direction == enumSlideDirection.UP_TO_DOWN) {
                    distance = this.MainImageBounder_Box.Height;
                    if (Model.Slide_Direction == enumSlideDirection.UP_TO_DOWN) {
                        distance = -this.MainImageBounder_Box.Height;
                    }
                    animation1.From = 0;
                    animation1.To = 0 - distance;
                    animation1.Duration = Scroll_Speed;
                    animation2.From = distance;
                    animation2.To = 0;
                    Storyboard.SetTarget(animation1, mainImgVW.copyViewbox);
                    Storyboard.SetTargetProperty(animation1, new PropertyPath(Canvas.TopProperty));
                    Storyboard.SetTarget(animation2, mainImgVW.viewbox);
                    Storyboard.SetTargetProperty(animation2, new PropertyPath(Canvas.TopProperty));
                } else {
                    distance = this.MainImageBounder_Box.Width;
                    if (Model.Slide_Direction == enumSlideDirection.LEFT_TO_RIGHT) {
                        distance = -this.MainImageBounder_Box.Width;
                    }
                    animation1.From = 0;
                    animation1.To = 0 - distance;
                    animation1.Duration = Scroll_Speed;
                    animation2.From = distance;
                    animation2.To = 0;
                    Storyboard.SetTarget(animation1, mainImgVW.copyViewbox);
                    Storyboard.SetTargetProperty(animation1, new PropertyPath(Canvas.LeftProperty));
                    Storyboard.SetTarget(animation2, mainImgVW.viewbox);
                    Storyboard.SetTargetProperty(animation2, new PropertyPath(Canvas.LeftProperty));
                }
            } else {
                // Without Slide_Smooth the pair cross-fades: the copy's opacity goes from 1 to 0
                // while the main view's goes from 0 to 1.
                animation1.From = 1;
                animation1.To = 0;
                animation2.From = 0;
                animation2.To = 1;
                Storyboard.SetTarget(animation1, mainImgVW.copyViewbox);
                Storyboard.SetTargetProperty(animation1, new PropertyPath(UIElement.OpacityProperty));
                Storyboard.SetTarget(animation2, mainImgVW.viewbox);
                Storyboard.SetTargetProperty(animation2, new PropertyPath(UIElement.OpacityProperty));
            }
            // Both callers check that sb.Children is empty first, so the storyboard never holds
            // more than these two.
            sb.Children.Add(animation1);
            sb.Children.Add(animation2);
        }    
        #endregion

        #region manager img
        //For auto scroll 
        private void SetCurrentImage() {             
            // Publishes the decoded pictures for CurShowNo through CurMainImage and CurTxtImage,
            // whose change notifications update the bound views. An index beyond the decoded lists
            // leaves the old picture.
            if (Main_Img_List.Count != 0 && CurShowNo < this.mainbmplist.Count) {
                CurMainImage = mainbmplist[CurShowNo];                
            }
            // Audio only changes when the index differs from the last one handled. A blank path or
            // a file that doesn't exist leaves the player as it was.
            if(!string.IsNullOrEmpty(Model.Audio_Loc_Array) && LastShowNO!= CurShowNo) {
                LastShowNO = CurShowNo;
                MainImageView mainImgVW = this.WindowList.Find(x => {
                    return "mainImg".CompareTo(x.Tag) == 0;
                }) as MainImageView;
                if (!string.IsNullOrEmpty(Audio_Loc_List[CurShowNo]) && File.Exists(Audio_Loc_List[CurShowNo])) {
                    MPlayerSource = Audio_Loc_List[CurShowNo];
                    if (!string.IsNullOrEmpty(MPlayerSource))
                        mainImgVW.mediaPlayer.Play();
                    else
                        mainImgVW.mediaPlayer.Stop();
                }
            }
            if (Txt_Img_List.Count != 0 && CurShowNo < this.txtbmplist.Count) {
                CurTxtImage = txtbmplist[CurShowNo];
            }
        }
        //For manual scroll(Show the next before animation start)
        private void ResetThumbImage() {
            // Any view whose tag text isn't mainImg, txtImg, NAV_TO_PREV or NAV_TO_NEXT is taken
            // as a thumbnail, with its Tag as the index. Each gets its normal picture back, a GIF
            // as a restarted animation, and a failed load shows ImageError.
            foreach (CommonBaseView view in WindowList) {
                if (("mainImg".CompareTo(view.Tag.ToString()) != 0) &&
                    ("txtImg".CompareTo(view.Tag.ToString()) != 0) &&
                    (("NAV_TO_PREV".CompareTo(view.Tag.ToString()) != 0) && ("NAV_TO_NEXT".CompareTo(view.Tag.ToString()) != 0))
                    ) {
                    ThumbImageView thumbVW = view as ThumbImageView;
                    try {
                        if (Thumb_Img_List[Convert.ToInt32(view.Tag)].Image_Path.Substring(Thumb_Img_List[Convert.ToInt32(view.Tag)].Image_Path.Length - 4, 4).ToLower() == ".gif") {
                            thumbVW.thumbImage.AnimatedImageControl(JournalDataPath + Thumb_Img_List[Convert.ToInt32(view.Tag)].Image_Path);
                        } else {
                            thumbVW.thumbImage.Source = new ImageSourceConverter().ConvertFromString(JournalDataPath + Thumb_Img_List[Convert.ToInt32(view.Tag)].Image_Path) as ImageSource;
                        }
                    } catch(Exception) {
                        thumbVW.thumbImage.Source = ImageError;
                    }
                }
            }
        }
        #endregion

        #region Control command

        private RelayCommand<CommonBaseView> _ThumbClickCommand;
        public RelayCommand<CommonBaseView> ThumbClickCommand {
            get {
                if (_ThumbClickCommand == null) {
                    _ThumbClickCommand = new RelayCommand<CommonBaseView>(e => {
                        // Moves any running transition to its end before the jump.
                        sb.SkipToFill();
                        // Non-GIF thumbnails get their normal picture back; GIFs keep playing as
                        // they are.
                        foreach (CommonBaseView view in WindowList) {
                            if (("mainImg".CompareTo(view.Tag.ToString()) != 0) &&
                            ("txtImg".CompareTo(view.Tag.ToString()) != 0) &&
                            (("NAV_TO_PREV".CompareTo(view.Tag.ToString()) != 0) && ("NAV_TO_NEXT".CompareTo(view.Tag.ToString()) != 0))
                            ) {
                                ThumbImageView thumbVW = view as ThumbImageView;
                                try {
                                    if (Thumb_Img_List[Convert.ToInt32(view.Tag)].Image_Path.Substring(Thumb_Img_List[Convert.ToInt32(view.Tag)].Image_Path.Length - 4, 4).ToLower() != ".gif") thumbVW.thumbImage.Source = new ImageSourceConverter().ConvertFromString(JournalDataPath + Thumb_Img_List[Convert.ToInt32(view.Tag)].Image_Path) as ImageSource;
                                } catch(Exception) {
                                    thumbVW.thumbImage.Source = ImageError;
                                }
                            }
                        }
                        // The clicked thumbnail's Tag is the slide index, and the pictures switch
                        // directly with no transition; clicking the view tagged 2 shows
                        // mainbmplist[2].
                        if (Txt_Img_List.Count != 0) {
                            CurTxtImage = txtbmplist[Convert.ToInt32(e.Tag)];
                        }
                        CurMainImage = mainbmplist[Convert.ToInt32(e.Tag)];
                        if (!string.IsNullOrEmpty(Model.Audio_Loc_Array)) {
                            MainImageView mainImgVW = this.WindowList.Find(x => {
                                return "mainImg".CompareTo(x.Tag) == 0;
                            }) as MainImageView;
                            // Unlike SetCurrentImage, this stops the player when the slide has no
                            // existing audio file.
                            MPlayerSource = Audio_Loc_List[Convert.ToInt32(e.Tag)];
                            if (!string.IsNullOrEmpty(MPlayerSource) && File.Exists(MPlayerSource))
                                mainImgVW.mediaPlayer.Play();
                            else
                                mainImgVW.mediaPlayer.Stop();
                        }
                        // CurShowNo follows the click, so the next automatic or navigation step
                        // continues from this slide.
                        CurShowNo = Convert.ToInt32(e.Tag);
                        ThumbImageView curVW = e as ThumbImageView;
                        // The clicked thumbnail shows its highlight unless it has none or is a
                        // GIF.
                        if (!string.IsNullOrEmpty(Thumb_Img_List[Convert.ToInt32(e.Tag)].Highlight_Path) && Thumb_Img_List[Convert.ToInt32(e.Tag)].Image_Path.Substring(Thumb_Img_List[Convert.ToInt32(e.Tag)].Image_Path.Length - 4, 4).ToLower() != ".gif") {
                            try {
                                curVW.thumbImage.Source = new ImageSourceConverter().ConvertFromString(JournalDataPath + Thumb_Img_List[Convert.ToInt32(e.Tag)].Highlight_Path) as ImageSource;
                            } catch {
                                curVW.thumbImage.Source = ImageError;
                            }
                        }

                    });

                }
                return _ThumbClickCommand;
            }
        }

        private RelayCommand<CommonBaseView> _NavLeftButtonDownCommand;
        public RelayCommand<CommonBaseView> NavLeftButtonDownCommand {
            get {
                if (_NavLeftButtonDownCommand == null) {
                    _NavLeftButtonDownCommand = new RelayCommand<CommonBaseView>(e => {
                        // Once set, this lets NavEnterCommand show hover highlights from then on.
                        NaviClick = true;
                        // The pressed button, found by matching Tag text, shows its highlight; the
                        // last loop below puts its normal picture back.
                        foreach (CommonBaseView view in WindowList) {
                            if (view.Tag.ToString() == e.Tag.ToString()) {
                                NaviImageView curVW = view as NaviImageView;
                                ImageModel model = Nav_Img_List.Find(x => x.NAV_Type.CompareTo(e.Tag) == 0);
                                if (!string.IsNullOrEmpty(model.Highlight_Path) && model.Image_Path.Substring(model.Image_Path.Length - 4, 4).ToLower() != ".gif") {
                                    curVW.navImage.Source = new ImageSourceConverter().ConvertFromString(JournalDataPath + model.Highlight_Path) as ImageSource;
                                }
                            }
                        }
                        foreach (CommonBaseView view in WindowList) {
                            if (("mainImg".CompareTo(view.Tag.ToString()) != 0) &&
                            ("txtImg".CompareTo(view.Tag.ToString()) != 0) &&
                            ((NavigationType.NAV_TO_NEXT).ToString().CompareTo(view.Tag.ToString()) != 0) &&
                            ((NavigationType.NAV_TO_PREV).ToString().CompareTo(view.Tag.ToString()) != 0)
                            ) {
                                ThumbImageView thumbVW = view as ThumbImageView;
                                try {
                                    if (Thumb_Img_List[Convert.ToInt32(view.Tag)].Image_Path.Substring(Thumb_Img_List[Convert.ToInt32(view.Tag)].Image_Path.Length - 4, 4).ToLower() != ".gif") 
                                        thumbVW.thumbImage.Source = new ImageSourceConverter().ConvertFromString(JournalDataPath + Thumb_Img_List[Convert.ToInt32(view.Tag)].Image_Path) as ImageSource;
                                } catch {
                                    thumbVW.thumbImage.Source = ImageError;
                                }
                            }
                        }
                        // Filling is assumed when reading the state throws, so that case still
                        // steps the slide.
                        ClockState state = ClockState.Filling;
                        try {
                            state = sb.GetCurrentState();
                        } catch (Exception ex) {
                            Console.WriteLine("CurrentState: " + ex.Message);                            
                        }
                        sb.SkipToFill();
                        // Only a filling storyboard steps here. Mid-transition, CurShowNo already
                        // holds the transition's target and SkipToFill just finishes it, so
                        // stepping again would pass over a slide.
                        if (state == ClockState.Filling) {
                            // NEXT wraps from the last slide to 0 and PREV from 0 to the last;
                            // with 4 slides, PREV at 0 gives 3.
                            if (NavigationType.NAV_TO_NEXT.CompareTo(e.Tag) == 0) {
                                if (Main_Img_List.Count > 1 && CurShowNo < (Main_Img_List.Count - 1)) {
                                    CurShowNo = CurShowNo + 1;
                                } else {
                                    CurShowNo = 0;
                                }
                            } else if (NavigationType.NAV_TO_PREV.CompareTo(e.Tag) == 0) {
                                if (CurShowNo > 0) {
                                    CurShowNo = CurShowNo - 1;
                                } else {
                                    CurShowNo = Main_Img_List.Count - 1;
                                }
                            }                                                       
                        }
                        // The pictures switch directly, without a transition, and indexes outside
                        // the decoded lists keep the current ones.
                        if (txtbmplist.Count > 0 && CurShowNo < txtbmplist.Count) {
                            CurTxtImage = txtbmplist[CurShowNo];
                        }
                        if (CurShowNo < mainbmplist.Count) {
                            CurMainImage = mainbmplist[CurShowNo];
                        }
                        // In one pass, the thumbnail whose Tag matches CurShowNo gets its
                        // highlight, and the pressed navigation view returns to its normal picture
                        // unless it is a GIF.
                        foreach (CommonBaseView view in WindowList) {
                            if (CurShowNo.ToString().CompareTo(view.Tag.ToString()) == 0) {
                                ThumbImageView curVW = view as ThumbImageView;
                                if (CurShowNo < Thumb_Img_List.Count && !string.IsNullOrEmpty(Thumb_Img_List[CurShowNo].Highlight_Path) && Thumb_Img_List[CurShowNo].Image_Path.Substring(Thumb_Img_List[CurShowNo].Image_Path.Length - 4, 4).ToLower() != ".gif") {
                                    try {
                                        curVW.thumbImage.Source = new ImageSourceConverter().ConvertFromString(JournalDataPath + Thumb_Img_List[CurShowNo].Highlight_Path) as ImageSource;
                                    } catch {
                                        curVW.thumbImage.Source = ImageError;
                                    }
                                }
                            }
                            if (view.Tag.ToString() == e.Tag.ToString()) {
                                NaviImageView curVW = view as NaviImageView;
                                ImageModel model = Nav_Img_List.Find(x => x.NAV_Type.CompareTo(e.Tag) == 0);
                                if (model.Image_Path.Substring(model.Image_Path.Length - 4, 4).ToLower() != ".gif") {
                                    curVW.navImage.Source = new ImageSourceConverter().ConvertFromString(JournalDataPath + model.Image_Path) as ImageSource;
                                }
                            }
                        }


                    });
                }
                return _NavLeftButtonDownCommand;
            }
        }
        private RelayCommand<CommonBaseView> _NavLeaveCommand;
        public RelayCommand<CommonBaseView> NavLeaveCommand {
            get {
                if (_NavLeaveCommand == null) {
                    _NavLeaveCommand = new RelayCommand<CommonBaseView>(e => {
                        // When the pointer leaves a navigation view, its normal picture comes back
                        // unless it is a GIF.
                        foreach (CommonBaseView view in WindowList) {
                            if (view.Tag.ToString() == e.Tag.ToString()) {
                                NaviImageView curVW = view as NaviImageView;
                                ImageModel model = Nav_Img_List.Find(x => x.NAV_Type.CompareTo(e.Tag) == 0);
                                if (model.Image_Path.Substring(model.Image_Path.Length - 4, 4).ToLower() != ".gif") {
                                    curVW.navImage.Source = new ImageSourceConverter().ConvertFromString(JournalDataPath + model.Image_Path) as ImageSource;
                                }
                            }
                        }
                    });
                }
                return _NavLeaveCommand;
            }
        }
        private RelayCommand<CommonBaseView> _NavEnterCommand;
        public RelayCommand<CommonBaseView> NavEnterCommand {
            get {
                if (_NavEnterCommand == null) {
                    _NavEnterCommand = new RelayCommand<CommonBaseView>(e => {
                        // Hover highlighting starts only after the first navigation press. GIF
                        // buttons and buttons without a highlight keep their picture.
                        if (this.NaviClick) {
                            foreach (CommonBaseView view in WindowList) {
                                if (view.Tag.ToString() == e.Tag.ToString()) {
                                    NaviImageView curVW = view as NaviImageView;
                                    ImageModel model = Nav_Img_List.Find(x => x.NAV_Type.CompareTo(e.Tag) == 0);
                                    if (!string.IsNullOrEmpty(model.Highlight_Path) && model.Image_Path.Substring(model.Image_Path.Length - 4, 4).ToLower() != ".gif") {
                                        curVW.navImage.Source = new ImageSourceConverter().ConvertFromString(JournalDataPath + model.Highlight_Path) as ImageSource;
                                    }
                                }
                            }
                        }
                    });
                }
                return _NavEnterCommand;
            }
        }
        private RelayCommand<MouseEventArgs> _MouseLeaveCommand;
        public RelayCommand<MouseEventArgs> MouseLeaveCommand {
            get {
                if (_MouseLeaveCommand == null) {
                    _MouseLeaveCommand = new RelayCommand<MouseEventArgs>(e => {
                        // Resets the cursor and releases any capture taken by
                        // MouseLeftButtonDownCommand.
                        FrameworkElement fe = e.OriginalSource as FrameworkElement;
                        fe.Cursor = Cursors.Arrow;
                        fe.ReleaseMouseCapture();
                    });
                }
                return _MouseLeaveCommand;
            }
        }
        #endregion



    }
}

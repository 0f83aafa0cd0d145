/*
 * Plays one main audio or video file in the mediaPlayer element and keeps the control bar's slider
 * and time texts in step through a 100 ms timer; for audio with an existing alternate file it can
 * also swap to that file at the same position. An A-B loop is made of two line images and a band
 * on the progress grid, with their times in aPointTime and bPointTime, and a second 100 ms timer
 * sends playback back to A whenever it reaches B. Each bookmark pairs a marker on the bar with a
 * row in a separate management panel, and the two are kept in matching lists. LoadControl must run
 * before the buttons respond, because it wires their handlers through InitRepControlBar.
 * UnLoadControl stops the player and both timers and passes the media files to
 * EnDecode.ResoEncode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using WaveRecord;
using System.Xml.Linq;

using CustomControls.Common;
using CustomControls.Common.CustomEventArgs;

namespace CustomControls.Repeater
{
    /// <summary>
    /// RepeaterView.xaml 的交互逻辑
    /// </summary>
    public partial class RepeaterView : CommonBaseView
    {

        /// <summary>
        /// 0 while the main file is the media source and 1 while the alternate file is; only the
        /// switch button changes it.
        /// </summary>
        int flag_Switch = 0;
        /// <summary>
        /// Set true by VideoPlay and false by VideoPause and MediaEnded; gridplay reads it to
        /// decide between pausing and playing.
        /// </summary>
        public bool flag_Playing=false;
        /// <summary>
        /// Set true once an A point is placed and cleared by StopRepeater.
        /// </summary>
        private bool flag_ABRep = false;
        /// <summary>
        /// Tracks whether the bookmark panel was last shown; the bookmark button toggles it, and
        /// UnLoadControl raises the shut event while it is true.
        /// </summary>
        private bool flag_ShowMarkManageView = false;
        /// <summary>
        /// Line images for the A and B marks and the band drawn between them on progressGrid; null
        /// means that mark is not placed, and StopRepeater removes and nulls each one.
        /// </summary>
        private Image aPoint;
        private Image bPoint;
        private Image abNode;

        /// <summary>
        /// Media positions captured when A and B are set; repPlayTimer_Tick compares the position
        /// with bPointTime and jumps back to aPointTime.
        /// </summary>
        private TimeSpan aPointTime;
        private TimeSpan bPointTime;

        /// <summary>
        /// Left offsets of the marks in pixels, computed as the slider fraction times this view's
        /// Width; the A button treats a bPointX of 0 as no B point.
        /// </summary>
        private double aPointX;
        private double bPointX;
        /// <summary>
        /// playTimer refreshes the slider and time text during playback, and repPlayTimer enforces
        /// the B end of a loop; the constructor sets both to 100 ms but starts neither.
        /// </summary>
        private System.Windows.Forms.Timer playTimer = new System.Windows.Forms.Timer();
        private System.Windows.Forms.Timer repPlayTimer = new System.Windows.Forms.Timer(); 

        /// <summary>
        /// Set in LoadControl from the visual parent; ShowBookMarkManageView uses its ActualHeight
        /// to place the bookmark panel.
        /// </summary>
        private Canvas parentView;

        /// <summary>
        /// markViewList holds the markers on the bar and markItemList the panel rows in display
        /// order, each row pointing back at its marker; add and delete change both lists together,
        /// so they stay the same length.
        /// </summary>
        private List<RepMarkView> markViewList;
        private List<RepMarkManageItemView> markItemList;
        private List<RowDefinition> markRowList;

        /// <summary>
        /// A single bookmark panel created in the constructor and reused; this class never adds it
        /// to a visual tree, but hands it to the subscribers of the show and shut events.
        /// </summary>
        private RepMarkManageView markManageView;

        /// <summary>
        /// Path of the frame image chosen for a video that has no FPO image, or of the fallback
        /// image when none was produced.
        /// </summary>
        string	videoimgpath;
        /// <summary>
        /// Native entry point in FFmpegWrapper.dll, called with Unicode strings and the stdcall
        /// convention; LoadControl passes the main media path and a target png path, then checks
        /// whether that file exists instead of reading the returned int.
        /// </summary>
        [DllImport("FFmpegWrapper.dll", EntryPoint = "_GenMp4Image@8", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern int GenMp4Image(string infilename,string outfilename);


        /// <summary>
        /// Raised with true from VideoPlay and with false from VideoPause and MediaEnded.
        /// </summary>
        public EventHandler<ControlBGMusicEventArgs> controlBGMusicEvent;

        /// <summary>
        /// Both events carry markManageView; showing and hiding the panel is left to whoever
        /// subscribes.
        /// </summary>
        public EventHandler<ShowRepeaterBookMarkViewEventArgs> showRepeaterBookMarkViewEvent;
        public EventHandler<ShowRepeaterBookMarkViewEventArgs> shutRepeaterBookMarkViewEvent;

        /// <summary>
        /// Hooks both timer ticks at 100 ms, makes the inherited resize button visible, creates the
        /// bookmark lists and the panel, and wires the panel's edit button once for the life of the
        /// view.
        /// </summary>
        public RepeaterView()
        {
            InitializeComponent();
            playTimer.Interval = 100;
            repPlayTimer.Interval = 100;
            playTimer.Tick += new System.EventHandler(playTimer_Tick);
            repPlayTimer.Tick += new System.EventHandler(repPlayTimer_Tick);
            this.buttonPanel.resizeButton.Visibility = Visibility.Visible;

            this.markViewList = new List<RepMarkView>();
            this.markItemList = new List<RepMarkManageItemView>();
            this.markRowList = new List<RowDefinition>();

            markManageView = new RepMarkManageView();
            markManageView.Visibility = Visibility.Visible;
            markManageView.IsEnabled = true;

            markManageView.editButton.Click += new RoutedEventHandler(editButton_Click);
        }

        /// <summary>
        /// Forwards the Loaded event to LoadControl.
        /// </summary>
        public void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.LoadControl(sender, e);
        }

        /// <summary>
        /// Sets up the view for the media type, points the player at the main file, wires the
        /// control bar, and calls the base class last, after all of this.
        /// </summary>
        public override void LoadControl(object sender, RoutedEventArgs e)
        {
            bool flag_Encry = ControlHelper.ExtendModel.EncryptedPluginRes;

            // The comparison is ordinal and case sensitive, so only the exact text "AUDIO" takes
            // the audio branch and any other value, including null, takes the video branch.
            if (string.Equals((this.DataContext as RepeaterViewModel).File_Type, "AUDIO"))
            {
                // 删除包含原FPO图片在内的第一行
                this.rootGrid.RowDefinitions.RemoveAt(0);
                this.repControlBar.bgImage.Source = new BitmapImage(new Uri("Theme/Rep_Audio_BG.png", UriKind.Relative));
                SolidColorBrush brush = new SolidColorBrush();
                brush.Color = Color.FromRgb(255, 255, 255);
                (this.DataContext as RepeaterViewModel).BackColor = brush;
            }
            else
            {
                this.repControlBar.Visibility = Visibility.Hidden;
                SolidColorBrush brush = new SolidColorBrush();
                brush.Color = Color.FromRgb(0, 0, 0);
                (this.DataContext as RepeaterViewModel).BackColor = brush;

                // When the model names an FPO image, that file becomes the default picture;
                // otherwise a frame is generated from the video.
                if ((this.DataContext as RepeaterViewModel).Model.FPO_Content_Image != null)
                {
                    string fpo_VideoImage = null;
                    try
                    {
                        // The BitmapImage only serves as a test: if building it from the joined
                        // path throws, the catch uses the error image, and the object itself is
                        // discarded.
                        BitmapImage check = new BitmapImage(new Uri((this.DataContext as RepeaterViewModel).JournalDataPath + (this.DataContext as RepeaterViewModel).Model.FPO_Content_Image));
                        fpo_VideoImage = (this.DataContext as RepeaterViewModel).JournalDataPath + (this.DataContext as RepeaterViewModel).Model.FPO_Content_Image;
                    }
                    catch (Exception ex)
                    {
                        fpo_VideoImage = "../Common/Theme/Image/ImageError.png";
                    }
                    (this.DataContext as RepeaterViewModel).DefaultVideoImage = fpo_VideoImage;

                    (this.DataContext as RepeaterViewModel).DefaultVideoImageindex = 10;
                }
                else//没有图片的话就从视频里面截取一帧来显示
                {

                    // Picks the first videoimgN.png that does not yet exist in repeaterTempPath,
                    // starting at N = 1: if videoimg1.png and videoimg2.png exist, i stops at 3.
                    // The leading backslash in fileName supplies the separator, so
                    // repeaterTempPath is expected without a trailing one.
                    int i = 0;
                    string fileName;

                    do
                    {
                          i++;
                          fileName = "\\videoimg" + i.ToString() + ".png";
                          videoimgpath = (this.DataContext as RepeaterViewModel).repeaterTempPath + fileName;
                    }
                    while (File.Exists(@videoimgpath));

                    // Success is judged only by whether the png now exists; if it does not, the
                    // video fallback image is used.
                    GenMp4Image((this.DataContext as RepeaterViewModel).Main_File_Loc, videoimgpath);
                    if (!File.Exists(@videoimgpath))
                    {
                       videoimgpath = "../Common/Theme/Image/videoimgerror.jpg";
                    }
                    (this.DataContext as RepeaterViewModel).DefaultVideoImage = videoimgpath;
                    (this.DataContext as RepeaterViewModel).DefaultVideoImageindex = 10;
                }
                // buttonPanel joins rootGrid only in the video branch.
                this.rootGrid.Children.Add(this.buttonPanel);     
            }

            // The switch button stays visible only for AUDIO with an alternate path that is set
            // and exists on disk; for example, an audio file whose alternate path is missing on
            // disk hides it.
            if ((this.DataContext as RepeaterViewModel).Alternate_File_Loc == null || !File.Exists((this.DataContext as RepeaterViewModel).Alternate_File_Loc) || !string.Equals((this.DataContext as RepeaterViewModel).File_Type, "AUDIO"))
            {
                this.repControlBar.switchButtonImage.Visibility = Visibility.Hidden;
            }

            (this.DataContext as RepeaterViewModel).MediaSource = new Uri((this.DataContext as RepeaterViewModel).Main_File_Loc, UriKind.RelativeOrAbsolute);

            // A direct cast, so a visual parent that is not a Canvas throws InvalidCastException
            // here.
            this.parentView = (Canvas)this.VisualParent;

            // Each call wires the control bar handlers again and reads the media duration.
            this.InitRepControlBar();
            // An A-B loop kept over an unload checks its end again.
            if (this.bPoint != null)
            {
                repPlayTimer.Start();
            }
            // Runs after the view's own setup is complete.
            base.LoadControl(sender, e);
        }

        /// <summary>
        /// Adds nothing to the base completion handling.
        /// </summary>
        public override void ViewStoryboard_Completed(object sender, EventArgs e)
        {
            base.ViewStoryboard_Completed(sender, e);
        }


        /// <summary>
        /// Forwards the Unloaded event to UnLoadControl.
        /// </summary>
        public void OnUnloaded(object sender, RoutedEventArgs e)
        {
            this.UnLoadControl(sender, e);
        }

        /// <summary>
        /// The base class runs first; then each media file is passed with the plugin flag to
        /// EnDecode.ResoEncode, and the panel, the player and the timers are shut down.
        /// </summary>
        public override void UnLoadControl(object sender, RoutedEventArgs e)
        {
            base.UnLoadControl(sender, e);
            bool flag_Encry = ControlHelper.ExtendModel.EncryptedPluginRes;
            string path = (this.DataContext as RepeaterViewModel).Main_File_Loc;

            // The main and alternate paths are passed on only when the file exists; the FPO image
            // path is passed without that check.
            if (File.Exists(@path))
            {
                EnDecode.ResoEncode(@path, flag_Encry);
            }

            if ((this.DataContext as RepeaterViewModel).Alternate_File_Loc != null)
            {
                string alternatePath = (this.DataContext as RepeaterViewModel).Alternate_File_Loc;
                if (File.Exists(@alternatePath))
                {
                    EnDecode.ResoEncode(@alternatePath, flag_Encry);
                }
            }
            if ((this.DataContext as RepeaterViewModel).Model.FPO_Content_Image != null)
            {
                EnDecode.ResoEncode((this.DataContext as RepeaterViewModel).JournalDataPath + (this.DataContext as RepeaterViewModel).Model.FPO_Content_Image, flag_Encry);
            }
            // Raises the shut event so the host can take the panel down along with the view.
            if (this.flag_ShowMarkManageView)
            {
                this.ShutBookMarkManageView();
            }
            // Stop and Close run only when the player reports CanPause.
            if (this.mediaPlayer.CanPause)
            {
                this.mediaPlayer.Stop();
                this.mediaPlayer.Close();
            }
            // Enabled timers would keep ticking against the closed player and keep the view alive.
            playTimer.Stop();
            StopRepeaterTimer();
        }
 //初始化设置各个按钮呀什么的
        private void InitRepControlBar()
        {

            // The backward button is hooked on the tunnelling Preview event and the others on the
            // bubbling one; every handler sets e.Handled.
            this.repControlBar.switchButtonImage.MouseLeftButtonDown += new MouseButtonEventHandler(switchButtonImage_MouseLeftButtonDown);
            this.repControlBar.playButtonImage.MouseLeftButtonDown += new MouseButtonEventHandler(playButtonImage_MouseLeftButtonDown);
            this.repControlBar.pauseButtonImage.MouseLeftButtonDown += new MouseButtonEventHandler(pauseButtonImage_MouseLeftButtonDown);
            this.repControlBar.abButtonImage.MouseLeftButtonDown += new MouseButtonEventHandler(abButtonImage_MouseLeftButtonDown);
            this.repControlBar.addBookmarkButtonImage.MouseLeftButtonDown += new MouseButtonEventHandler(addBookmarkButtonImage_MouseLeftButtonDown);
            this.repControlBar.bookMarkButtonImage.MouseLeftButtonDown += new MouseButtonEventHandler(bookMarkButtonImage_MouseLeftButtonDown);
            this.repControlBar.AButtonImage.MouseLeftButtonDown += new MouseButtonEventHandler(AButtonImage_MouseLeftButtonDown);
            this.repControlBar.BButtonImage.MouseLeftButtonDown += new MouseButtonEventHandler(BButtonImage_MouseLeftButtonDown);
            this.repControlBar.ABPlayButtonImage.MouseLeftButtonDown += new MouseButtonEventHandler(ABPlayButtonImage_MouseLeftButtonDown);
            this.repControlBar.backwardButtonImage.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(backwardButtonImage_PreviewMouseLeftButtonDown);
            this.repControlBar.forwardButtonImage.MouseLeftButtonDown += new MouseButtonEventHandler(forwardButtonImage_MouseLeftButtonDown);
            this.repControlBar.pauseButtonImage.Visibility = Visibility.Hidden;

            // Plays briefly with the volume at 0 only to read NaturalDuration, then stops and
            // restores the volume. If the duration is not known yet, HasTimeSpan is false and
            // VideoPlay fills the texts later.
            this.mediaPlayer.Volume = 0;
            this.mediaPlayer.Play();
            Duration duration = this.mediaPlayer.NaturalDuration;
            if (duration.HasTimeSpan)
            {
                // Substring(0, 8) keeps the hh:mm:ss part of the TimeSpan text, so
                // 00:03:25.4800000 shows as 00:03:25.
                this.repControlBar.totalPlayTime.Text = this.mediaPlayer.NaturalDuration.TimeSpan.ToString().Substring(0, 8);
                // The slider's Maximum is in seconds, so its Value means whole seconds of position
                // for the timer tick and the drag handlers.
                this.repControlBar.playProgressSlider.Maximum = this.mediaPlayer.NaturalDuration.TimeSpan.TotalSeconds;
            }
            this.mediaPlayer.Stop();
            this.mediaPlayer.Volume = 1;
        }

        /// <summary>
        /// Returns the controls to the stopped state: play icon shown, slider and time text at
        /// zero, default image index set to 0, and the event raised with false.
        /// </summary>
        private void mediaPlayer_MediaEnded(object sender, RoutedEventArgs e)
        {
            flag_Playing = false;
            playTimer.Stop();
            this.repControlBar.playButtonImage.Visibility = Visibility.Visible;
            this.repControlBar.pauseButtonImage.Visibility = Visibility.Hidden;
            (this.DataContext as RepeaterViewModel).DefaultVideoImageindex = 0;
            this.repControlBar.playProgressSlider.Value = 0;
            this.repControlBar.currentPlayTime.Text = "00:00:00";

            if (this.controlBGMusicEvent != null)
            {
                this.controlBGMusicEvent(this, new ControlBGMusicEventArgs(false));
            }


        }

        /// <summary>
        /// Saves the position before the source changes, then seeks back to it and plays, so the
        /// other file continues at the same time.
        /// </summary>
        private void switchButtonImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            try
            {
                // Any exception is swallowed; the alternate Uri is built without a UriKind, so a
                // path that is not absolute throws before flag_Switch changes.
                TimeSpan timePosition = mediaPlayer.Position;

                if (this.flag_Switch == 0)
                {
                    (this.DataContext as RepeaterViewModel).MediaSource = new Uri((this.DataContext as RepeaterViewModel).Alternate_File_Loc);
                    this.repControlBar.switchButtonImage.Source = new BitmapImage(new Uri("Theme/Rep_Switch_2.png", UriKind.RelativeOrAbsolute));
                    this.flag_Switch = 1;
                }
                else if (this.flag_Switch == 1)
                {
                    (this.DataContext as RepeaterViewModel).MediaSource = new Uri((this.DataContext as RepeaterViewModel).Main_File_Loc);
                    this.repControlBar.switchButtonImage.Source = new BitmapImage(new Uri("Theme/Rep_Switch.png", UriKind.RelativeOrAbsolute));
                    this.flag_Switch = 0;
                }
                mediaPlayer.Position = timePosition;
                mediaPlayer.Play();
            }
            catch (Exception exc)
            {
            }
        }
         /// <summary>
         /// Seeks 5 seconds back and plays, for example from 00:00:12 to 00:00:07. It calls the
         /// player directly, so the icons, playTimer and flag_Playing stay as they were.
         /// </summary>
         private void backwardButtonImage_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            try
            {
                TimeSpan timePosition = mediaPlayer.Position;
                TimeSpan backTime = new TimeSpan(0, 0, 5);
                TimeSpan newTimePosition = timePosition.Subtract(backTime);
                mediaPlayer.Position = newTimePosition;
                mediaPlayer.Play();
            }
            catch (Exception exc)
            {
            }
        }

        /// <summary>
        /// e.Handled stops the click from routing further.
        /// </summary>
        private void pauseButtonImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            e.Handled = true;
            this.VideoPause(); 
        }

        private void playButtonImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            e.Handled = true;
            this.VideoPlay();

        }
        
        /// <summary>
        /// Starts the player, swaps play for pause, starts playTimer, refreshes the duration texts,
        /// updates the view model and raises the music event with true. flag_Playing is set last,
        /// so it becomes true only if nothing before it threw; exceptions are swallowed.
        /// </summary>
        private void VideoPlay()
        {
            try
            {
                mediaPlayer.Play();
                this.repControlBar.playButtonImage.Visibility = Visibility.Hidden;
                this.repControlBar.pauseButtonImage.Visibility = Visibility.Visible;
                playTimer.Start();
                Duration duration = this.mediaPlayer.NaturalDuration;
                if (duration.HasTimeSpan)
                {
                    this.repControlBar.totalPlayTime.Text = this.mediaPlayer.NaturalDuration.TimeSpan.ToString().Substring(0, 8);
                    this.repControlBar.playProgressSlider.Maximum = this.mediaPlayer.NaturalDuration.TimeSpan.TotalSeconds;
                }
                (this.DataContext as RepeaterViewModel).Play_Image = "Theme/play_1.png";
                (this.DataContext as RepeaterViewModel).PlayBtnVisible = System.Windows.Visibility.Hidden;
                (this.DataContext as RepeaterViewModel).DefaultVideoImageindex = -1;
                (this.DataContext as RepeaterViewModel).FPOVisible = System.Windows.Visibility.Hidden;
               
                if (this.controlBGMusicEvent != null)
                {
                    this.controlBGMusicEvent(this, new ControlBGMusicEventArgs(true));
                }
                flag_Playing = true;
            }
            catch (Exception e)
            {
            }
               
        }
        
        /// <summary>
        /// Everything is gated on CanPause; when it is false nothing changes and flag_Playing keeps
        /// its value.
        /// </summary>
        private void VideoPause()
        {
            if (this.mediaPlayer.CanPause)
            {
                this.mediaPlayer.Pause();
                this.repControlBar.playButtonImage.Visibility = Visibility.Visible;
                this.repControlBar.pauseButtonImage.Visibility = Visibility.Hidden;
                (this.DataContext as RepeaterViewModel).Play_Image = "Theme/pause_1.png"; 
                (this.DataContext as RepeaterViewModel).PlayBtnVisible = System.Windows.Visibility.Visible;
                if (this.controlBGMusicEvent != null)
                {
                    this.controlBGMusicEvent(this, new ControlBGMusicEventArgs(false));
                }
                flag_Playing = false;
            }

        }

        /// <summary>
        /// Seeks 5 seconds forward and plays, for example from 00:01:00 to 00:01:05, without
        /// touching the icons or playTimer.
        /// </summary>
        private void forwardButtonImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            try
            {
                TimeSpan timePosition = mediaPlayer.Position;
                TimeSpan forwardTime = new TimeSpan(0, 0, 5);
                TimeSpan newTimePosition = timePosition.Add(forwardTime);
                mediaPlayer.Position = newTimePosition;
                mediaPlayer.Play();
            }
            catch (Exception exc)
            {
            }
        }

        /// <summary>
        /// Clears the whole A-B loop.
        /// </summary>
        private void abButtonImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            this.StopRepeater();

        }

        /// <summary>
        /// Stops the loop timer first, then removes each mark that is currently in progressGrid;
        /// bPointX is reset with the B line so the A button no longer sees a B limit.
        /// </summary>
        private void StopRepeater()
        {

            this.flag_ABRep = false;
            StopRepeaterTimer();
            if (this.repControlBar.progressGrid.Children.Contains(aPoint))
            {
                this.repControlBar.progressGrid.Children.Remove(aPoint);
                aPoint = null;
            }

            if (this.repControlBar.progressGrid.Children.Contains(bPoint))
            {
                this.repControlBar.progressGrid.Children.Remove(bPoint);
                bPoint = null;
                bPointX = 0;
            }

            if (this.repControlBar.progressGrid.Children.Contains(abNode))
            {
                this.repControlBar.progressGrid.Children.Remove(abNode);
                abNode = null;
            }
        }

        // 加入书签按钮
        private void addBookmarkButtonImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Creates a marker at the current position and a matching row in the panel.
            e.Handled = true;

            RepMarkView markView = new RepMarkView();

            // The marker's offset is the slider fraction times this view's Width: a Value of 30
            // with a Maximum of 120 on an 800 px view places it at 200 px.
            double progressPercent = this.repControlBar.playProgressSlider.Value / this.repControlBar.playProgressSlider.Maximum;

            markView.markTime = this.mediaPlayer.Position;
            markView.Margin = new Thickness(progressPercent * this.Width, 0, 0, 0);
            markView.HorizontalAlignment = HorizontalAlignment.Left;
            markView.Visibility = Visibility.Visible;
            markView.IsEnabled = true;

            // Clicking the marker seeks to its stored time.
            markView.MouseLeftButtonDown += new MouseButtonEventHandler(markImage_MouseLeftButtonDown);

            this.markViewList.Add(markView);
            this.repControlBar.markGrid.Children.Add(markView);

            // The row title is the position as hh:mm:ss.
            string titleString = this.mediaPlayer.Position.ToString().Substring(0, 8);
            this.AddMarkItemToMarkManageView(titleString, markView);
        }

        /// <summary>
        /// Appends one 50 px row to the panel for a marker, growing the panel by 50, and records
        /// the row and the marker on the item.
        /// </summary>
        private void AddMarkItemToMarkManageView(string titleString, RepMarkView markview)
        {
            RepMarkManageItemView markItemView = new RepMarkManageItemView();
            markItemView.Visibility = Visibility.Visible;
            markItemView.IsEnabled = true;
            markItemView.timeText.Text = titleString;

            markItemView.markView = markview;

            // A new row follows the current edit mode: its delete button and time text are active
            // only while editing.
            if (!this.markManageView.flag_Edit)
            {
                markItemView.deleteButton.Visibility = Visibility.Collapsed;
                markItemView.timeText.IsEnabled = false;
            }
            else
            {
                markItemView.deleteButton.Visibility = Visibility.Visible;
                markItemView.timeText.IsEnabled = true;
            }

            // ItemCount is the next free row index; it is used for the grid row and the delete
            // button's Tag, then incremented.
            markItemView.SetValue(Grid.RowProperty, this.markManageView.ItemCount);
            markItemView.deleteButton.Click += new RoutedEventHandler(deleteButton_Click);

            RowDefinition gridRow = new RowDefinition();
            gridRow.Height = new GridLength(50);
            this.markManageView.markGrid.RowDefinitions.Add(gridRow);
            this.markManageView.Height += 50;
            markItemView.markRow = gridRow;
            this.markManageView.markGrid.Children.Add(markItemView);
            markItemView.deleteButton.Tag = this.markManageView.ItemCount;
            this.markManageView.ItemCount++;
            this.markItemList.Add(markItemView);

        }

        // 删除书签
        private void deleteButton_Click(object sender, RoutedEventArgs e)
        {
            // Walks from the button to its parent Grid and then to the item view; any other tree
            // shape throws a NullReferenceException, which the catch swallows.
            e.Handled = true;
            try
            {
                Button deleteButton = sender as Button;
                Grid memberGrid = deleteButton.Parent as Grid;
                RepMarkManageItemView markItemView = memberGrid.Parent as RepMarkManageItemView;

                // Removes the marker from the bar and its list, and the item from its list, before
                // the panel is rebuilt from markItemList.
                RepMarkView markView = markItemView.markView;
                this.repControlBar.markGrid.Children.Remove(markView);
                this.markViewList.Remove(markView);

                RowDefinition gridRow = markItemView.markRow;
                this.markItemList.Remove(markItemView);
                this.markManageView.ItemCount--;

                this.UpdateMarkManageView();
            }
            catch (Exception exc)
            {
            }
        }

        private void UpdateMarkManageView()
        {
            (this.markManageView).markGrid.Children.Clear();
            // The panel gives back the 50 px of each row dropped here; the loop adds them again.
            this.markManageView.Height -= 50 * (this.markManageView).markGrid.RowDefinitions.Count;
            (this.markManageView).markGrid.RowDefinitions.Clear();

            // Rows are numbered again from 0: after deleting the middle one of three items, the
            // two left take rows 0 and 1, the panel first shrinks by 150 px and then grows by 100
            // px.
            this.markManageView.ItemCount = 0;

            for (int i = 0; i < this.markItemList.Count; i++)
            {
                RepMarkManageItemView markItemView = this.markItemList[i];

                if (!this.markManageView.flag_Edit)
                {
                    markItemView.deleteButton.Visibility = Visibility.Collapsed;
                }
                else
                {
                    markItemView.deleteButton.Visibility = Visibility.Visible;
                }

                markItemView.SetValue(Grid.RowProperty, this.markManageView.ItemCount);
                markItemView.deleteButton.Click += new RoutedEventHandler(deleteButton_Click);

                RowDefinition gridRow = new RowDefinition();
                gridRow.Height = new GridLength(50);
                this.markManageView.markGrid.RowDefinitions.Add(gridRow);
                this.markManageView.Height += 50;
                markItemView.markRow = gridRow;
                this.markManageView.markGrid.Children.Add(markItemView);
                this.markManageView.ItemCount++;
            }
        }

        // 书签
        private void markImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Seeks only; the play state and icons do not change.
            RepMarkView mark = (RepMarkView)sender;          
            this.mediaPlayer.Position = mark.markTime;

        }

        // 书签管理
        private void bookMarkButtonImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Alternates between showing and shutting the panel and records which was done last.
            e.Handled = true;
            if (!this.flag_ShowMarkManageView)
            {
                this.ShowBookMarkManageView();
                this.flag_ShowMarkManageView = true;
            }
            else
            {
                this.ShutBookMarkManageView();
                this.flag_ShowMarkManageView = false;
            }

        }

        /// <summary>
        /// Places the panel by Top and Left and raises the show event.
        /// </summary>
        private void ShowBookMarkManageView()
        {

            // For audio the panel opens 66 px below the view when the view's Top is in the upper
            // half of the parent, otherwise 366 px above it: with a parent 800 px high, Top 300
            // gives 366 and Top 500 gives 134.
            if ((this.DataContext as RepeaterViewModel).File_Type == "AUDIO")
            {
                if (this.parentView.ActualHeight * 0.5 >= this.Top)
                {
                    this.markManageView.Top = this.Top + 66;
                }
                else
                {
                    this.markManageView.Top = this.Top - 366;
                }
                
            }
            else
            {
                // For video the panel sits 366 px above the bottom of the parent.
                this.markManageView.Top = this.parentView.ActualHeight - 366;
            }
            // The panel's Left is 300 px less than this view's Width.
            this.markManageView.Left = this.Width - 300;

            // A z-index of 100 keeps the panel above siblings with lower values.
            Panel.SetZIndex(this.markManageView, 100);

            // These attached values take effect only when the host puts the panel on a Canvas.
            Canvas.SetTop(this.markManageView, this.markManageView.Top);
            Canvas.SetLeft(this.markManageView, this.markManageView.Left);
            if (this.showRepeaterBookMarkViewEvent != null)
            {
                this.showRepeaterBookMarkViewEvent(this, new ShowRepeaterBookMarkViewEventArgs(this.markManageView));
            }
        }

        /// <summary>
        /// Raises the shut event only; removing the panel is up to the subscriber.
        /// </summary>
        private void ShutBookMarkManageView()
        {
            if (this.shutRepeaterBookMarkViewEvent != null)
            {
                this.shutRepeaterBookMarkViewEvent(this, new ShowRepeaterBookMarkViewEventArgs(this.markManageView));
            }
        }

        /// <summary>
        /// Toggles the panel's edit mode and switches the button's caption.
        /// </summary>
        private void editButton_Click(object sender, RoutedEventArgs e)
        {
            if (!this.markManageView.flag_Edit)
            {
                markManageView.editButton.Content = ("完成");
                // The loop counts markViewList and indexes markItemList, which add and delete keep
                // the same length.
                for (int i = 0; i < this.markViewList.Count; i++)
                {
                    RepMarkManageItemView markItemView = this.markItemList[i];
                    markItemView.deleteButton.Visibility = Visibility.Visible;
                    markItemView.timeText.IsEnabled = true;
                }
                this.markManageView.flag_Edit = true;
            }
            else
            {
                markManageView.editButton.Content = ("编辑");
                for (int i = 0; i < this.markViewList.Count; i++)
                {
                    RepMarkManageItemView markItemView = this.markItemList[i];
                    markItemView.deleteButton.Visibility = Visibility.Collapsed;
                    markItemView.timeText.IsEnabled = false;
                }
                this.markManageView.flag_Edit = false;
            }
        }

        /// <summary>
        /// Mirrors the player position on the slider in whole seconds, truncating, so 75.9 s gives
        /// 75.
        /// </summary>
        private void playTimer_Tick(object sender, EventArgs e)
        {
            int progress;
            TimeSpan position = this.mediaPlayer.Position;
            progress = (int)position.TotalSeconds;
            this.repControlBar.playProgressSlider.Value = progress;
            this.repControlBar.currentPlayTime.Text = this.mediaPlayer.Position.ToString().Substring(0, 8);
        }

        // A点按钮
        private void AButtonImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;

            // Converts the slider position to pixels as in the bookmark handler: a Value of 60
            // with a Maximum of 240 on an 800 px view gives 200 px.
            double progressPercent = this.repControlBar.playProgressSlider.Value / this.repControlBar.playProgressSlider.Maximum;

            // An A at or right of an existing B is ignored; for example, with B at 150 px, an A at
            // 200 px returns here.
            if (progressPercent * this.Width >= this.bPointX && this.bPointX != 0)
            {
                return;
            }

            this.aPointTime = this.mediaPlayer.Position;
            this.aPointX = progressPercent * this.Width;

            // Any older A line is replaced by the new one.
            if (this.repControlBar.progressGrid.Children.Contains(aPoint))
            {
                this.repControlBar.progressGrid.Children.Remove(aPoint);
                aPoint = null;
            }

            this.aPoint = this.DrawRepLine(aPointX);

            this.repControlBar.progressGrid.Children.Add(aPoint);

            // A band that is already shown is redrawn so it runs from the new A to B.
            if (this.repControlBar.progressGrid.Children.Contains(abNode))
            {
                this.repControlBar.progressGrid.Children.Remove(abNode);
                this.DrawABNode();
            }

            this.flag_ABRep = true;
        }

        // 播放A-B片段
        private void ABPlayButtonImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;

            // Plays the loop only when both marks exist.
            if (this.aPoint != null && this.bPoint != null)
            {
                this.RepeaterPlay();
            }
        }

        /// <summary>
        /// Stops repPlayTimer without moving any mark.
        /// </summary>
        private void StopRepeaterTimer()
        {
              repPlayTimer.Stop();
        }
        // B点按钮
        private void BButtonImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;

            // Without an A mark, an A line at x = 0 with time zero is created, so the loop starts
            // at the beginning of the media.
            if (this.aPoint == null)
            {
                this.aPoint = this.DrawRepLine(0);
                this.aPointX = 0;
                this.aPointTime = new TimeSpan(0, 0, 0);
            }

            // Pressing B while a B line is shown clears B and the band, stops the loop timer and
            // returns.
            if (this.repControlBar.progressGrid.Children.Contains(bPoint))
            {
                this.repControlBar.progressGrid.Children.Remove(bPoint);
                bPoint = null;
                bPointX = 0;
                if (this.repControlBar.progressGrid.Children.Contains(abNode))
                {
                    this.repControlBar.progressGrid.Children.Remove(abNode);
                    abNode = null;
                }
                this.StopRepeaterTimer();
                return;
            }

            double progressPercent = this.repControlBar.playProgressSlider.Value / this.repControlBar.playProgressSlider.Maximum;
            // A mark at or to the left of A is ignored, as A ignores one at or right of B.
            if (progressPercent * this.Width <= this.aPointX)
            {
                return;
            }
            // Records B, draws its line and the band, then starts the loop from A.
            this.bPointTime = this.mediaPlayer.Position;
            this.bPointX = progressPercent * this.Width;
            this.bPoint = this.DrawRepLine(bPointX);

            this.repControlBar.progressGrid.Children.Add(bPoint);
            this.DrawABNode();
            this.RepeaterPlay();
        }
       
        /// <summary>
        /// Builds a line image in row 0, column 0, left aligned with a left margin of x, so it
        /// appears x px from the grid's left edge.
        /// </summary>
        private Image DrawRepLine(double x)
        {
            Image line = new Image();
            BitmapImage bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.UriSource = new Uri("Theme/Rep_Line.png", UriKind.RelativeOrAbsolute);
            bitmap.EndInit();
            line.Source = bitmap;

            line.SetValue(Grid.RowProperty, 0);
            line.SetValue(Grid.ColumnProperty, 0);
            line.Margin = new Thickness(x, 0, 0, 0);
            line.HorizontalAlignment = HorizontalAlignment.Left;
            return line;

        }

        /// <summary>
        /// Builds the band between the marks: A at 200 px and B at 350 px give a 150 px band
        /// starting at 200 px. The button handlers keep B right of A, so the width stays positive.
        /// </summary>
        private void DrawABNode()
        {
            this.abNode = new Image();
            this.abNode.Source = new BitmapImage(new Uri("Theme/Rep_ABNode_BG.png",UriKind.Relative));

            this.abNode.Width = bPointX - aPointX;
            this.abNode.Height = 20;
            this.abNode.Margin = new Thickness(aPointX, 0, 0, 0);
            this.abNode.HorizontalAlignment = HorizontalAlignment.Left;
            this.abNode.VerticalAlignment = VerticalAlignment.Center;
            this.abNode.Stretch = Stretch.Fill;
            this.repControlBar.progressGrid.Children.Add(this.abNode);
        }

        /// <summary>
        /// Stops playTimer so its ticks do not move the slider while the user drags it.
        /// </summary>
        private void repControlBar_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            playTimer.Stop();
        }

        /// <summary>
        /// Splits the slider's whole seconds into hours, minutes and seconds, for example 3725 into
        /// 1, 2 and 5, then seeks there.
        /// </summary>
        private void repControlBar_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            int seconds = (int)this.repControlBar.playProgressSlider.Value;
            int h = seconds / 3600;
            int m = (seconds / 60) % 60;
            int s = seconds % 60;
            TimeSpan value = new TimeSpan(h, m, s);
            mediaPlayer.Position = value;
            playTimer.Interval = 100;
            // playTimer restarts even when playback is paused.
            playTimer.Start();
        }

        /// <summary>
        /// Only previews the dragged time in the text; the seek happens on DragCompleted.
        /// </summary>
        private void repControlBar_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {

            int seconds = (int)this.repControlBar.playProgressSlider.Value;
            int h = seconds/ 3600;
            int m = (seconds/ 60) % 60;
            int s = seconds % 60;
            TimeSpan value = new TimeSpan(h, m, s);
            this.repControlBar.currentPlayTime.Text = value.ToString().Substring(0, 8);

        }

        /// <summary>
        /// Once the position reaches or passes B, playback goes back to A. Checks happen every 100
        /// ms, so it can run up to about one interval past B.
        /// </summary>
        private void repPlayTimer_Tick(object sender, EventArgs e)
        {
            if (this.mediaPlayer.Position >= this.bPointTime)
            {
                mediaPlayer.Position = this.aPointTime;
                mediaPlayer.Play();
            }
        }

        // 重复片段播放
        private void RepeaterPlay()
        {
            // Starts the loop timer, seeks to A and plays through the player directly, so the
            // icons and flag_Playing stay as they were.
            repPlayTimer.Start();
            mediaPlayer.Position = this.aPointTime;
            mediaPlayer.Play();
        }

        #region
        /// <summary>
        /// Clicking the video area pauses when flag_Playing is true and plays otherwise.
        /// </summary>
        private void gridplay_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            switch (this.flag_Playing)
            {
                case true:
                    this.VideoPause();
                    break;
                case false:
                    this.VideoPlay();
                    break;

            }

        }
        #endregion
        /// <summary>
        /// The base handler runs first, so FullScreenState is read after it has changed.
        /// </summary>
        public override void resizeButton_Click(object sender, EventArgs e)
        {
            base.resizeButton_Click(sender, e);
            // In full screen the control bar is shown; otherwise it is hidden and any A-B loop is
            // cleared.
            if (base.FullScreenState == true)
            {
                repControlBar.Visibility = Visibility.Visible;
            }
            else
            {
                repControlBar.Visibility = Visibility.Hidden;
                this.StopRepeater();
            }
        }

    }
}

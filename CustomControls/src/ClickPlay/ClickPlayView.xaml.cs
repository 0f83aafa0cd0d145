/*
 * Runs a listen-and-click audio player view whose settings, file paths and displayed image paths
 * all live in the ClickPlayViewModel set as DataContext. On load it removes control-bar buttons
 * according to Bar_Style, parses the LRC file into a list of click entries scaled into display
 * coordinates, and builds the speed-change slider's dial-to-file map. audioPlay toggles between
 * playing and paused, and while playing moveTimer_Tick slides iconImage across the current entry's
 * rectangle in step with mediaPlayer.Position, advancing the shared index ID. Recording, replaying
 * the recording and playing audio share the flag fields, which decide the next action and which
 * buttons are enabled. On unload, playback stops and each resource file is passed to
 * EnDecode.ResoEncode.
 */
using System;
using System.Collections.Generic;
using CustomControls.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.IO;
using CustomControls.Common.CustomEventArgs;
using static CustomControls.Common.ControlHelper;

namespace CustomControls.ClickPlay
{
    /// <summary>
    /// ClickPlayView.xaml 的交互逻辑  边听边点
    /// </summary>
    public partial class ClickPlayView : CommonBaseView
    {
        /// <summary>
        /// Serves as both the timer interval in milliseconds and the multiplier in each movement
        /// step, so an entry's speed is read as pixels per millisecond; a scaled speed of 0.05
        /// moves the icon 0.05 * 41 = 2.05 pixels per tick at rate 1.0.
        /// </summary>
        private const int moveSpeed = 41;//歌词移动速度
        /// <summary>
        /// True means the next press of the record button starts a recording; false means it stops
        /// one. audioPlay and wave_ErrorEvent set it back to true.
        /// </summary>
        bool flag_Record = true;// 是否开始录音
        /// <summary>
        /// Set to true by audioPlay once playback starts. Clicks on the image only seek while it is
        /// true.
        /// </summary>
        bool flag_Pause;//类中定义了是否正在播放的状态，点击暂停时为false
        /// <summary>
        /// Becomes true only when the lyric file exists and parses to at least one entry. Every
        /// read of list is guarded by this flag.
        /// </summary>
        bool flag_LRC;//歌词文件是否存在
        /// <summary>
        /// Recomputed on every tick from the playback position, so it never carries over between
        /// ticks.
        /// </summary>
        bool flag_Start;//纹身图是否开始移动   
        /// <summary>
        /// Starts false, so the first press of the replay button runs the stop branch and only
        /// flips this to true. audioPlay clears it on play and sets it on pause.
        /// </summary>
        bool flag_BackRecord;// 是否回听录音
        /// <summary>
        /// Copied from Auto_Play on load. When true, the one-shot t_AutoPlay timer calls audioPlay
        /// after Delay_Time.
        /// </summary>
        bool flag_AutoPlay;//是否自动改变改变流程
        /// <summary>
        /// Set by RecordAudio and cleared by StopRecording, so unloading stops a recording that is
        /// still running.
        /// </summary>
        bool flag_IsRecording = false;// 记录是否在录音
        /// <summary>
        /// Also decides which source StopPlayBack and ResetClickPlay restore: 0 picks the
        /// speed-dial file and 1 picks Accompaniment_Loc.
        /// </summary>
        int flag_Switch = 0;// 播放器切换，0为原唱，1为伴唱
        /// <summary>
        /// Bar_Style value from 0 to 6. It chooses which buttons stay on the control bar and, in
        /// showPlaySpeedChangePopup, the slider's horizontal offset.
        /// </summary>
        int style;//控制栏的配置信息
        /// <summary>
        /// Multiplies each icon step so the icon keeps pace with a faster or slower audio file. It
        /// is 1.0 until playSpeed_ValueChanged computes a ratio from audio durations.
        /// </summary>
        double playSpeedRate = 1.0d;

        /// <summary>
        /// Display size of the click image. This is the target space the lyric coordinates are
        /// scaled into.
        /// </summary>
        Rect Bound_Box;//音频示意图位置和大小
        /// <summary>
        /// Image size declared in the lyric file (lrc.imageRect). This is the source space of the
        /// entry coordinates.
        /// </summary>
        Rect Image_Box = new Rect(0, 0, 0, 0); //纹身图位置和大小
        Rect controlBar;//控制栏
        List<Info_Click> list;//歌词列表
 
        /// <summary>
        /// Scale factors Bound_Box / Image_Box per axis. A 1600-wide image shown 800 wide gives
        /// ImageX = 0.5. Both stay 1 when no lyrics load.
        /// </summary>
        double ImageX = 1d, ImageY = 1d;//计算出的纹身图与音频示意图的比例 
        /// <summary>
        /// Drives the icon animation. It is started only by audioPlay and stopped on pause, reset,
        /// release or after the last entry.
        /// </summary>
        System.Windows.Forms.Timer moveTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Its Tick handler stops it after the first call, so it acts as a single delayed start.
        /// playImage_MouseLeftButtonDown also stops it.
        /// </summary>
        System.Windows.Forms.Timer t_AutoPlay = new System.Windows.Forms.Timer();//自动播放延迟
        /// <summary>
        /// Icon paths by index: 0 play, 1 pause, 2 record, 3 stop, 4 replay, 5 speed change, 6
        /// player switch. Index 3 also serves as the replay button's icon while a recording is
        /// playing back.
        /// </summary>
        string[] controlImages = new string[7];

        // Dictionary<变速播放速率，金曲文件> 
        private Dictionary<int, string> SpeedChangeFileDict;

        /// <summary>
        /// A new instance is created for each recording in RecordAudio, and StopRecording sets it
        /// to null.
        /// </summary>
        public WaveRecord.IWaveControl wave;
        /// <summary>
        /// Index into list of the entry the icon is moving over. It is reset to 0 by ResetClickPlay
        /// and by wrapping past the last entry.
        /// </summary>
        private int ID;//记录纹身的移动       

        /// <summary>
        /// 播放器页面事件交互
        /// </summary>
        public EventHandler<ShowClickPlayViewEventArgs> showClickPlayViewEvent;
        /// <summary>
        /// Both events carry the slider in their args, so the subscriber adds or removes it.
        /// Without subscribers the show and shut calls do nothing.
        /// </summary>
        public EventHandler<ShowClickPlayViewEventArgs> shutClickPlayViewEvent;

        // 变速滑动条
        private ClickPlaySpeedChangeSlider speedChangeSlider;
        /// <summary>
        /// Toggled by the speed-change button and by the play button after closing the popup.
        /// </summary>
        private bool speedSliderShown = false;

        /// <summary>
        /// The slider is created once here and reused by every show and shut of the popup.
        /// </summary>
        public ClickPlayView()
        {
            // Loads the XAML, which creates the named elements such as mediaPlayer, iconImage and
            // controlTips that the rest of the code uses.
            InitializeComponent();

            // Made visible and enabled up front. Whether it appears on screen depends only on the
            // show and shut events.
            speedChangeSlider = new ClickPlaySpeedChangeSlider();
            speedChangeSlider.Visibility = Visibility.Visible;
            speedChangeSlider.IsEnabled = true;


        }

        #region UserControl_Loaded 加载数据

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Every DataContext access in this class uses 'as', so a DataContext that is not a
            // ClickPlayViewModel yields null and the first member access throws. The control bar
            // is positioned and sized from Bar_Bound_Box.
            controlBar = (this.DataContext as ClickPlayViewModel).Bar_Bound_Box;
            Canvas.SetLeft(controlTips, controlBar.X);
            Canvas.SetTop(controlTips, controlBar.Y);

            controlTips.Width = controlBar.Width;
            controlTips.Height = controlBar.Height;

            style = (this.DataContext as ClickPlayViewModel).Bar_Style;
            // Each branch removes buttons from controlTips. Styles 1 and 5 remove the same two.
            // Any value outside 0–6 keeps all buttons.
            if (style == 0)   //仅点击播放
            {
                controlTips.Children.Remove(this.recordImage);
                controlTips.Children.Remove(this.recordPlayImage);
                controlTips.Children.Remove(this.speedChangeImage);
                controlTips.Children.Remove(this.playerSwitchImage);
            }
            else if (style == 1)  //点击，录音
            {
                controlTips.Children.Remove(this.speedChangeImage);
                controlTips.Children.Remove(this.playerSwitchImage);
            }
            else if (style == 2)  //点击，变速朗读
            {
                controlTips.Children.Remove(this.recordImage);
                controlTips.Children.Remove(this.recordPlayImage);
                controlTips.Children.Remove(this.playerSwitchImage);
            }
            else if (style == 3)  //点击，录音，变速朗读
            {
                controlTips.Children.Remove(this.playerSwitchImage);
            }
            else if (style == 4)  //点击播放、切换原唱伴奏
            {
                controlTips.Children.Remove(this.recordImage);
                controlTips.Children.Remove(this.recordPlayImage);
                controlTips.Children.Remove(this.speedChangeImage);
            }
            else if (style == 5)  //点击，录音
            {
                controlTips.Children.Remove(this.speedChangeImage);
                controlTips.Children.Remove(this.playerSwitchImage);
            }
            else if (style == 6)   //点击，变速朗读，切换原唱伴奏
            {
                controlTips.Children.Remove(this.recordImage);
                controlTips.Children.Remove(this.recordPlayImage);
            }


            //延迟一段时间后自动播放
            flag_AutoPlay = (this.DataContext as ClickPlayViewModel).Auto_Play;
            // Delay_Time is in seconds and is raised to at least 0.01, so the interval is at least
            // 10 ms. For example, 1.5 s becomes 1500 ms. A Windows Forms Timer rejects an interval
            // of 0.
            if (flag_AutoPlay)
            {
                if ((this.DataContext as ClickPlayViewModel).Delay_Time <= 0.01f)
                {
                    (this.DataContext as ClickPlayViewModel).Delay_Time = 0.01f;
                }
                t_AutoPlay.Interval = (int)((this.DataContext as ClickPlayViewModel).Delay_Time * 1000);
                t_AutoPlay.Tick += new EventHandler(t_AutoPlay_Tick);
                t_AutoPlay.Start();
            }

            // The click image takes the display size, so mouse positions on it are in the same
            // space as the scaled rects.
            Bound_Box = (this.DataContext as ClickPlayViewModel).Bound_Box;
            clickImage.Height = Bound_Box.Height;
            clickImage.Width = Bound_Box.Width;


            // Paths are relative to the ClickPlay folder and go into the view model's image
            // properties.
            controlImages[0] = "../ClickPlay/Theme/Image/Play.png";
            controlImages[1] = "../ClickPlay/Theme/Image/P_Pause.png";
            controlImages[2] = "../ClickPlay/Theme/Image/Record.png";
            controlImages[3] = "../ClickPlay/Theme/Image/R_Stop.png";
            controlImages[4] = "../ClickPlay/Theme/Image/BackPlay.png";
            controlImages[5] = "../ClickPlay/Theme/Image/SpeedChange.png";
            controlImages[6] = "../ClickPlay/Theme/Image/PlayerSwitch.png";

            // 播放图片不存在时使用系统错误图片
            if (!File.Exists((this.DataContext as ClickPlayViewModel).Play_BG_Img_Loc))
            {
                (this.DataContext as ClickPlayViewModel).ClickImage = "../Common/Theme/Image/ImageError.png";
            }
            else
            {
                (this.DataContext as ClickPlayViewModel).ClickImage = (this.DataContext as ClickPlayViewModel).Play_BG_Img_Loc;
            }

            // 判断是否存在图标
            if (File.Exists((this.DataContext as ClickPlayViewModel).Music_Note_Icon_Loc))
            {
                (this.DataContext as ClickPlayViewModel).IconImage = (this.DataContext as ClickPlayViewModel).Music_Note_Icon_Loc;
            }

            //判断是否存在原始文件
            if (!File.Exists((this.DataContext as ClickPlayViewModel).Audio_Loc))
            {
                (this.DataContext as ClickPlayViewModel).mediaPlayer = null;
            }
            else
            {
                (this.DataContext as ClickPlayViewModel).mediaPlayer = (this.DataContext as ClickPlayViewModel).Audio_Loc;
            }



            (this.DataContext as ClickPlayViewModel).PlayImage = controlImages[0];
            (this.DataContext as ClickPlayViewModel).RecordImage = controlImages[2];
            (this.DataContext as ClickPlayViewModel).RecordPlayImage = controlImages[4];
            (this.DataContext as ClickPlayViewModel).SpeedChangeImage = controlImages[5];
            (this.DataContext as ClickPlayViewModel).PlayerSwitchImage = controlImages[6];

            //判断是否存在歌词文件
            LRC lrc = new LRC();

            // A missing file, or a file that parses to an empty list, shows a message and leaves
            // flag_LRC false. The player still plays audio, but the icon does not move and clicks
            // do not seek.
            if (File.Exists((this.DataContext as ClickPlayViewModel).Lrc_Loc))
            {
                lrc.LRC_loc = (this.DataContext as ClickPlayViewModel).Lrc_Loc;
                list = lrc.LrcAnalytic();

                if (list.Count == 0)
                {
                    MessageBox.Show("lrc歌词格式不正确");
                }
                else
                {
                    flag_LRC = true;

                    // The rect must be read after LrcAnalytic, since the parse is what fills it.
                    Image_Box = lrc.imageRect;
                    try
                    {
                        // Example: image 1600x1200 shown at 800x600 gives 0.5 on both axes. An
                        // entry rect (400, 300, 200, 50) becomes (200, 150, 100, 25). Speed is
                        // scaled by ImageX only, because the icon moves horizontally.
                        ImageX = Bound_Box.Width / Image_Box.Width;
                        ImageY = Bound_Box.Height / Image_Box.Height;

                        //计算歌词文件中的速度、文字块位置、文字块矩形的大小
                        for (int i = 0; i < list.Count; i++)
                        {
                            // Each entry is copied, changed and written back by index, so the
                            // scaling holds whether Info_Click is a class or a struct.
                            Info_Click entry = list[i];
                            entry.speed *= ImageX;
                            entry.start_pos.X *= ImageX;
                            entry.start_pos.Y *= ImageY;
                            entry.rect = new System.Windows.Rect(entry.rect.X * ImageX, entry.rect.Y * ImageY, entry.rect.Width * ImageX, entry.rect.Height * ImageY);
                            list[i] = entry;
                        }
                    }
                    catch (Exception) { }
                }
            }
            else
            {
                MessageBox.Show("LRC歌词文件不存在");
            }

            // The icon starts at the first entry's scaled start position. Right and Bottom margins
            // are kept.
            if (flag_LRC)
            {
                //纹身图开始位置
                iconImage.Margin = new System.Windows.Thickness(list[0].start_pos.X, list[0].start_pos.Y, iconImage.Margin.Right, iconImage.Margin.Bottom);
            }

            // 每次移动间隔
            moveTimer.Interval = moveSpeed;
            // Only the handler is attached here. Timing starts when audioPlay runs.
            moveTimer.Tick += new EventHandler(moveTimer_Tick);

            // 新增变速播放功能
            initSpeedChangeFilesDict();
            // The base load runs last, after the view model fields and the speed map are set.
            base.LoadControl(sender, e);
        }

        // 变速播放文件字典初始化
        private void initSpeedChangeFilesDict()
        {
            // With no speed files the map stays null. Every reader checks for null and falls back
            // to the XAML slider range.
            if ((this.DataContext as ClickPlayViewModel).Modified_Speed_Audio_Name == null)
                return;

            SpeedChangeFileDict = new Dictionary<int, string>();

            // 利用速度排序对话框的角标
            int[] speedArr;
            // Names are comma-separated. One extra slot is kept at the end of speedArr for dial 0,
            // the original audio.
            string[] fileArr = (this.DataContext as ClickPlayViewModel).Modified_Speed_Audio_Name.Split(',');
            speedArr = new int[fileArr.Length + 1]; // 数组需要另外加入一个0索引放在最后，应用的时候需要取音频原文件
            // 变速播放的音频命名中添加了语速的角标 “01”，“02”，“03”，“04”
            try
            {
                for (int i = 0; i < fileArr.Length; i++)
                {
                    // Only the first four names get dials. With five names speedArr has 6 slots:
                    // slots 0–3 are filled, slot 4 stays 0, and slot 5 gets 0 below.
                    if (i < 4)
                    {
                        // Takes the two characters just before a four-character suffix. For
                        // "song02.mp3" (length 10) that is Substring(4, 2) = "02", so the dial is
                        // 2.
                        string speedDialText = fileArr[i].Substring(fileArr[i].Length - 6, 2);
                        int speedDial = Int32.Parse(speedDialText);
                        // Full path is JournalDataPath + Modified_Speed_Folder_Loc + "/" + name.
                        // Unload builds the same path to encode the file.
                        string fileFullPath = (this.DataContext as ClickPlayViewModel).JournalDataPath + (this.DataContext as ClickPlayViewModel).Modified_Speed_Folder_Loc + "/" + fileArr[i];
                        // A repeated dial makes Add throw, which sends control to the catch, just
                        // like an unparsable tag or a name shorter than six characters.
                        SpeedChangeFileDict.Add(speedDial, fileFullPath);
                        speedArr[i] = speedDial;
                    }
                }
            }
            catch (Exception)
            {
                // 重新根据数组的位置及索引初始化需要排序的变速挡位数组
                SpeedChangeFileDict.Clear();
                // Fallback: the map is cleared and the files get dials 1–4 by position, ignoring
                // their names.
                for (int j = 0; j < fileArr.Length; j++)
                {
                    if (j < 4)
                    {
                        string fileFullPath = (this.DataContext as ClickPlayViewModel).JournalDataPath + (this.DataContext as ClickPlayViewModel).Modified_Speed_Folder_Loc + "/" + fileArr[j];
                        SpeedChangeFileDict.Add(j + 1, fileFullPath);
                        speedArr[j] = j + 1;
                    }
                }
            }

            // 原音频
            SpeedChangeFileDict.Add(0, (this.DataContext as ClickPlayViewModel).Audio_Loc);
            // Dial 0 always maps to Audio_Loc and fills the reserved last slot.
            speedArr[speedArr.Length - 1] = 0;
            // 数组排序，根据数据赋值最小值、最大值、TickFrequency
            Array.Sort(speedArr);
            // After sorting, the slider range runs from the smallest to the largest dial. With
            // dials 1–4 plus 0, the range is 0..4.
            speedChangeSlider.playSpeed.Minimum = speedArr[0];
            speedChangeSlider.playSpeed.Maximum = speedArr[speedArr.Length - 1];
            // Integer division. {0,1,2,3,4} gives (4 - 0 + 1) / 5 = 1. {0,1,3} gives 4 / 3 = 1.
            speedChangeSlider.playSpeed.TickFrequency = (speedArr[speedArr.Length - 1] - speedArr[0] + 1) / speedArr.Length;
            // Explicit ticks at each dial value, so the slider marks exactly the dials in
            // speedArr. Unused zero slots add repeat ticks at 0.
            System.Windows.Media.DoubleCollection ticker = new DoubleCollection(speedArr.Length);
            for (int i = 0; i < speedArr.Length; i++)
            {
                ticker.Add(speedArr[i]);
            }
            speedChangeSlider.playSpeed.Ticks = ticker;
        }

        /// <summary>
        /// Runs audioPlay once and stops the timer, so the delay never repeats.
        /// </summary>
        private void t_AutoPlay_Tick(object sender, EventArgs e)
        {
            audioPlay();
            t_AutoPlay.Stop();
        }

        #endregion

        #region UserControl_Unloaded 释放数据并加密资源

        /// <summary>
        /// 释放数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // The base unload runs first. The main player is then stopped and closed before its
            // files are encoded.
            base.UnLoadControl(sender, e);
            mediaPlayer.Stop();
            mediaPlayer.Close();

            // The same flag is passed to every ResoEncode call below.
            bool isEncrypted = ExtendModel.EncryptedPluginRes;

            // 原音频加密
            if (File.Exists((this.DataContext as ClickPlayViewModel).Audio_Loc))
            {
                EnDecode.ResoEncode((this.DataContext as ClickPlayViewModel).Audio_Loc, isEncrypted);
            }

            //伴奏音频加密
            if (File.Exists((this.DataContext as ClickPlayViewModel).Accompaniment_Loc))
            {
                EnDecode.ResoEncode((this.DataContext as ClickPlayViewModel).Accompaniment_Loc, isEncrypted);
            }

            // 变速播放音频文件加密
            if ((this.DataContext as ClickPlayViewModel).Modified_Speed_Audio_Name != null)
            {
                // Every listed speed file is passed to ResoEncode, including names beyond the
                // fourth that never got a dial.
                string[] speedChangeFileArr = (this.DataContext as ClickPlayViewModel).Modified_Speed_Audio_Name.Split(',');
                for (int i = 0; i < speedChangeFileArr.Length; i++)
                {
                    string decryptedFilePath = (this.DataContext as ClickPlayViewModel).JournalDataPath + (this.DataContext as ClickPlayViewModel).Modified_Speed_Folder_Loc + "/" + speedChangeFileArr[i];
                    EnDecode.ResoEncode(decryptedFilePath, isEncrypted);
                }
            }

            //移除播放器与控件
            clickCanvas.Children.Remove(mediaPlayer);

            // 播放图片加密
            if (File.Exists((this.DataContext as ClickPlayViewModel).ClickImage))
            {
                // ClickImage holds either the background image path or the error image path chosen
                // on load.
                EnDecode.ResoEncode((this.DataContext as ClickPlayViewModel).ClickImage, isEncrypted);
            }

            //图标文件加密
            if (File.Exists((this.DataContext as ClickPlayViewModel).IconImage))
            {
                EnDecode.ResoEncode((this.DataContext as ClickPlayViewModel).IconImage, isEncrypted);
            }

            // An open slider popup is closed through the shut event.
            if (speedSliderShown)
            {
                shutPlaySpeedChangePopup();
            }

            // A running recording is stopped and the wave object released.
            if (flag_IsRecording)
            {
                StopRecording();
            }

            // Final stop of the timer and player, with any exception ignored.
            ReleaseClickPlay();

        }

        #endregion
        
        #region moveTimer_Tick  --- 计时器中包含音频正在播放时，计算fageel移动距离和音频播放时间之间的关系，开始执行音频和文字的同步

        /// <summary>
        ///  计时器中包含音频正在播放时，计算fageel移动距离和音频播放时间
        /// 之间的关系，开始执行音频和文字的同步
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void moveTimer_Tick(object sender, EventArgs e)
        {
            // Does nothing without lyrics. Movement happens only while the position is strictly
            // between the first and last entries' timestamps, so the icon holds still before the
            // first line and after the last one starts.
            if (flag_LRC)
            {
                //歌词同步开始执行的条件
                if (mediaPlayer.Position > list[0].ts && mediaPlayer.Position < list[list.Count - 1].ts)
                {
                    flag_Start = true;
                }
                else
                {
                    flag_Start = false;
                }

                // 同步执行开始
                if (flag_Start)
                {
                    // The interval is reset on every active tick, so it stays at moveSpeed.
                    moveTimer.Interval = moveSpeed;
                    double X;
                    // Next left edge = current left + speed * 41 * playSpeedRate. For example, 100
                    // + 0.05 * 41 * 1.0 = 102.05. Math.Abs keeps the margin non-negative.
                    X = Math.Abs(iconImage.Margin.Left + list[ID].speed * moveSpeed * playSpeedRate);

                    // The time rule comes first: once the position reaches the entry's next_ts,
                    // the icon jumps to the next entry's start. Past the last entry, ID wraps to
                    // 0, the icon goes back to the first start, and the timer stops.
                    if (mediaPlayer.Position >= list[ID].next_ts)
                    {

                        // Only one entry is advanced per tick, even if the position has passed
                        // several next_ts values.
                        ID++;
                        if (ID == list.Count)
                        {
                            ID = 0;
                            flag_Start = false;
                            moveTimer.Stop();
                        }

                        iconImage.Margin = new System.Windows.Thickness(list[ID].start_pos.X, list[ID].start_pos.Y, iconImage.Margin.Right, iconImage.Margin.Bottom);
                    }

                    //文字移动
                    else if ((X >= list[ID].rect.X + list[ID].rect.Width) && ID + 1 < list.Count && (list[ID + 1].is_following == true))
                    {
                        ID++;
                        if (ID == list.Count)
                        {
                            ID = 0;
                            flag_Start = false;
                            moveTimer.Stop();
                        }
                        iconImage.Margin = new System.Windows.Thickness(list[ID].start_pos.X, list[ID].start_pos.Y, iconImage.Margin.Right, iconImage.Margin.Bottom);
                    }
                    else
                    {
                        // Otherwise the icon slides right, and only its left margin changes.
                        iconImage.Margin = new System.Windows.Thickness(X, iconImage.Margin.Top, iconImage.Margin.Right, iconImage.Margin.Bottom);
                    }
                }
            }
        }

        #endregion

        #region clickImage_MouseLeftButtonDown 点击动效跳转到点击的位置

        /// <summary>
        /// 点击切换纹身图和音频位置
        /// 暂停时按切图，纹身图切到该句开始处
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void clickImage_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // 响应事件拦截
            e.Handled = true;

            // Seeking works only with lyrics loaded and only while playing (flag_Pause true).
            // Clicks at other times are consumed and ignored.
            if (flag_LRC)
            {
                if (flag_Pause)
                {
                    // The position is relative to clickImage, the same space as the scaled rects.
                    // Edges are exclusive, and the first matching entry in list order wins.
                    System.Windows.Point pos = e.GetPosition(clickImage);
                    foreach (Info_Click click in list)
                    {
                        if ((pos.X > click.rect.X) && (pos.X < click.rect.X + click.rect.Width) && (pos.Y > click.rect.Y) && (pos.Y < click.rect.Y + click.rect.Height))
                        {
                            // For a following entry, the icon is placed at entry click.ID - 1
                            // while audio seeks to the clicked entry's ts. The tick loop then
                            // moves it on by the time or space rule.
                            if (click.is_following)
                            {
                                // 切向末端，然后调整到自动流动处
                                ID = click.ID - 1;
                                iconImage.Margin = new System.Windows.Thickness(list[ID].start_pos.X, list[ID].start_pos.Y, iconImage.Margin.Right, iconImage.Margin.Bottom);
                                mediaPlayer.Position = click.ts;
                                break;
                            }
                            else
                            {
                                // Other entries put the icon at the clicked entry's own start and
                                // seek to its ts.
                                ID = click.ID;
                                iconImage.Margin = new System.Windows.Thickness(list[ID].start_pos.X, list[ID].start_pos.Y, iconImage.Margin.Right, iconImage.Margin.Bottom);
                                mediaPlayer.Position = click.ts;
                                break;
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region playImage_MouseLeftButtonDown 点击按钮的鼠标左键事件

        /// <summary>
        /// 点击按钮的鼠标左键事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void playImage_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The click is consumed. An open speed popup is closed and its flag cleared before
            // play toggles.
            e.Handled = true;

            if (speedSliderShown)
            {
                shutPlaySpeedChangePopup();
                speedSliderShown = !speedSliderShown;
            }

            // Stopping t_AutoPlay after a manual toggle keeps a pending auto start from toggling
            // playback a second time.
            audioPlay();
            t_AutoPlay.Stop(); // ---修改产生过早听到双读音的问题    
        }

        #endregion

        #region mediaPlayer_MediaEnded  控件播放结束之后的释放操作

        /// <summary>
        /// 控件播放结束之后的释放操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mediaPlayer_MediaEnded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Natural end of playback returns the player and icon to their start state and reloads
            // the current source.
            ResetClickPlay();

        }

        #endregion
        
        #region recordImage_MouseLeftButtonDown 录音按钮的鼠标左键事件 --- 判断当前按钮状态，确定相应事件的操作

        /// <summary>
        /// 录音按钮的鼠标左键事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void recordImage_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            e.Handled = true;

            // Starting a recording disables play, replay, speed and switch buttons, but dims only
            // play and replay. flag_Record is cleared before RecordAudio runs.
            if (flag_Record)
            {
                // 当鼠标左键按下之后如果是点击鼠标录音按钮则开始录音
                //修改录音按钮图片,开始录音
                (this.DataContext as ClickPlayViewModel).RecordImage = controlImages[3];

                //当开始录音时，屏蔽播放按钮
                playImage.IsEnabled = false;
                recordPlayImage.IsEnabled = false;
                speedChangeImage.IsEnabled = false;
                playerSwitchImage.IsEnabled = false;

                // Cleared before RecordAudio, so the next press takes the stop branch even if
                // starting failed.
                flag_Record = false;

                // 修改不可播放按钮图片为透明
                playImage.Opacity = 0.7;
                recordPlayImage.Opacity = 0.7;
                // RecordAudio saves to clickPlayTempPath + "/tmpRecord.wav", the file the replay
                // button looks for.
                RecordAudio();
            }
            else
            {
                //修改录音按钮图片，停止录音
                (this.DataContext as ClickPlayViewModel).RecordImage = controlImages[2];
                // Stopping re-enables all four buttons, restores full opacity, then stops and
                // releases the recorder.
                playImage.IsEnabled = true;
                recordPlayImage.IsEnabled = true;
                speedChangeImage.IsEnabled = true;
                playerSwitchImage.IsEnabled = true;

                // 修改可播放按钮及录音回放按钮图片
                playImage.Opacity = 1;
                recordPlayImage.Opacity = 1;

                // 点击停止录音
                StopRecording();
                // Set after StopRecording, so the next press starts a new recording.
                flag_Record = true;
            }

            // The popup is closed here without changing speedSliderShown.
            if (speedSliderShown)
            {
                shutPlaySpeedChangePopup();
            }
        }

        #endregion
        
        #region recordPlayImage_MouseLeftButtonDown 点击重听录音的事件，执行的方法是判断是否有播放，否则播放并更新按钮

        /// <summary>
        /// 点击重听录音的事件，执行的方法是判断是否有播放，
        /// 否则播放并更新按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void recordPlayImage_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The click is consumed before any state changes.
            e.Handled = true;

            string audioLoc = (this.DataContext as ClickPlayViewModel).Audio_Loc;
            string record_Loc = audioLoc.Substring(0, audioLoc.LastIndexOf("/") + 1) + "tmpRecorder";
            // Same path RecordAudio saves to.
            string recordFile = (this.DataContext as ClickPlayViewModel).clickPlayTempPath + "/tmpRecord.wav";
            
            //去除播放时的录音判断 
            if (flag_BackRecord && File.Exists(recordFile))
            {
                // 屏蔽播放及录音按钮，及其图片状态
                playImage.IsEnabled = false;
                // Playing the recording disables play, record, speed and switch buttons, and dims
                // play and record.
                recordImage.IsEnabled = false;
                speedChangeImage.IsEnabled = false;
                playerSwitchImage.IsEnabled = false;

                playImage.Opacity = 0.7;
                recordImage.Opacity = 0.7;

                //播放录音文件
                recordMedia.Source = new Uri(recordFile);
                // The recording plays through the separate recordMedia element, so the main
                // player's source and position are untouched.
                recordMedia.Play();

                //重听录音按钮可用按钮
                (this.DataContext as ClickPlayViewModel).RecordPlayImage = controlImages[3];

            }
            else
            {
                // The stop branch also runs on a first press with nothing playing. It then only
                // closes recordMedia and reloads the current main source.
                StopPlayBack();

                //更改屏蔽按钮图片状态
                playImage.Opacity = 1;
                recordImage.Opacity = 1;

                //恢复播放及录音按钮
                playImage.IsEnabled = true;
                recordImage.IsEnabled = true;
                speedChangeImage.IsEnabled = true;
                playerSwitchImage.IsEnabled = true;

            }
            // Flips after either branch. After a natural end of the recording the flag is already
            // false, so one press runs the stop branch and the next replays.
            flag_BackRecord = !flag_BackRecord;  // 去除播放时按了接着播放报异常

            // Closes the popup without changing speedSliderShown, like the record handler.
            if (speedSliderShown)
            {
                shutPlaySpeedChangePopup();
            }
        }

        #endregion

        #region playerSwitchImage_MouseLeftButtonDown 切换原唱和伴奏

        /// <summary>
        /// 切换原唱和伴奏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void playerSwitchImage_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Swaps the source between original and accompaniment while keeping the playback
            // position, then plays immediately, without changing flag_Pause or the button icons.
            e.Handled = true;

            // 仅仅需要中断当前播放资源与进度，不重置当前状态资源
            try
            {
                // The position is read before the source changes and reapplied after, so playback
                // continues from the same point.
                TimeSpan pos = mediaPlayer.Position;
                //切换至伴奏，并播放
                if (flag_Switch == 0)
                {
                    (this.DataContext as ClickPlayViewModel).mediaPlayer = (this.DataContext as ClickPlayViewModel).Accompaniment_Loc;
                    // The flag is set only after the new source is assigned.
                    flag_Switch = 1;
                }
                else if (flag_Switch == 1)
                //切换至原唱，播放
                {
                    // 判断是否变速；没有变速文件时回到原音频
                    int speedDial = (int)speedChangeSlider.playSpeed.Value;
                    (this.DataContext as ClickPlayViewModel).mediaPlayer = SpeedChangeFileDict != null ? SpeedChangeFileDict[speedDial] : (this.DataContext as ClickPlayViewModel).Audio_Loc;
                    // A dial with no entry in a non-null map throws on the dictionary read. The
                    // catch swallows it, so flag_Switch stays 1 and the source is not changed.
                    flag_Switch = 0;
                }
                // Reapplies the saved position to the new source.
                mediaPlayer.Position = pos;
                mediaPlayer.Play();
            }
            catch (Exception)
            {
            }

        }

        #endregion

        #region StopPlayBack 录音回听停止操作

        /// <summary>
        /// 录音回听停止操作
        /// </summary>
        private void StopPlayBack()
        {
            // Closes the recording player, then reloads the main source the current switch state
            // calls for. With the original selected and no map entry for the dial, the source
            // stays as it was.
            recordMedia.Stop();
            recordMedia.Close();
            //更改播放器文件，为播放原唱伴奏
            if (flag_Switch == 0)
            {
                // 根据滑动条选择播放音频
                int speedDial = (int)speedChangeSlider.playSpeed.Value;
                if (SpeedChangeFileDict != null && SpeedChangeFileDict.ContainsKey(speedDial))
                {
                    (this.DataContext as ClickPlayViewModel).mediaPlayer = SpeedChangeFileDict[speedDial];
                }
            }
            else if (flag_Switch == 1)
            {
                (this.DataContext as ClickPlayViewModel).mediaPlayer = (this.DataContext as ClickPlayViewModel).Accompaniment_Loc; ;
            }
            (this.DataContext as ClickPlayViewModel).RecordPlayImage = controlImages[4];
        }

        #endregion
        
        #region playSpeed_ValueChanged  变速播放

        /// <summary>
        /// Each slider change first resets playback and the icon to the start, then picks the file
        /// for the new dial.
        /// </summary>
        private void playSpeed_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The event is marked handled before any work runs.
            e.Handled = true;

            try
            {
                ResetClickPlay();
                //  变速播放
                int speedDial = (int)e.NewValue;
                // When the map exists it always holds key 0, so dial 0 also takes this branch and
                // its rate comes from Audio_Loc compared with itself, which is 1.0. The dial-0
                // branch below runs only when the map is null.
                if (SpeedChangeFileDict != null && SpeedChangeFileDict.ContainsKey(speedDial))
                {
                    (this.DataContext as ClickPlayViewModel).mediaPlayer = SpeedChangeFileDict[speedDial];
                    // The rate is recomputed only for dials that have a file. Dial 0 keeps the
                    // previous rate. Reading the durations lets other input run meanwhile, so the
                    // rate is kept only if the slider still stands on this dial.
                    double rate = CalculatePlaySpeed((this.DataContext as ClickPlayViewModel).Audio_Loc, SpeedChangeFileDict[speedDial]);
                    // The slider may have moved while the durations were read, so the rate is kept
                    // only if it still stands on this dial.
                    if ((int)speedChangeSlider.playSpeed.Value == speedDial)
                    {
                        playSpeedRate = rate;
                    }
                }
                else if (speedDial == 0)
                {
                    (this.DataContext as ClickPlayViewModel).mediaPlayer = (this.DataContext as ClickPlayViewModel).Audio_Loc;
                }
                else
                {
                    (this.DataContext as ClickPlayViewModel).mediaPlayer = null;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Any error reported by the recorder stops recording and sets flag_Record so the next
        /// press starts afresh. Button enable states are left as they are.
        /// </summary>
        private void wave_ErrorEvent(Exception e, string error)
        {
            StopRecording();
            flag_Record = true;
            string message = string.Empty;

            // Only an exception message exactly equal to "2" shows the passed error text with a
            // hint to check the audio input device. Any other message shows the
            // other-recording-in-progress text.
            if (string.Equals(e.Message, "2"))
            {
                message = error + " 请检查音频输入设备是否连接好";
            }
            else
            {
                message = "另一个录音正在进行";
            }

            // A Windows Forms message box is used here, unlike the WPF MessageBox used elsewhere.
            System.Windows.Forms.MessageBox.Show(message, "错误信息", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);

        }

        #endregion

        #region RecordAudio  开始录音

        /// <summary>
        /// 开始录音
        /// </summary>
        private void RecordAudio()
        {
            // Every call creates a fresh recorder. The flag is set before any step that can fail.
            try
            {
                flag_IsRecording = true;
                string savedfile = (this.DataContext as ClickPlayViewModel).clickPlayTempPath + "/tmpRecord.wav";
                string tmpfile = (this.DataContext as ClickPlayViewModel).clickPlayTempPath + "/tmp.wav";

                // The temp file and saved file are both under clickPlayTempPath. The saved file is
                // the one replay plays.
                this.wave = new WaveRecord.Wave();

                ((WaveRecord.IWaveRecordInfo)this.wave).RecordQuality = WaveRecord.Quality.Normal;
                // The error handler is attached before Start, so failures reported while starting
                // reach wave_ErrorEvent.
                this.wave.ErrorEvent += new WaveRecord.ErrorEventHandle(this.wave_ErrorEvent);
                ((WaveRecord.IWaveRecordInfo)this.wave).RecordTmpFile = tmpfile;
                ((WaveRecord.IWaveRecordInfo)this.wave).SavedFile = savedfile;
			    // An exception from setup or Start goes to the catch, which releases the recorder
			    // and shows the message.
			    this.wave.Start();

            }
            catch (Exception e)
            {
                // Clears the recorder and flag after a failed start.
                StopRecording();
                System.Windows.Forms.MessageBox.Show(e.Message, "错误信息", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }


        #endregion

        #region StopRecording 停止录音，如果在录音则结束录音

        /// <summary>
        /// 停止录音
        /// </summary>
        private void StopRecording()
        {
            // With no recorder, calling this only clears the flag and restores the record icon.
            if (wave != null)
            {
                wave.Stop();
                wave = null;
            }
            // Cleared whether or not a recorder existed.
            flag_IsRecording = false;
            //如果在录音则结束录音
            (this.DataContext as ClickPlayViewModel).RecordImage = controlImages[2];
        }

        #endregion

        #region audioPlay

        /// <summary>
        /// Toggles playback based on flag_Pause. Playback is refused with a message when the view
        /// model's mediaPlayer path is null, which happens when Audio_Loc is missing or a slider
        /// dial has no file.
        /// </summary>
        private void audioPlay()
        {
            if ((this.DataContext as ClickPlayViewModel).mediaPlayer != null)
            {
                // Play branch: starts audio and the icon timer, shows the pause icon, and disables
                // and dims record and replay. It also blocks replay until the next pause.
                if (!flag_Pause)
                {
                    // Play runs before the icon timer starts, so the first tick already sees a
                    // moving position.
                    mediaPlayer.Play();
                    #region 去除录音回听依赖
                    recordImage.IsEnabled = false;
                    recordPlayImage.IsEnabled = false;
                    (this.DataContext as ClickPlayViewModel).PlayImage = controlImages[1];
                    // 修改不可录音回听按钮图片透明度
                    recordImage.Opacity = 0.7;
                    recordPlayImage.Opacity = 0.7;
                    moveTimer.Start();
                    flag_Pause = true;

                    // 开始播放之后，不可再回听录音
                    flag_BackRecord = false;
                    #endregion
                }
                else
                {
                    // Pause branch: pauses audio, stops the timer, re-enables record and replay,
                    // and arms flag_Record and flag_BackRecord so the next presses start a
                    // recording or replay it.
                    mediaPlayer.Pause();
                    recordImage.IsEnabled = true;
                    recordPlayImage.IsEnabled = true;
                    (this.DataContext as ClickPlayViewModel).PlayImage = controlImages[0];
                    //修改不可非播放状态回听按钮图片透明度
                    recordImage.Opacity = 1;
                    recordPlayImage.Opacity = 1;
                    flag_Pause = false;
                    flag_Record = true;
                    moveTimer.Stop();

                    //  播放停止时恢复录音回听
                    flag_BackRecord = true;
                }
            }
            else
            {
                // Shown when no playable source path is set.
                MessageBox.Show("找不到视频文件！");
            }

        }

        #endregion

        #region 变速播放对键实现方法

        // 变速播放
        public void showPlaySpeedChangePopup()
        {
            // The popup opens only if a host subscribed. It is placed at an offset from this
            // view's Left and Top, with a smaller left offset for style 2.
            if (showClickPlayViewEvent != null)
            {
                if (style == 2)
                {
                    speedChangeSlider.Left = Left + 40;
                }
                else
                {
                    speedChangeSlider.Left = Left + 120;
                }
                speedChangeSlider.Top = Top + 40;
                // Unsubscribing before subscribing keeps the handler attached once, however often
                // the popup is shown.
                speedChangeSlider.playSpeed.ValueChanged -= playSpeed_ValueChanged;
                speedChangeSlider.playSpeed.ValueChanged += new RoutedPropertyChangedEventHandler<double>(playSpeed_ValueChanged);

                // Canvas position is set from the same Left and Top values stored on the slider.
                Canvas.SetTop(speedChangeSlider, speedChangeSlider.Top);
                Canvas.SetLeft(speedChangeSlider, speedChangeSlider.Left);
                showClickPlayViewEvent(this, new ShowClickPlayViewEventArgs(speedChangeSlider));
            }
        }
        /// <summary>
        /// Raises the shut event with the same slider instance. Nothing happens if no host
        /// subscribed.
        /// </summary>
        public void shutPlaySpeedChangePopup()
        {
            if (shutClickPlayViewEvent != null)
            {
                shutClickPlayViewEvent(this, new ShowClickPlayViewEventArgs(speedChangeSlider));
            }
        }
        // 变速播放
        private void speedChangeImage_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Toggles the popup and then the flag, so the flag follows each press of this button.
            if (!speedSliderShown)
            {
                showPlaySpeedChangePopup();
            }
            else
            {
                shutPlaySpeedChangePopup();
            }
            speedSliderShown = !speedSliderShown;
        }

        #endregion

        //音频播放结束后重置播放条件
        #region ResetClickPlay  重新设置录音按钮样式

        /// <summary>
        /// 重新设置录音按钮样式
        /// </summary>
        private void ResetClickPlay()
        {
            // Used after natural end of playback and before each speed change. It returns buttons,
            // icons and the icon position to their idle state, stops and closes the player, then
            // reloads the source for the current switch state.
            flag_Pause = false;
            //重置可用按钮
            playImage.IsEnabled = true;
            recordImage.IsEnabled = true;
            recordPlayImage.IsEnabled = true;
            speedChangeImage.IsEnabled = true;
            playerSwitchImage.IsEnabled = true;
            //重设播放图片，录音回听图片
            (this.DataContext as ClickPlayViewModel).PlayImage = controlImages[0];
            (this.DataContext as ClickPlayViewModel).RecordPlayImage = controlImages[4];
            // The timer stops before the player closes, so no tick reads the position of a closed
            // player.
            moveTimer.Stop();
            mediaPlayer.Stop();
            mediaPlayer.Close();

            flag_Start = false;
            // Puts the icon back at the first entry's start, the same spot set on load.
            if (flag_LRC)
            {
                //播放纹身图移动位置
                iconImage.Margin = new System.Windows.Thickness(list[0].start_pos.X, list[0].start_pos.Y, iconImage.Margin.Right, iconImage.Margin.Bottom);
            }
            // Sets the index back to the first entry.
            ID = 0;

            // 播放器，记录变速播放相关状态        
            if (flag_Switch == 0)
            {
                // 根据滑动条选择播放音频
                int speedDial = (int)speedChangeSlider.playSpeed.Value;
                // Only a dial that is in the map changes the source. Otherwise the current path
                // stays.
                if (SpeedChangeFileDict != null && SpeedChangeFileDict.ContainsKey(speedDial))
                {
                    (this.DataContext as ClickPlayViewModel).mediaPlayer = SpeedChangeFileDict[speedDial];
                }

            }
            else if (flag_Switch == 1)
            {
                (this.DataContext as ClickPlayViewModel).mediaPlayer = (this.DataContext as ClickPlayViewModel).Accompaniment_Loc; ;
            }
        }


        #endregion

        #region CalculatePlaySpeed -- calculate double mediaelement palyer speed.  正常语速时长/变速播放语速时长 = 字幕移动速度/正常字幕移动速度

        /// <summary>
        ///  正常语速时长/变速播放语速时长 = 字幕移动速度/正常字幕移动速度
        /// </summary>
        /// <param name="standAudioFile"></param>
        /// <param name="inputAudioFile"></param>
        /// <returns></returns>
        private double CalculatePlaySpeed(string standAudioFile, string inputAudioFile)
        {
            // Returns the ratio of the original file's duration to the selected file's duration,
            // or 1.0 if either duration cannot be read. For example, 60000 ms / 75000 ms = 0.8, so
            // the icon moves at 0.8 times the normal step.
            double playRate = 1.0d;
            double standPlayLength = 0d;
            double inputPlayLength = 0d;
            bool lengthsKnown = false; // 默认不能获取音频时长
            // GetAudioPlayTime returns -1 when a duration is unknown.
            standPlayLength = GetAudioPlayTime(standAudioFile);
            if (standPlayLength != -1)
            {
                lengthsKnown = true;
            }
            else
            {
                lengthsKnown = false;
            }
            // The second duration is read even if the first failed. The ratio is used only when
            // both are known.
            inputPlayLength = GetAudioPlayTime(inputAudioFile);
            if (lengthsKnown && inputPlayLength != -1)
            {
                lengthsKnown = true;
            }
            else
            {
                lengthsKnown = false;
            }
            if (lengthsKnown) // 如果能够 
            {
                // A zero input duration would give an infinite or NaN rate, since this is double
                // division.
                playRate = standPlayLength / inputPlayLength;
            }

            return playRate;
        }
        // 通过MediaPlayer获取音频时长：时长在媒体打开（MediaOpened）之后才能读到
        private double GetAudioPlayTime(string audioFile)
        {
            // Opens the file in a muted throwaway MediaPlayer and runs a nested dispatcher frame
            // until MediaOpened or MediaFailed ends it. The duration can only be read after the
            // file opens, and other UI input can run during the wait.
            double playLength = 0d;
            MediaPlayer tmpPlayer = new MediaPlayer();
            System.Windows.Threading.DispatcherFrame openFrame = new System.Windows.Threading.DispatcherFrame();
            tmpPlayer.MediaOpened += (s, e) => openFrame.Continue = false;
            tmpPlayer.MediaFailed += (s, e) => openFrame.Continue = false;
            tmpPlayer.Volume = 0;
            tmpPlayer.Open(new Uri(audioFile));
            // Blocks this call while still pumping the dispatcher. Either event handler sets
            // Continue to false, and the frame then returns.
            System.Windows.Threading.Dispatcher.PushFrame(openFrame);
            // A failed or durationless open has no TimeSpan and gives -1. Otherwise the result is
            // in milliseconds.
            if (tmpPlayer.NaturalDuration.HasTimeSpan)
            {
                playLength = tmpPlayer.NaturalDuration.TimeSpan.TotalMilliseconds;

            }
            else
            {
                playLength = -1;
            }
            // The temporary player is stopped and closed so the file is released.
            tmpPlayer.Stop();
            tmpPlayer.Close();
            tmpPlayer = null;

            return playLength;
        }


        #endregion


        #region ReleaseClickPlay  --- 清理之前动态申请分配的操作空间 

        /// <summary>
        /// 清理之前动态申请分配的操作空间 
        /// </summary>
        private void ReleaseClickPlay()
        {
            // Final stop on unload. Exceptions from a player already closed are ignored.
            try
            {
                moveTimer.Stop();
                mediaPlayer.Stop();
                mediaPlayer.Close();

            }
            catch (Exception) { }
        }

        #endregion
        
        #region recordMedia_MediaEnded 录音回听结束结束之后页面元素呈现状态

        /// <summary>
        /// When a replayed recording ends, recordMedia is closed, record and play are re-enabled at
        /// full opacity, and the replay icon returns to idle. flag_BackRecord is still false from
        /// when replay started.
        /// </summary>
        private void recordMedia_MediaEnded(object sender, System.Windows.RoutedEventArgs e)
        {
            recordMedia.Stop();
            recordMedia.Close();

            //解锁按钮及按钮透明度
            recordImage.IsEnabled = true;
            playImage.IsEnabled = true;
            recordImage.Opacity = 1;
            playImage.Opacity = 1;

            (this.DataContext as ClickPlayViewModel).RecordPlayImage = controlImages[4];
        }

        #endregion

    }
}

/*
 * Drives a picture sequence from a thumb on a horizontal track: each node owns a slice of the
 * track (Node_Value times track width), a frame list and optional audio, and the thumb's x picks
 * the frame shown. LoadControl builds nodeMapInfo and nodeForMusic, then with Auto_Play starts
 * delayplay, whose first tick swaps its handler for PlayNode_Tick, which moves the thumb by
 * autoSpeed per tick and walks the nodes. MediaOpened derives interval and speed from each clip's
 * length; MediaEnded advances to the next node. Dragging halts playback, and release picks the
 * node and audio start point from the drop position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CustomControls.Common.CustomEventArgs;
using System.Windows.Media.Imaging;

namespace CustomControls.SlideLine
{
    /// <summary>
    /// SlideLineView.xaml 的交互逻辑
    /// </summary>
    public partial class SlideLineView : CustomControls.Common.CommonBaseView
    {
        #region 变量
        /// <summary>
        /// Timer类实现注意 前提条件： 两个页面播放时间差延迟 时间类 ，nodelist读取赋值完成，关于滚动条
        /// </summary>
        #region Fileds
        private System.Windows.Forms.Timer delayplay = new System.Windows.Forms.Timer();//页面延迟播放计时器
        /// <summary>
        /// Keyed by node index from 0; frame lookup, totalLength and startPointOfAudio all assume
        /// every key from 0 to the node count minus one exists.
        /// </summary>
        private Dictionary<int, nodeInfo> nodeMapInfo = new Dictionary<int, nodeInfo>();
        private bool isMouseLeftButtonDown = false;//鼠标左键按下
        private bool isAutoPlaying = false;//是否自动播放
        /// <summary>
        /// Fraction from 0 to 1 of the current node's audio to start from, set from the drop
        /// position on mouse-up.
        /// </summary>
        private double recordStartPoint = 0.0;//音乐播放开始点
        public Dictionary<int, string> nodeForMusic = new Dictionary<int, string>(); //记录键值（0，nodelist[0]）
        /// <summary>
        /// Pixels the thumb advances on each PlayNode_Tick.
        /// </summary>
        private double autoSpeed;//自动播放速度
        /// <summary>
        /// -1 means no stepped frame yet; PlayNode_Tick pre-increments, so the first stepped frame
        /// is index 0.
        /// </summary>
        private int curImageIndex = -1;//当前播放图片下标
        /// <summary>
        /// True while a node whose Node_Value is 0 plays; such a node has no track length, so its
        /// frames advance one per tick instead of by position.
        /// </summary>
        private bool isSpecialNodeValue = false;//是否为0 需特殊处理因为没有音乐播放
        /// <summary>
        /// Cleared by the first mouse-up while Auto_Play is off, the moment the timer handler is
        /// switched for manual play.
        /// </summary>
        private bool isFirstTouch = true;//第一次手动播放
        private int currentNode = -1; //当前node
        /// <summary>
        /// View width minus thumb width, the farthest the thumb's translate X goes.
        /// </summary>
        private double trackWidth; //缩放实际宽
        public ImageThumbSlider imageThumbSlider;
        #endregion

        #endregion
        public SlideLineView()
        {
            InitializeComponent();
            // The timer starts wired to delayplay_Tick, which serves once as the autoplay start
            // delay; later ticks go to PlayNode_Tick.
            delayplay.Tick += new EventHandler(delayplay_Tick);
        }
        public void SlideLinePLAY()
        {
            // An empty node list leaves playback idle; otherwise node 0 starts without resetting
            // currentNode, which delayplay_Tick sets beforehand.
            int nodeCount = (DataContext as SlideLineViewModel).Model.Node_List.Count;
            if (nodeCount == 0)
            {
                return;
            }
            else
            {
                AutoPlayOneNode(0);
            }
        }
        public void OnLoaded(object sender, RoutedEventArgs e)
        {
            LoadControl(sender, e);
        }
        public override void LoadControl(object sender, RoutedEventArgs e)
        {
            // Each BitmapImage is built only as a check that the name loads; on any exception the
            // error image path is listed instead, so BmpList keeps one entry per name.
            for (int i = 0; i < (DataContext as SlideLineViewModel).Image_Names.Count; i++)
            {
                string imagePath = null;
                try
                {
                    BitmapImage bmp = new BitmapImage(new Uri((DataContext as SlideLineViewModel).Image_Names[i]));
                    imagePath = (DataContext as SlideLineViewModel).Image_Names[i];
                }
                catch (Exception)
                {
                    imagePath = "../Common/Theme/Image/ImageError.png";
                }
                (DataContext as SlideLineViewModel).BmpList.Add(imagePath);
            }

            try
            {
                // Same check for the thumb icon, falling back to the default icon path.
                BitmapImage bmp = new BitmapImage(new Uri((DataContext as SlideLineViewModel).JournalDataPath + (DataContext as SlideLineViewModel).Model.Slider_Icon_Path));
                (DataContext as SlideLineViewModel).iconPath = (DataContext as SlideLineViewModel).JournalDataPath + (DataContext as SlideLineViewModel).Model.Slider_Icon_Path;
            }
            catch (Exception)
            {
                (DataContext as SlideLineViewModel).iconPath = "Theme/SliderLineDefaultIcon.png";
            }

            (DataContext as SlideLineViewModel).ImageSource = (DataContext as SlideLineViewModel).BmpList[0];
            (DataContext as SlideLineViewModel).slideLineView = this;
            title.Text = (DataContext as SlideLineViewModel).Model.Title;
            (DataContext as SlideLineViewModel).InitNodeAudioArray();
            // This must run before trackWidth is computed, since it creates imageThumbSlider whose
            // thumb width is subtracted.
            InitImageThumbSlider();
            InitMarkPointView();
            trackWidth = this.Width - imageThumbSlider.imageThumb.Width;
            for (int i = 0; i < (DataContext as SlideLineViewModel).Node_List.Count; i++)
            {
                // Node_Value is a fraction of the track: 0.5 on a 900-pixel track gives a scope of
                // 450. double.Parse uses the current culture and throws on text it cannot parse,
                // which aborts the load.
                double scope = trackWidth * double.Parse((DataContext as SlideLineViewModel).Model.Node_List[i].Node_Value);
                string[] imageNames = (DataContext as SlideLineViewModel).Model.Node_List[i].Image_Name.Split(',');
                nodeForMusic.Add(i, (DataContext as SlideLineViewModel).JournalDataPath + (DataContext as SlideLineViewModel).Model.Node_List[i].Audio_Path);
                // nodeInfo is a struct, since its fields are assigned without a constructor call;
                // imageNumber counts comma-separated names, and an empty Image_Name still counts
                // as one.
                nodeInfo info;
                info.imageNumber = imageNames.Length;
                info.Scope = scope;
                info.imageSource = new List<string>();
                for (int x = 0; x < imageNames.Length; x++)
                {
                    string framePath = null;
                    try
                    {
                        framePath = (DataContext as SlideLineViewModel).JournalDataPath + (DataContext as SlideLineViewModel).Node_List[i].Image_Directory + "/" + imageNames[x];
                    }
                    catch (Exception)
                    {
                        framePath = "../Common/Theme/Image/ImageError.png";
                    }
                    info.imageSource.Add(framePath);

                }
                // Dictionary.Add throws on a duplicate key, so running this loop again needs
                // nodeMapInfo and nodeForMusic cleared first.
                nodeMapInfo.Add(i, info);
            }

            #region delayplay 部分   
            if ((DataContext as SlideLineViewModel).Model.Auto_Play == true)
            {
                // The cast binds to Delay_Time alone, so fractional seconds are dropped before the
                // multiply: 2.7 gives 2000 ms.
                int delayMs = (int)(DataContext as SlideLineViewModel).Delay_Time * 1000;

                // A WinForms Timer rejects an Interval of zero, so a zero delay becomes 1 ms.
                if (delayMs == 0)
                {
                    delayplay.Interval = 1;
                }
                else
                {
                    delayplay.Interval = (int)(DataContext as SlideLineViewModel).Delay_Time * 1000;
                }
                delayplay.Start();
            }
            #endregion

            base.LoadControl(sender, e);

        }
        public void OnUnloaded(object sender, RoutedEventArgs e)
        {
            UnLoadControl(sender, e);
        }
        public override void UnLoadControl(object sender, RoutedEventArgs e)
        {
            base.UnLoadControl(sender, e);

            // Audio and timer stop before any resource is passed to ResoEncode.
            stopPlayAudio();
            delayplay.Stop();

            bool bBookHasEnDecode = CustomControls.Common.ControlHelper.ExtendModel.EncryptedPluginRes;
            // ResoEncode runs only for image names whose BitmapImage construction succeeds;
            // exceptions are swallowed so one bad file does not stop the rest.
            for (int i = 0; i < (DataContext as SlideLineViewModel).Image_Names.Count; i++)
            {
                try
                {
                    BitmapImage bmp = new BitmapImage(new Uri((DataContext as SlideLineViewModel).Image_Names[i]));
                    //加密
                    CustomControls.Common.EnDecode.ResoEncode((DataContext as SlideLineViewModel).Image_Names[i], bBookHasEnDecode);
                }
                catch (Exception)
                {
                }
            }
            // Each node's audio path goes through ResoEncode the same way, with failures ignored.
            for (int i = 0; i < (DataContext as SlideLineViewModel).Model.Node_List.Count; i++)
            {
                try
                {
                    CustomControls.Common.EnDecode.ResoEncode((DataContext as SlideLineViewModel).JournalDataPath + (DataContext as SlideLineViewModel).Node_List[i].Audio_Path, bBookHasEnDecode);
                }
                catch (Exception)
                {
                }
            }
        }
        public override void ViewStoryboard_Completed(object sender, EventArgs e)
        {
            base.ViewStoryboard_Completed(sender, e);
        }
        /// <summary>
        /// Labels share one grid cell, so each left margin is an absolute offset. The offset
        /// advances by the node's share of all images. For example, trackWidth 900 and 9 images
        /// make labels 100 wide, and a 3-image node advances 300. End labels are pulled back by
        /// half a width.
        /// </summary>
        private void InitMarkPointView()
        {
            double markLeft = 0.0;
            pointGrid.Width = this.Width;
            this.ClipToBounds = true;
            for (int i = 0; i < (DataContext as SlideLineViewModel).Node_List.Count; i++)
            {
                TextBlock markPoint = new TextBlock();
                markPoint.Text = (DataContext as SlideLineViewModel).Node_List[i].Node_Name;
                markPoint.FontSize = 20;
                markPoint.TextAlignment = System.Windows.TextAlignment.Center;
                markPoint.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                markPoint.Width = trackWidth / (DataContext as SlideLineViewModel).BmpList.Count;
                markPoint.Height = 25;

                string[] imageNames = (DataContext as SlideLineViewModel).Node_List[i].Image_Name.Split(',');
                // Offsets follow image counts, not Node_Value, so labels sit on the Scope
                // boundaries only when each node's value equals its share of images.
                markLeft += trackWidth * imageNames.Length / (DataContext as SlideLineViewModel).BmpList.Count;
                if (i == 0)
                {
                    markLeft -= 0.5 * markPoint.Width;
                }
                else if (i == (DataContext as SlideLineViewModel).Node_List.Count - 1)
                {
                    markLeft -= 0.5 * markPoint.Width;
                    markPoint.TextAlignment = System.Windows.TextAlignment.Right;
                }
                // Middle labels start exactly at their node's end offset, with no half-width pull
                // back.
                markPoint.Margin = new Thickness(markLeft, 0, 0, 0);
                pointGrid.Children.Add(markPoint);
            }
        }

        #region 音频 
        private void mediaPlayer_MediaOpened(object sender, RoutedEventArgs e)
        {
            // Only a clip with a known duration sets up pacing; otherwise the timer is left as it
            // is.
            if (mediaPlayer.NaturalDuration.HasTimeSpan)
            {
                // During autoplay every clip starts from its beginning; after a manual drop
                // recordStartPoint keeps the fraction from startPointOfAudio.
                if (isAutoPlaying)    // 自动播放
                {
                    recordStartPoint = 0;
                }
                double durationMs = mediaPlayer.NaturalDuration.TimeSpan.TotalMilliseconds; //获取播放歌曲的总时长 ms为单位 int 转换  
                int wholeDurationMs = (int)durationMs;
                // A zero-valued node has no track length, so the clip time is split evenly over
                // its frames: 12000 ms and 4 frames give a 3000 ms interval, one frame per tick.
                if (double.Parse((DataContext as SlideLineViewModel).Model.Node_List[currentNode].Node_Value) == 0.0)
                {
                    delayplay.Interval = (int)(durationMs / nodeMapInfo[currentNode].imageNumber);
                    curImageIndex = -1;
                    isSpecialNodeValue = true;
                    autoSpeed = 0.0;
                }
                else
                {
                    // Seeks to the drop fraction: 0.25 of a 20000 ms clip starts at 5000 ms.
                    int startMs = (int)(durationMs * recordStartPoint);
                    mediaPlayer.Position = new TimeSpan(0, 0, 0, 0, startMs); //从指定时间位置开始播放
                    delayplay.Interval = 1000;
                    // This width equals trackWidth because the slider is as wide as the view, so
                    // scope matches the node's Scope. With scope 450 and a 20000 ms clip,
                    // autoSpeed is 450 × 1000 / 20000 = 22.5 pixels per one-second tick, crossing
                    // the node as the clip ends.
                    double scope = double.Parse((DataContext as SlideLineViewModel).Model.Node_List[currentNode].Node_Value) * (imageThumbSlider.Width - imageThumbSlider.imageThumb.Width);
                    autoSpeed = scope * ((double)delayplay.Interval / wholeDurationMs);
                }
                delayplay.Start();
            }
        }
        private void mediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            //音频播放结束,进行下一节点音频播放
            mediaPlayer.Stop();
            // Start point, special mode and frame stepping are reset so the next node begins
            // fresh.
            recordStartPoint = 0;
            int nodeCount = (DataContext as SlideLineViewModel).Model.Node_List.Count;
            isSpecialNodeValue = false;
            curImageIndex = -1;
            // currentNode is advanced before the call, so AutoPlayOneNode and the tick handler
            // both see the new node.
            if (currentNode + 1 < nodeCount)
            {
                AutoPlayOneNode(++currentNode);
            }
            else
            {
                // After the last node the timer stops, leaving the thumb where it is.
                delayplay.Stop();
                // The last node's audio has ended, so the page music may play again.
                if ((DataContext as SlideLineViewModel).controlBGMusicEvent != null)
                {
                    (DataContext as SlideLineViewModel).controlBGMusicEvent(this, new ControlBGMusicEventArgs(false));
                }
                return;
            }
        }
        private void playAudio(string filePath)
        {
            // Raises controlBGMusicEvent with true before starting, the same signal
            // AutoPlayOneNode sends while node audio plays; exceptions from setting the source or
            // playing are swallowed.
            if ((DataContext as SlideLineViewModel).controlBGMusicEvent != null)
            {
                (DataContext as SlideLineViewModel).controlBGMusicEvent(this, new ControlBGMusicEventArgs(true));
            }
            mediaPlayer.Stop();
            try
            {
                (DataContext as SlideLineViewModel).MediaPlayerSource = filePath;
                mediaPlayer.Play();
            }
            catch (Exception)
            { }
        }
        private void stopPlayAudio()
        {
            // Closes the player and raises controlBGMusicEvent with false, the signal MediaEnded
            // also sends after the last node.
            mediaPlayer.Stop();
            mediaPlayer.Close();
            if ((DataContext as SlideLineViewModel).controlBGMusicEvent != null)
            {
                (DataContext as SlideLineViewModel).controlBGMusicEvent(this, new ControlBGMusicEventArgs(false));
            }
        }
        #endregion

        #region sliderPanel 动态生成部分

        //生成滑块 初始化参数 赋值滑块参数
        private void InitImageThumbSlider()
        {
            imageThumbSlider = new ImageThumbSlider(DataContext as SlideLineViewModel);
            // The slider spans the full view width, so its usable travel is this width minus the
            // thumb width, the same as trackWidth.
            imageThumbSlider.Width = this.Width;
            BitmapImage icon = new BitmapImage();
            icon.BeginInit();
            // RelativeOrAbsolute lets both the relative default icon path and an absolute journal
            // path load.
            icon.UriSource = new Uri((DataContext as SlideLineViewModel).iconPath, UriKind.RelativeOrAbsolute);
            icon.EndInit();
            imageThumbSlider.imageThumb.Source = icon;
            sliderPanel.Children.Add(imageThumbSlider);
            if ((DataContext as SlideLineViewModel).Show_Slider_Line == false)
            {
                // Hidden keeps the slider's layout space, and playback still moves it.
                imageThumbSlider.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        #endregion

        #region 自动播放部分
        //自动播放开始 (首次和暂停结束都能通过此延迟开始自动播放)
        private void delayplay_Tick(object sender, EventArgs e)
        {
            // Stopping first and swapping handlers makes this a one-time start: every later tick
            // of the same timer goes to PlayNode_Tick, which AutoPlayOneNode and MediaOpened
            // restart with their own intervals.
            delayplay.Stop();
            delayplay.Tick -= delayplay_Tick;
            delayplay.Tick += new EventHandler(PlayNode_Tick);
            isAutoPlaying = true;
            currentNode = 0;
            SlideLinePLAY();
        }
        //自动播放一个节点
        private void AutoPlayOneNode(int nodeIndex)
        {
            string audioPath = (DataContext as SlideLineViewModel).JournalDataPath + (DataContext as SlideLineViewModel).Model.Node_List[nodeIndex].Audio_Path;
            // A node without audio is paced by the timer alone: Scope / (imageNumber × 5) crosses
            // the node in imageNumber × 5 one-second ticks, about five seconds per frame. Scope
            // 450 with 3 frames gives 30 pixels per tick over 15 ticks.
            if ((DataContext as SlideLineViewModel).Model.Node_List[nodeIndex].Audio_Path == null)
            {
                delayplay.Start();
                delayplay.Interval = 1000;
                autoSpeed = (nodeMapInfo[nodeIndex].Scope) / (nodeMapInfo[nodeIndex].imageNumber * 5);
            }
            else
            {
                // The page music pauses while a node's audio plays.
                if ((DataContext as SlideLineViewModel).controlBGMusicEvent != null)
                {
                    (DataContext as SlideLineViewModel).controlBGMusicEvent(this, new ControlBGMusicEventArgs(true));
                }
                // The player is stopped and closed before the new source is set; pacing then comes
                // from MediaOpened.
                mediaPlayer.Stop();
                mediaPlayer.Close();
                (DataContext as SlideLineViewModel).MediaPlayerSource = audioPath;
                mediaPlayer.Play();
            }

            // Resets frame stepping so a zero-valued node begins at its first frame.
            if (curImageIndex != -1)
            {
                curImageIndex = -1;
            }
        }
        //auto播放一个节点事件
        private void PlayNode_Tick(object sender, EventArgs e)
        {
            double destinX = imageThumbSlider.translate.X + autoSpeed;
            if (currentNode + 1 < (DataContext as SlideLineViewModel).Model.Node_List.Count)  //判断是否有之后的页面
            {
                // When the next position passes the right edge of the current node, the next node
                // starts; with Scopes 300 and 600, node 0 ends at 300.
                if (destinX > totalLength(currentNode))
                {
                    // A zero-valued next node switches to frame stepping, since it has no width to
                    // map positions onto.
                    if (double.Parse((DataContext as SlideLineViewModel).Model.Node_List[currentNode + 1].Node_Value) == 0.0)
                    {
                        isSpecialNodeValue = true;
                    }
                    AutoPlayOneNode(++currentNode);
                }
            }
            // The thumb never goes past trackWidth.
            if (destinX > trackWidth)
            {
                imageThumbSlider.translate.X = trackWidth;
            }
            else
            {
                imageThumbSlider.translate.X = destinX;
            }

            // In frame-stepping mode only a zero-valued current node changes the image, one frame
            // per tick; if the mode is on but the node has width, the image stays as it is.
            if (isSpecialNodeValue == true)
            {
                if (double.Parse((DataContext as SlideLineViewModel).Model.Node_List[currentNode].Node_Value) == 0.0)
                {
                    (DataContext as SlideLineViewModel).ImageSource = nodeMapInfo[currentNode].imageSource[++curImageIndex];
                }
            }
            else
            {
                (DataContext as SlideLineViewModel).ImageSource = findImageFromPosition(imageThumbSlider.translate.X);
            }
        }
        private double totalLength(int node)
        {
            // Sums the Scopes of nodes 0 through node to get that node's right edge: Scopes 300
            // and 600 give 300 for node 0 and 900 for node 1.
            double rightEdge = 0.0;
            for (int i = 0; i <= node; i++)
            {
                rightEdge = rightEdge + nodeMapInfo[i].Scope;
            }
            return rightEdge;
        }
        #endregion

        #region 手动播放部分
        //区域鼠标左键按下事件，主要处理滑块时效时间区域,可滑动的区域
        private void gridClick_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            System.Windows.FrameworkElement senderObject = sender as System.Windows.FrameworkElement;
            if (senderObject != null)
            {
                // Capture keeps move and up events coming to this element while the pointer is
                // outside it.
                senderObject.CaptureMouse();
                senderObject.Cursor = Cursors.Hand;
            }
            // Clearing isAutoPlaying makes the next MediaOpened seek to recordStartPoint instead
            // of starting at 0.
            isAutoPlaying = false;
            // Dragging is armed only when the player is enabled; otherwise move does nothing and
            // release only drops capture.
            if (mediaPlayer.IsEnabled)
            {
                mediaPlayer.Stop();
                mediaPlayer.Close();
                isMouseLeftButtonDown = true;
            }
            //判断自动播放
            if ((DataContext as SlideLineViewModel).Auto_Play)
                delayplay.Stop();
        }


        //滑动区域 鼠标移动事件处理 selectionGrid, 尤其要注意这个区域的宽度！！ 且整体设置透明区域 判断滑块对应的音频 image对应关系; int 与double转化问题
        private void gridClick_MouseMove(object sender, MouseEventArgs e)
        {
            e.Handled = true;
            System.Windows.FrameworkElement senderObject = sender as System.Windows.FrameworkElement;
            // Only a drag begun by an armed press moves the thumb.
            if (isMouseLeftButtonDown && senderObject.IsMouseCaptured)
            {
                double currentXInWindow = e.GetPosition(RootGrid).X;
                // The pointer x is clamped to the range 0 to the slider's travel, the same limit
                // as trackWidth.
                if (currentXInWindow < 0)
                {
                    currentXInWindow = 0.0;
                }
                else if (currentXInWindow > imageThumbSlider.Width - imageThumbSlider.imageThumb.Width)
                {
                    currentXInWindow = imageThumbSlider.Width - imageThumbSlider.imageThumb.Width;

                }
                imageThumbSlider.translate.X = currentXInWindow;
                (DataContext as SlideLineViewModel).ImageSource = findImageFromPosition(currentXInWindow);
            }
        }

        private void gridClick_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            if (isMouseLeftButtonDown)
            {
                double currentXInWindow = e.GetPosition(RootGrid).X;
                // Node and fraction come from the raw x, before clamping; startPointOfAudio
                // handles out-of-range values itself and sets currentNode as a side effect.
                recordStartPoint = startPointOfAudio(currentXInWindow);
                if (currentXInWindow < 0)
                {
                    currentXInWindow = 0.0;
                }
                else if (currentXInWindow > imageThumbSlider.Width - imageThumbSlider.imageThumb.Width)
                {
                    currentXInWindow = imageThumbSlider.Width - imageThumbSlider.imageThumb.Width;
                }
                // Dropping on a node with width leaves frame-stepping mode.
                if (isSpecialNodeValue == true && double.Parse((DataContext as SlideLineViewModel).Model.Node_List[currentNode].Node_Value) != 0.0)
                {
                    isSpecialNodeValue = false;
                }
                // The first drop with Auto_Play off always starts node 0 from its beginning at the
                // track start, whatever the drop position, and moves the timer to PlayNode_Tick
                // once, as delayplay_Tick does for autoplay.
                if (isFirstTouch && !(DataContext as SlideLineViewModel).Auto_Play)
                {
                    recordStartPoint = 0;
                    currentNode = 0;
                    currentXInWindow = 0;
                    //第一次手动播放 播放第一页音频文件 从头播放
                    delayplay.Stop();
                    delayplay.Tick -= delayplay_Tick;
                    delayplay.Tick += new EventHandler(PlayNode_Tick);
                    isFirstTouch = false;
                }
                (DataContext as SlideLineViewModel).MediaPlayerSource = nodeForMusic[currentNode];
                (DataContext as SlideLineViewModel).ImageSource = findImageFromPosition(currentXInWindow);
                imageThumbSlider.translate.X = currentXInWindow;
                // A node without audio gets the same timer pacing as in AutoPlayOneNode and starts
                // at 0; otherwise playback resumes and MediaOpened, when it fires for the new
                // source, seeks to recordStartPoint.
                if ((DataContext as SlideLineViewModel).Model.Node_List[currentNode].Audio_Path == null)
                {
                    delayplay.Start();
                    delayplay.Interval = 1000;
                    autoSpeed = (nodeMapInfo[currentNode].Scope) / (nodeMapInfo[currentNode].imageNumber * 5);
                    mediaPlayer.Stop();
                    mediaPlayer.Close();
                    recordStartPoint = 0;
                }
                else
                {
                    mediaPlayer.Play();
                }
                isMouseLeftButtonDown = false;
            }
            // Capture is released on every button release, even when no drag was armed.
            System.Windows.FrameworkElement senderObject = sender as System.Windows.FrameworkElement;
            senderObject.ReleaseMouseCapture();
            senderObject.Cursor = null;
        }

        #region 滑块滑动与页面显示函数

        private string findImageFromPosition(double currentX)
        {
            // The track ends map to the first frame of node 0 and the last frame of the last node.
            if (currentX <= 0)
            {
                return nodeMapInfo[0].imageSource[0];
            }
            else if (currentX >= trackWidth)
            {
                int count = (DataContext as SlideLineViewModel).Node_List.Count;
                return nodeMapInfo[count - 1].imageSource[nodeMapInfo[count - 1].imageNumber - 1];
            }
            else
            {
                string framePath = null;
                // Walks the nodes, subtracting each Scope until x falls inside one. Scopes 300 (3
                // frames) and 600 (6 frames) with x 450: node 0 is passed, x becomes 150, and node
                // 1 gives frame 150 × 6 / 600 = 1.
                for (int i = 0; i < nodeMapInfo.Count; i++)
                {
                    if (currentX <= nodeMapInfo[i].Scope)
                    {
                        int frameIndex = (int)(currentX * nodeMapInfo[i].imageNumber / nodeMapInfo[i].Scope);
                        // x exactly on a node's end yields an index equal to the frame count, so
                        // it is pulled back to the last frame.
                        if (frameIndex == nodeMapInfo[i].imageSource.Count)
                        {
                            frameIndex--;
                        }
                        framePath = nodeMapInfo[i].imageSource[frameIndex];
                        break;
                    }
                    currentX = currentX - nodeMapInfo[i].Scope;
                }
                // framePath stays null when x lies past the sum of all Scopes but below
                // trackWidth, which happens when the Node_Values add up to less than 1.
                return framePath;
            }
        }
        private double startPointOfAudio(double currentX)
        {
            // Returns the fraction of the chosen node's audio to start from and sets currentNode
            // as a side effect.
            if (currentX <= 0)
            {
                currentNode = 0;
                return 0.0;
            }
            else if (currentX >= this.Width)
            {
                // x at or past the view width maps to the end of the last node.
                currentNode = nodeMapInfo.Count - 1;
                return 1.0;
            }
            else
            {

                // x beyond every Scope keeps these defaults: last node, fraction 1.0.
                double fraction = 1.0;
                currentNode = nodeMapInfo.Count - 1;
                for (int i = 0; i < nodeMapInfo.Count; i++)
                {

                    // Same walk as findImageFromPosition: Scopes 300 and 600 with x 450 give node
                    // 1 and fraction 150 / 600 = 0.25.
                    if (currentX <= nodeMapInfo[i].Scope)
                    {
                        currentNode = i;
                        fraction = currentX / nodeMapInfo[i].Scope;
                        break;
                    }
                    currentX = currentX - nodeMapInfo[i].Scope;

                }
                return fraction;
            }
        }
        #endregion
        #endregion

    }
}

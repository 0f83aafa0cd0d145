/*
 * Builds a recorder control that plays an accompaniment through mediaPlayer while WaveRecord
 * writes the microphone to a timestamped .wav file in the view model's recorderTempPath, and
 * replays saved takes through recordMedia. LoadControl prepares the percussion grid, the speed and
 * tone dictionaries and their slider panel, and removes toolbar icons whose content is absent.
 * Panels are shown one at a time through ShowRecorderView and the host events. flag_Recording,
 * playingRecord and shownView are the shared state that the record, playback and panel handlers
 * check before acting. UnLoadControl shuts any panel, stops recording, closes the players and then
 * encodes every resource file the control used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using CustomControls.Common;
using CustomControls.Common.CustomEventArgs;

namespace CustomControls.Recorder
{
    /// <summary>
    /// RecorderView.xaml 的交互逻辑  录音机：跟着伴奏录音，回听录音，打击乐，变速变调
    /// </summary>
    public partial class RecorderView : CommonBaseView
    {
        /// <summary>
        /// 弹出面板（设置、滑块、打击乐、录音列表）由宿主放到页面上；背景音乐由宿主暂停/恢复
        /// </summary>
        public EventHandler<ShowRecorderViewEventArgs> showRecorderViewEvent;
        /// <summary>
        /// Raised with the panel being removed; ShutRecorderView clears shownView even when no
        /// handler is attached.
        /// </summary>
        public EventHandler<ShowRecorderViewEventArgs> shutRecorderViewEvent;
        /// <summary>
        /// Raised with true when the accompaniment or a saved take starts and with false when it
        /// stops; nothing is sent while no handler is attached.
        /// </summary>
        public EventHandler<ControlBGMusicEventArgs> controlBGMusicEvent;

        /// <summary>
        /// A new Wave is created for each recorded segment and set to null when it stops, so a
        /// non-null value means a segment is being written.
        /// </summary>
        private WaveRecord.IWaveControl wave;
        bool flag_Recording = false;// 是否正在录音
        string playingRecord;// 正在回听的录音文件，null 为没有回听

        // Dictionary<变速/变调角标，音频文件>，0 为伴奏原文件；没有该类文件时为 null
        private Dictionary<int, string> speedChangeDic;
        private Dictionary<int, string> toneChangeDic;

        // 变速变调同时存在时用 RECSetView，只有一种时用 RECSliderView
        private RECSetView setView;
        /// <summary>
        /// At most one of setView and sliderView is created; when neither list is given both stay
        /// null and the speed icon is removed from controlTips, so no panel click can reach a null
        /// view.
        /// </summary>
        private RECSliderView sliderView;
        private RECPerGridView perGridView;
        /// <summary>
        /// Created once in LoadControl; its content is rebuilt each time the record list is opened.
        /// </summary>
        private RECRecGridView recGridView;
        private CommonBaseView shownView;// 当前弹出的面板

        public RecorderView()
        {
            InitializeComponent();
        }

        #region 加载

        public void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.LoadControl(sender, e);
        }

        public override void LoadControl(object sender, RoutedEventArgs e)
        {
            // The DataContext must already be a RecorderViewModel; with anything else the cast
            // gives null and the first assignment throws.
            RecorderViewModel vm = this.DataContext as RecorderViewModel;

            vm.BackgroundImage = "../Recorder/Theme/Image/Background.png";
            vm.RecordButtonImage = "../ClickPlay/Theme/Image/Record.png";
            vm.PauseButtonImage = "../ClickPlay/Theme/Image/P_Pause.png";
            // The record/pause button starts in the record state; StartRecording and StopRecording
            // swap it between the two image paths.
            vm.RecordOrPauseButtonImage = vm.RecordButtonImage;
            vm.StopButtonImage = "../ClickPlay/Theme/Image/R_Stop.png";
            vm.RecordListButtonImage = "../Recorder/Theme/Image/RecordList.png";
            vm.PercussionListButtonImage = "../Recorder/Theme/Image/PercussionList.png";
            vm.SpeedChangeImage = "../ClickPlay/Theme/Image/SpeedChange.png";

            if (vm.Accompaniment_Loc != null)
            {
                // accompanimentPath is also written into slot 0 of each change dictionary, so it
                // has to be set here, before InitChangeFilesDict runs below.
                vm.accompanimentPath = vm.JournalDataPath + vm.Accompaniment_Loc;
                vm.MediaSource = new Uri(vm.accompanimentPath, UriKind.RelativeOrAbsolute);
            }

            // 打击乐：每个打击乐一个 PercussionView，每行四个
            if (vm.Percussion_List != null && vm.Percussion_List.Count > 0)
            {
                perGridView = new RECPerGridView();
                for (int i = 0; i < vm.Percussion_List.Count; i++)
                {
                    // Columns stop at four, and a new row starts at each multiple of four. With
                    // six items, i = 0 to 3 add four columns and i = 0 and 4 add two rows, so item
                    // 5 lands at row 1, column 1.
                    if (i < 4)
                    {
                        perGridView.rootGrid.ColumnDefinitions.Add(new ColumnDefinition());
                    }
                    if (i % 4 == 0)
                    {
                        perGridView.rootGrid.RowDefinitions.Add(new RowDefinition());
                    }
                    PercussionView percussion = new PercussionView();
                    percussion.Visibility = Visibility.Visible;
                    percussion.IsEnabled = true;
                    percussion.ToolTip = vm.Percussion_List[i].Percussion_Name;
                    string image = vm.JournalDataPath + vm.Percussion_List[i].Percussion_Image_Path;
                    // 图片不存在时使用系统错误图片
                    if (!File.Exists(image))
                    {
                        // A packaged error image replaces a missing percussion picture, so the
                        // grid cell still shows something clickable.
                        image = "pack://application:,,,/CustomControls;component/src/Common/Theme/Image/ImageError.png";
                    }
                    percussion.percussionImage.Source = new BitmapImage(new Uri(image));
                    percussion.mediaPlayer.Source = new Uri(vm.JournalDataPath + vm.Percussion_List[i].Percussion_Audio_Path, UriKind.RelativeOrAbsolute);
                    // Each close button closes whatever panel is shown, which while the grid is
                    // open is the grid itself.
                    percussion.CloseButton.Click += new RoutedEventHandler(percussionCloseButton_Click);
                    Grid.SetRow(percussion, i / 4);
                    Grid.SetColumn(percussion, i % 4);
                    perGridView.rootGrid.Children.Add(percussion);
                }
            }
            else
            {
                // With no percussion list the icon is removed and perGridView stays null;
                // UnLoadControl relies on that null to skip the percussion players.
                controlTips.Children.Remove(percussionListImage);
            }

            // 变速、变调
            speedChangeDic = InitChangeFilesDict(vm.Modified_Speed_Audio_name, vm.Modified_Speed_Folder_Loc);
            toneChangeDic = InitChangeFilesDict(vm.Modified_Tone_Audio_name, vm.Modified_Tone_Folder_Loc);
            if (speedChangeDic != null && toneChangeDic != null)
            {
                setView = new RECSetView(speedChangeDic, toneChangeDic);
                setView.speedChangeSlider.playSpeed.ValueChanged += new RoutedPropertyChangedEventHandler<double>(speedSlider_ValueChanged);
                setView.toneChangeSlider.playSpeed.ValueChanged += new RoutedPropertyChangedEventHandler<double>(toneSlider_ValueChanged);
            }
            else if (speedChangeDic != null)
            {
                // The second argument is 0 with the speed list and 1 with the tone list, matching
                // the handler attached on the next line.
                sliderView = new RECSliderView(speedChangeDic, 0);
                sliderView.slider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(speedSlider_ValueChanged);
            }
            else if (toneChangeDic != null)
            {
                sliderView = new RECSliderView(toneChangeDic, 1);
                sliderView.slider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(toneSlider_ValueChanged);
            }
            else
            {
                controlTips.Children.Remove(speedChangeImage);
            }

            recGridView = new RECRecGridView();

            base.LoadControl(sender, e);
        }

        /// <summary>
        /// 文件名为逗号分隔的列表。角标为扩展名（四个字符）前的两个字符，如 "song_02.mp3" 为 2，
        /// "song_-1.mp3" 为 -1；有一个读不出或重复时，按列表顺序编为 1, 2, 3...（同 ClickPlayView）。
        /// </summary>
        private Dictionary<int, string> InitChangeFilesDict(string names, string folder)
        {
            // A null name list means this kind of change is absent, and LoadControl builds no
            // panel for it.
            if (names == null)
                return null;

            RecorderViewModel vm = this.DataContext as RecorderViewModel;
            string[] fileArr = names.Split(',');
            Dictionary<int, string> dic = new Dictionary<int, string>();
            try
            {
                for (int i = 0; i < fileArr.Length; i++)
                {
                    // Takes the two characters before the last four, which are the extension and
                    // its dot. For "a_10.wav", Length 8 gives Substring(2, 2) = "10", which is
                    // dial 10. A name shorter than six characters makes Substring throw and falls
                    // into the numbering below.
                    int dial = Int32.Parse(fileArr[i].Substring(fileArr[i].Length - 6, 2));
                    dic.Add(dial, vm.JournalDataPath + folder + "/" + fileArr[i]);
                }
            }
            catch (Exception)
            {
                // Clear drops the dials parsed so far, so the sequential numbering cannot collide
                // with them.
                dic.Clear();
                for (int i = 0; i < fileArr.Length; i++)
                {
                    dic.Add(i + 1, vm.JournalDataPath + folder + "/" + fileArr[i]);
                }
            }
            // 原伴奏
            dic[0] = vm.accompanimentPath;
            // Slot 0 was set with the indexer rather than Add, so a list file whose dial parsed as
            // 0 is replaced by the original accompaniment instead of throwing.
            return dic;
        }

        #endregion

        #region 卸载 释放并加密资源

        public void OnUnloaded(object sender, RoutedEventArgs e)
        {
            this.UnLoadControl(sender, e);
        }

        public override void UnLoadControl(object sender, RoutedEventArgs e)
        {
            // Base unloading runs first. The recorder then shuts its panel, ends recording and
            // closes both players, so their files are released before encoding.
            base.UnLoadControl(sender, e);
            RecorderViewModel vm = this.DataContext as RecorderViewModel;

            ShutRecorderView();
            if (flag_Recording)
            {
                StopRecording();
            }
            // 先关闭播放器，释放文件后再加密
            mediaPlayer.Stop();
            mediaPlayer.Close();
            recordMedia.Stop();
            recordMedia.Close();

            // The same plugin-wide encryption flag is passed to ResoEncode for every file below.
            bool isEncrypted = ControlHelper.ExtendModel.EncryptedPluginRes;

            if (vm.Accompaniment_Loc != null)
            {
                EnDecode.ResoEncode(vm.JournalDataPath + vm.Accompaniment_Loc, isEncrypted);
            }
            if (perGridView != null)
            {
                // Percussion players are closed before their audio files are encoded, as is done
                // for the main players above.
                foreach (PercussionView percussion in perGridView.rootGrid.Children)
                {
                    percussion.mediaPlayer.Close();
                }
                // The listed image path is encoded even when the error image was shown for it at
                // load.
                for (int i = 0; i < vm.Percussion_List.Count; i++)
                {
                    EnDecode.ResoEncode(vm.JournalDataPath + vm.Percussion_List[i].Percussion_Image_Path, isEncrypted);
                    EnDecode.ResoEncode(vm.JournalDataPath + vm.Percussion_List[i].Percussion_Audio_Path, isEncrypted);
                }
            }
            EncodeChangeFiles(vm.Modified_Speed_Audio_name, vm.Modified_Speed_Folder_Loc, isEncrypted);
            EncodeChangeFiles(vm.Modified_Tone_Audio_name, vm.Modified_Tone_Folder_Loc, isEncrypted);
        }

        // 与 ControlHelper 解密变速、变调文件的方式相同
        private void EncodeChangeFiles(string names, string folder, bool isEncrypted)
        {
            // Builds the same paths as InitChangeFilesDict, but a listed file that does not exist
            // is skipped rather than passed to the encoder.
            if (names != null)
            {
                string[] nameArray = names.Split(',');
                for (int i = 0; i < nameArray.Length; i++)
                {
                    string fileLoc = (this.DataContext as RecorderViewModel).JournalDataPath + folder + "/" + nameArray[i];
                    if (File.Exists(fileLoc))
                    {
                        EnDecode.ResoEncode(fileLoc, isEncrypted);
                    }
                }
            }
        }

        #endregion

        #region 录音

        /// <summary>
        /// 录音/暂停：开始时伴奏与录音一起开始；暂停时伴奏暂停，这一段录音保存为一个文件，再按从暂停处接着录下一段
        /// </summary>
        private void recordOrPauseImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            if (!flag_Recording)
            {
                StartRecording();
            }
            else
            {
                // Pause keeps the accompaniment position, so the next StartRecording continues
                // from here while a new Wave writes the next segment to its own file.
                mediaPlayer.Pause();
                StopRecording();
                ControlBGMusic(false);
            }
        }

        private void stopImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            StopAll();
        }

        private void StartRecording()
        {
            RecorderViewModel vm = this.DataContext as RecorderViewModel;
            // Any saved take is stopped first, so recordMedia and the accompaniment never play
            // together.
            StopPlayBack();
            // 打击乐可以留着跟着敲
            if (shownView != perGridView)
            {
                ShutRecorderView();
            }

            // The flag is set before the Wave starts; if Start throws, StopAll in the catch resets
            // it along with the buttons.
            flag_Recording = true;
            vm.RecordOrPauseButtonImage = vm.PauseButtonImage;
            // 录音时不可回听、变速
            recordListImage.IsEnabled = false;
            speedChangeImage.IsEnabled = false;
            recordListImage.Opacity = 0.7;
            speedChangeImage.Opacity = 0.7;

            mediaPlayer.Play();
            ControlBGMusic(true);
            try
            {
                // A fresh recorder for each segment. All segments share the same temporary file
                // name, and the saved file is named by the start time to the second in
                // yyyyMMdd_HHmmss form.
                this.wave = new WaveRecord.Wave();
                ((WaveRecord.IWaveRecordInfo)this.wave).RecordQuality = WaveRecord.Quality.Normal;
                this.wave.ErrorEvent += new WaveRecord.ErrorEventHandle(this.wave_ErrorEvent);
                ((WaveRecord.IWaveRecordInfo)this.wave).RecordTmpFile = vm.recorderTempPath + "\\record.tmp";
                ((WaveRecord.IWaveRecordInfo)this.wave).SavedFile = vm.recorderTempPath + "\\" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".wav";
                this.wave.Start();
            }
            catch (Exception ex)
            {
                // StopAll restores the flag, button images, accompaniment and background music
                // before the message is shown.
                StopAll();
                System.Windows.Forms.MessageBox.Show(ex.Message, "错误信息", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// 结束录音，录音文件保存到 recorderTempPath
        /// </summary>
        private void StopRecording()
        {
            RecorderViewModel vm = this.DataContext as RecorderViewModel;
            if (wave != null)
            {
                wave.Stop();
                wave = null;
            }
            // Clearing the flag re-enables the record list and speed icons that StartRecording
            // disabled.
            flag_Recording = false;
            vm.RecordOrPauseButtonImage = vm.RecordButtonImage;
            recordListImage.IsEnabled = true;
            speedChangeImage.IsEnabled = true;
            recordListImage.Opacity = 1;
            speedChangeImage.Opacity = 1;
        }

        /// <summary>
        /// 停止录音、伴奏和回听，伴奏回到开头
        /// </summary>
        private void StopAll()
        {
            // The Wave is stopped first, then the accompaniment is rewound by Stop and any
            // playback ends.
            StopRecording();
            mediaPlayer.Stop();
            StopPlayBack();
            ControlBGMusic(false);
        }

        private void wave_ErrorEvent(Exception e, string error)
        {
            StopAll();
            string message = string.Empty;
            // 错误码 "2" 为音频输入设备的问题
            if (string.Equals(e.Message, "2"))
            {
                // The error text from the recorder is shown, followed by a request to check the
                // input device.
                message = error + " 请检查音频输入设备是否连接好";
            }
            else
            {
                // Any code other than "2" is reported as another recording already in progress.
                message = "另一个录音正在进行";
            }
            System.Windows.Forms.MessageBox.Show(message, "错误信息", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        }

        private void mediaPlayer_MediaEnded(object sender, RoutedEventArgs e)
        {
            // 伴奏结束，录音随之结束
            StopAll();
        }

        private void ControlBGMusic(bool otherAudioPlaying)
        {
            // Without a host handler the background music is left as it is.
            if (this.controlBGMusicEvent != null)
            {
                this.controlBGMusicEvent(this, new ControlBGMusicEventArgs(otherAudioPlaying));
            }
        }

        #endregion

        #region 录音列表 回听

        private void recordListImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            // 每次打开时重新列出临时目录中的录音
            RecorderViewModel vm = this.DataContext as RecorderViewModel;
            StackPanel list = new StackPanel();
            // recorderTempPath must exist, or Directory.GetFiles throws and no list is shown.
            foreach (string file in Directory.GetFiles(vm.recorderTempPath, "*.wav"))
            {
                TextBlock item = new TextBlock();
                item.Text = Path.GetFileNameWithoutExtension(file);
                // The Tag keeps the full path, while only the bare file name is displayed.
                item.Tag = file;
                item.Margin = new Thickness(8, 4, 8, 4);
                item.MouseLeftButtonDown += new MouseButtonEventHandler(recordItem_MouseLeftButtonDown);
                list.Children.Add(item);
            }
            recGridView.rootGrid.Children.Clear();
            recGridView.rootGrid.Children.Add(list);
            ShowRecorderView(recGridView);
        }

        /// <summary>
        /// 点击一条录音回听，再点同一条停止
        /// </summary>
        private void recordItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            string file = (sender as TextBlock).Tag as string;
            // The comparison happens before StopPlayBack clears playingRecord. Clicking the take
            // that is playing only stops it, while clicking another take switches to it.
            bool isPlaying = string.Equals(file, playingRecord);
            StopPlayBack();
            if (isPlaying)
            {
                ControlBGMusic(false);
                return;
            }
            // 暂停中的伴奏回到开头
            mediaPlayer.Stop();
            // The accompaniment has been stopped above, so only the chosen take is heard.
            recordMedia.Source = new Uri(file);
            recordMedia.Play();
            playingRecord = file;
            ControlBGMusic(true);
        }

        private void recordMedia_MediaEnded(object sender, RoutedEventArgs e)
        {
            StopPlayBack();
            ControlBGMusic(false);
        }

        private void StopPlayBack()
        {
            recordMedia.Stop();
            recordMedia.Close();
            // Resetting playingRecord to null lets the next click on any item start playback.
            playingRecord = null;
        }

        #endregion

        #region 打击乐

        private void percussionListImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            ShowRecorderView(perGridView);
        }

        private void percussionCloseButton_Click(object sender, RoutedEventArgs e)
        {
            ShutRecorderView();
        }

        #endregion

        #region 变速变调

        private void speedChangeImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            // setView exists only when both speed and tone lists are present; otherwise the single
            // slider panel is shown.
            if (setView != null)
            {
                ShowRecorderView(setView);
            }
            else
            {
                ShowRecorderView(sliderView);
            }
        }

        private void speedSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider value is truncated to an int, so 1.7 selects dial 1; a dial with no file
            // is ignored.
            ChangeAccompaniment(speedChangeDic, (int)e.NewValue);
        }

        private void toneSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ChangeAccompaniment(toneChangeDic, (int)e.NewValue);
        }

        /// <summary>
        /// 换成所选角标的伴奏，从头开始；没有该角标的文件时不变
        /// </summary>
        private void ChangeAccompaniment(Dictionary<int, string> changeDic, int dial)
        {
            if (changeDic.ContainsKey(dial))
            {
                // Recording and playback stop before the source changes, so the new accompaniment
                // starts from its beginning with nothing running.
                StopAll();
                (this.DataContext as RecorderViewModel).MediaSource = new Uri(changeDic[dial], UriKind.RelativeOrAbsolute);
            }
        }

        #endregion

        #region 弹出面板

        /// <summary>
        /// 在控件下方弹出面板；再点同一个按钮收起。同一时间只弹出一个
        /// </summary>
        private void ShowRecorderView(CommonBaseView view)
        {
            // The shown panel is captured before ShutRecorderView clears shownView, so a second
            // click on the same button only closes that panel.
            CommonBaseView lastView = shownView;
            ShutRecorderView();
            // Without a host handler nothing is shown and shownView stays null.
            if (lastView == view || showRecorderViewEvent == null)
            {
                return;
            }
            view.Visibility = Visibility.Visible;
            view.IsEnabled = true;
            view.Left = this.Left;
            // The panel sits directly under the control: at Top 100 with Height 60 it goes to Top
            // 160, and ZIndex 100 keeps it above page content.
            view.Top = this.Top + this.Height;
            Canvas.SetLeft(view, view.Left);
            Canvas.SetTop(view, view.Top);
            Panel.SetZIndex(view, 100);
            showRecorderViewEvent(this, new ShowRecorderViewEventArgs(view));
            shownView = view;
        }

        private void ShutRecorderView()
        {
            // The host removes the panel; shownView is cleared either way.
            if (shownView != null && shutRecorderViewEvent != null)
            {
                shutRecorderViewEvent(this, new ShowRecorderViewEventArgs(shownView));
            }
            shownView = null;
        }

        #endregion
    }
}

/*
 * A click-to-play audio button that works through the AudioViewModel in its DataContext. On load
 * it builds the play and pause icon paths from JournalDataPath, lets the view model prepare the
 * MediaElement, and starts a 200 ms timer that turns the playback position into a bar height and a
 * pie angle. Each of the three animation hooks starts a one-shot delay timer that hands the player
 * to the view model's AutoPlay, and clicks go to MouseLeftDownCommand. On unload both timers and
 * the player stop, and the audio and icon files go to EnDecode.ResoEncode. When the media ends, it
 * either loops or rewinds and resets the play state.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using CustomControls.Common;
using CustomControls.Common.CustomEventArgs;

namespace CustomControls.Audio
{
    /// <summary>
    /// 音频按钮：点击播放/暂停（AudioViewModel.MouseLeftDownCommand），条形或圆形进度，
    /// 延迟自动播放，循环播放。
    /// </summary>
    public partial class AudioView : CommonBaseView
    {
        /// <summary>
        /// 按播放位置更新 BarHeight 和 PieAngle
        /// </summary>
        private DispatcherTimer progressTimer = new DispatcherTimer();

        /// <summary>
        /// 载入动画结束后等待 Delay_Time 秒再自动播放
        /// </summary>
        private DispatcherTimer delayplay = new DispatcherTimer();

        /// <summary>
        /// Both timers get their Tick handlers once, here. delayplay's interval is set in
        /// AfterAnimation each time, because it reads Delay_Time from the view model.
        /// </summary>
        public AudioView()
        {
            InitializeComponent();
            // buttonPanel 最后加入，位于图标和进度之上
            this.RootGrid.Children.Add(this.buttonPanel);
            // At 200 ms the progress is refreshed five times a second, which is often enough for a
            // smooth bar or pie.
            progressTimer.Interval = TimeSpan.FromMilliseconds(200);
            progressTimer.Tick += progressTimer_Tick;
            delayplay.Tick += delayplay_Tick;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.LoadControl(sender, e);
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            this.UnLoadControl(sender, e);
        }

        public override void LoadControl(object sender, RoutedEventArgs e)
        {
            // Precondition: DataContext must already be an AudioViewModel, or vm is null and the
            // next access throws.
            AudioViewModel vm = this.DataContext as AudioViewModel;
            // 播放、暂停图标取自模型；音频文件不存在时 InitPlay 再把两者换成错误图
            if (vm.Play_Icon != null)
            {
                // The paths are joined by plain string concatenation, with no separator inserted
                // between JournalDataPath and the icon name.
                vm.playbmp = vm.JournalDataPath + vm.Play_Icon;
            }
            if (vm.Pause_Icon != null)
            {
                vm.pausebmp = vm.JournalDataPath + vm.Pause_Icon;
            }
            // playbmp and pausebmp are set before this call, so InitPlay can still replace them.
            // Progress ticks start only after the player has been handed over.
            vm.InitPlay(this.mediaPlayer);
            progressTimer.Start();
            base.LoadControl(sender, e);
        }

        /// <summary>
        /// 停止播放，把 ControlHelper 解密的音频和图标重新加密
        /// </summary>
        public override void UnLoadControl(object sender, RoutedEventArgs e)
        {
            // The timers are stopped before the player is closed, so no progress tick or delayed
            // AutoPlay runs against a closed player.
            base.UnLoadControl(sender, e);
            progressTimer.Stop();
            delayplay.Stop();
            mediaPlayer.Stop();
            // The player is closed before the audio file is handed to EnDecode below.
            mediaPlayer.Close();
            AudioViewModel vm = this.DataContext as AudioViewModel;
            // The same EncryptedPluginRes flag is passed unchanged to every ResoEncode call.
            bool Isdecode = ControlHelper.ExtendModel.EncryptedPluginRes;
            if (vm.Pause_Icon != null)
            {
                EnDecode.ResoEncode(vm.JournalDataPath + vm.Pause_Icon, Isdecode);
            }
            if (vm.Play_Icon != null)
            {
                EnDecode.ResoEncode(vm.JournalDataPath + vm.Play_Icon, Isdecode);
            }
            EnDecode.ResoEncode(vm.JournalDataPath + vm.Audio_Path, Isdecode);
        }

        /// <summary>
        /// All three animation hooks go to AfterAnimation. The delay therefore starts whether the
        /// control appears with no animation, after its load animation or after its click
        /// animation.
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

        /// <summary>
        /// 控件显示后开始延迟计时；是否真的播放由 AutoPlay 按 Auto_Play 决定
        /// </summary>
        private void AfterAnimation()
        {
            // Delay_Time is in seconds. For example, 1.5 gives a 1500 ms interval.
            delayplay.Interval = TimeSpan.FromSeconds((this.DataContext as AudioViewModel).Delay_Time);
            delayplay.Start();
        }

        private void delayplay_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timer one-shot, so AutoPlay runs once for each
            // AfterAnimation.
            delayplay.Stop();
            (this.DataContext as AudioViewModel).AutoPlay(this.mediaPlayer);
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // 点击只属于本控件，不再传给页面
            e.Handled = true;
            (this.DataContext as AudioViewModel).MouseLeftDownCommand.Execute(this.mediaPlayer);
        }

        private void progressTimer_Tick(object sender, EventArgs e)
        {
            AudioViewModel vm = this.DataContext as AudioViewModel;
            // 媒体打开前没有时长，进度保持不变
            if (mediaPlayer.NaturalDuration.HasTimeSpan && mediaPlayer.NaturalDuration.TimeSpan.TotalMilliseconds > 0)
            {
                // Example: at 30 s of a 120 s file, rate is 0.25. With ActualHeight 80 this gives
                // BarHeight 20 and PieAngle 90.
                double rate = mediaPlayer.Position.TotalMilliseconds / mediaPlayer.NaturalDuration.TimeSpan.TotalMilliseconds;
                vm.BarHeight = this.ActualHeight * rate;
                vm.PieAngle = 360 * rate;
            }
        }

        /// <summary>
        /// 循环时从头再播；否则回到开头暂停，换回播放图标，恢复背景音乐
        /// </summary>
        private void OnMediaEnded(object sender, RoutedEventArgs e)
        {
            AudioViewModel vm = this.DataContext as AudioViewModel;
            // The player rewinds in both branches, so a looped or stopped file starts again from
            // 0.
            mediaPlayer.Position = new TimeSpan(0);
            if (vm.Play_Loop)
            {
                mediaPlayer.Play();
            }
            else
            {
                mediaPlayer.Pause();
                vm.IsPlaying = false;
                vm.Play_Image = vm.playbmp;
                vm.controlBGMusicEvent(this, new ControlBGMusicEventArgs(false));
            }
        }
    }
}

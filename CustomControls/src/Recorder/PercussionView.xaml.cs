/*
 * Pressing the image stops and then plays the media player, so the sound restarts. The press is
 * marked handled so it goes no further.
 */
using System.Windows.Controls;
using System.Windows;
using CustomControls.Common;



namespace CustomControls.Recorder
{
    public partial class PercussionView : CommonBaseView
    {
        public PercussionView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 点击图片，从头播放打击乐的声音
        /// </summary>
        private void percussionImage_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            e.Handled = true;
            mediaPlayer.Stop();
            mediaPlayer.Play();
        }
    }
}

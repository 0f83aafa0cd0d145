/*
 * Plays a sequence of frames from the view model with optional audio, timed by two Windows Forms
 * timers. delayplay waits one second, then starts the audio and hands over to autodelay, which
 * steps frames through ShowNextFrame. Loaded builds BmpList, putting an error image in place of
 * any path that does not load, and sets the first frame and the audio source. Unloaded stops the
 * timers and the player and re-encodes the resources. Clicking the image restarts the audio and
 * the sequence from frame 1.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using CustomControls.Common;
using System.Windows.Forms;

namespace CustomControls.ELF
{
    /// <summary>
    /// ELFView.xaml 的交互逻辑
    /// </summary>
    public partial class ELFView : CommonBaseView
    {
        private bool isMediaPlaying = false;

        /// <summary>
        /// Windows Forms timers raise Tick on the UI thread, so the handlers can touch the view
        /// model and mediaPlayer directly.
        /// </summary>
        private Timer delayplay = new Timer();
        private Timer autodelay = new Timer();

        ELFViewModel viewModel;
        public ELFView()
        {
            InitializeComponent();

            delayplay.Tick += new EventHandler(delayplay_Completed);
            delayplay.Interval = 1000;

            autodelay.Interval=5000;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            viewModel = this.DataContext as ELFViewModel;

            for (int i = 0; i < viewModel.Image_Names.Count; i++)
            {
                string imagePath = null;

                try
                {
                    // Built only to test that the path loads; any exception swaps in the error
                    // image.
                    BitmapImage bm = new BitmapImage(new System.Uri(viewModel.Image_Names[i]));
                    imagePath = viewModel.Image_Names[i];
                }
                catch (System.Exception)
                {
                    imagePath = "../Common/Theme/Image/ImageError.png";
                }

                viewModel.BmpList.Add(imagePath);
            }

            // Image_Names must not be empty on the first load, or BmpList has no entry 0.
            viewModel.ImageSource = viewModel.BmpList[0];

            viewModel.MPlayerSource = viewModel.Audio_Loc;

            autodelay.Tick += new EventHandler(autodelay_Completed);          

            if (viewModel.Auto_Play)
            {
                if (viewModel.Delay_Time > 0)
                {
                    autodelay.Interval = (int)(viewModel.Delay_Time * 1000);
                }
                delayplay.Enabled = true;
                delayplay.Start();
            }
            // The frame interval is 1000 / Speed ms in integer division, for example Speed 4 gives
            // 250 ms. Speed must be between 1 and 1000, since 0 divides by zero and the timer
            // rejects an interval below 1.
            autodelay.Interval = 1000 / viewModel.Speed;
            viewModel.ELFview = this;

            base.LoadControl(sender, e);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            UnLoadControl(sender, e);
            // Loaded starts the auto-play delay again and adds the Tick handler again.
            delayplay.Stop();
            autodelay.Stop();
            autodelay.Tick -= new EventHandler(autodelay_Completed);
            if (viewModel.Audio_Loc != null)
            {
                mediaPlayer.Stop();
                mediaPlayer.Close();
                this.RootGrid.Children.Remove(mediaPlayer);
            }

            // Images and audio are re-encoded after use when the plugin resources are marked
            // encrypted; the logo is handled separately whenever Logo_Loc is set.
            if (CustomControls.Common.ControlHelper.ExtendModel.EncryptedPluginRes)
            {
                for (int i = 0; i < viewModel.Image_Names.Count; i++)
                {
                    EnDecode.ResEncode(viewModel.Image_Names[i]);
                }

                if (viewModel.Audio_Loc != null)
                {
                    EnDecode.ResEncode(viewModel.Audio_Loc);
                }
            }
            if (viewModel.Model.Logo_Loc != null)
            {
                EnDecode.ResoEncode(viewModel.JournalDataPath + viewModel.Model.Logo_Loc, CustomControls.Common.ControlHelper.ExtendModel.EncryptedLogo);
            }
        }

        private void mediaPlayer_MediaEnded(object sender, RoutedEventArgs e)
        {
            viewModel.IsPlaying = false;
            isMediaPlaying=false;
        }

        private void delayplay_Completed(object sender, EventArgs e)
        {
            // Runs once per start, stopping itself before switching to frame stepping.
            delayplay.Stop();
            delayplay.Enabled = false;

            autodelay.Enabled = true;
            autodelay.Start();

            if (mediaPlayer.Source != null)
            {
                mediaPlayer.Play();
                isMediaPlaying = true;
            }                      
        }

        private void autodelay_Completed(object sender, EventArgs e)
        {
            viewModel.ShowNextFrame();

            // Stepping stops when a step lands on frame 1 with no audio playing; while audio
            // plays, the frames keep looping until MediaEnded clears isMediaPlaying.
            if (viewModel.curPicIndex == 1 && isMediaPlaying == false)
            {
                autodelay.Stop();
                autodelay.Enabled = false;
            }
        }

        private void image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (mediaPlayer.Source != null)
            {
                mediaPlayer.Stop();
                mediaPlayer.Play();
            }

            // Resets to frame 1 and rearms the one-second delay, whose Tick restarts autodelay.
            viewModel.curPicIndex = 1;
            delayplay.Enabled = true;
            delayplay.Start();
        }
    }

}

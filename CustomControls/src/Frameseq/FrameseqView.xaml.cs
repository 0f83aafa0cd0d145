/*
 * Shows a FrameseqViewModel's images one after another on a WinForms timer. LoadControl fills
 * BmpList with each image path, or an error image where a path fails to load, then shows the first
 * and places the logo. After any animation hook, AfterAnimation starts the timer if the view is
 * visible and Auto_Play is on. Each tick advances a frame and reschedules at 1000/Speed ms.
 * Unloading stops the timer and passes the logo and, when configured, the image files to the
 * EnDecode encode calls. DataContext must be a FrameseqViewModel throughout.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows;
using System.Windows.Media;
using GalaSoft.MvvmLight.Messaging;
using CustomControls.Core;
using CustomControls.Common;
namespace CustomControls.Frameseq
{
    public partial class FrameseqView : CustomControls.Common.CommonBaseView
    {
        public FrameseqView()
        {
            InitializeComponent();
            RootGrid.Children.Add(buttonPanel);
            // The same handler serves both the initial delay and every later frame step.
            delayplay.Tick += new EventHandler(delayplay_Completed);
            Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.NotificationMessage>(this, (nm) =>
            {
            }

                );
        }


        /// <summary>
        /// One timer does two jobs: first it waits Delay_Time, then it steps frames, with Interval
        /// changed between them.
        /// </summary>
        private System.Windows.Forms.Timer delayplay = new System.Windows.Forms.Timer();

        int delaytime;
        /// <summary>
        /// Only incremented, never reset, so the logo is hidden only on the first tick in this
        /// view's lifetime.
        /// </summary>
        int tickCount = 0;
        public void FrameseqPLAY()
        {
            // Delay_Time is taken in seconds. For example 1.5 becomes 1500 ms.
            delaytime = (int)((this.DataContext as FrameseqViewModel).Model.Delay_Time * 1000);
            if (delaytime == 0)
            {
                // Forms.Timer rejects an Interval of zero or less, so a zero delay becomes 1 ms.
                delaytime = 1;
            }
            delayplay.Interval = delaytime;
            delayplay.Start();
        }

        #region 布局辅助代码
        public void OnLoaded(Object sender, RoutedEventArgs e)
        {
            LoadControl(sender,e);
        }
        public override void LoadControl(object sender, RoutedEventArgs e)
        {
            // Needs at least one image name. An empty Image_Names list makes the later BmpList[0]
            // throw.
            for (int index = 0; index < (this.DataContext as FrameseqViewModel).Image_Names.Count; index++)
            {               
                String imagePath=null;
                try {
                     // The BitmapImage is built only to test that the path forms a loadable Uri.
                     // The path string, not the bitmap, is what goes into BmpList.
                     var bitmapImage = new BitmapImage(new Uri((this.DataContext as FrameseqViewModel).Image_Names[index]));
                     imagePath = (this.DataContext as FrameseqViewModel).Image_Names[index];
                }
                catch(Exception)
                {
                    // Any failure for one image substitutes the error image, so BmpList stays the
                    // same length as Image_Names.
                    imagePath = "../Common/Theme/Image/ImageError.png";
                }
                (this.DataContext as FrameseqViewModel).BmpList.Add(imagePath);                         
            }

            (this.DataContext as FrameseqViewModel).ImageSource = (this.DataContext as FrameseqViewModel).BmpList[0];
            (this.DataContext as FrameseqViewModel).fraview = this;
            LogoModel.SetLogoPos((this.DataContext as FrameseqViewModel).JournalDataPath, this, logoimg);

            base.LoadControl(sender,e);            
        }


        public override void ViewStoryboard_Completed(object sender, EventArgs e)
        {
            base.ViewStoryboard_Completed(sender, e);
        }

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


        public void AfterAnimation() 
        {
            // Both the view being visible and Auto_Play are required. Otherwise the sequence never
            // starts on its own.
            if(this.Visibility==System.Windows.Visibility.Visible&&(this.DataContext as FrameseqViewModel).Model.Auto_Play==true)
            {
                FrameseqPLAY();
            }
        }

        public void OnUnloaded(Object sender, RoutedEventArgs e)
        {
            UnLoadControl(sender, e);
        }

        public override void UnLoadControl(object sender, RoutedEventArgs e)
        {
       
            base.UnLoadControl(sender, e);

            // Stops any pending delay or frame step before the resources are handed to EnDecode.
            delayplay.Stop();

            // The EncryptedLogo flag is passed along with the logo path rather than deciding
            // whether the call is made.
            bool encrypted=ControlHelper.ExtendModel.EncryptedLogo;

            if ((this.DataContext as FrameseqViewModel).Model.Logo_Loc != null)
            {
                //加密
                EnDecode.ResoEncode((this.DataContext as FrameseqViewModel).JournalDataPath + (this.DataContext as FrameseqViewModel).Model.Logo_Loc, encrypted);

            }          


            //资源文件的加密
            if (ControlHelper.ExtendModel.EncryptedPluginRes)
            {
                for (int i = 0; i < (this.DataContext as FrameseqViewModel).Image_Names.Count; i++)
                {

                    // Runs only when EncryptedPluginRes is set. Each original Image_Names path is
                    // handed to ResEncode, not the BmpList path.
                    EnDecode.ResEncode((this.DataContext as FrameseqViewModel).Image_Names[i]);

                }
            }
        }
        #endregion

        private void delayplay_Completed(object sender, EventArgs e)
        {
            tickCount++;
            if (tickCount == 1)
            {
                logoimg.Visibility = System.Windows.Visibility.Collapsed;                
            }
            // Stopping and re-enabling applies the new Interval from the next tick. A Speed of 0
            // leaves the timer stopped, which ends the sequence.
            delayplay.Stop();
            if ((this.DataContext as FrameseqViewModel).Speed!=0)
            {
                (this.DataContext as FrameseqViewModel).ShowNextFrame();   
                // Speed is frames per second with integer division. For example 4 gives 250 ms.
                // Speed must stay within 1 to 1000 for the result to be a valid positive Interval.
                delayplay.Interval = 1000/(this.DataContext as FrameseqViewModel).Speed;
                delayplay.Enabled = true;
            }
        }

        /// <summary>
        /// The logo and the frame image forward the same press to the view model, so a press on
        /// either acts alike.
        /// </summary>
        private void logoimg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (this.DataContext as FrameseqViewModel).OnMouseLeftButtonDown(e);
        }

        /// <summary>
        /// A tap or the start of a swipe on the frames.
        /// </summary>
        private void image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (this.DataContext as FrameseqViewModel).OnMouseLeftButtonDown(e);
        }

        private void image_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            (this.DataContext as FrameseqViewModel).OnMouseMove(e);
        }
     
    }
}

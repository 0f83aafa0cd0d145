/*
 * Code-behind for a slide view whose SlideViewModel supplies image and audio lists. On load it
 * places the button panel, resets the slide index, decodes the audio files in place and shows the
 * first main and text images. On unload it shuts down the view model and encodes the audio and
 * image files again. Resizing scales the viewbox to the canvas width, keeps its aspect ratio,
 * centres it vertically and rebuilds the scrolling animation. The view model's Start runs only
 * after the view's storyboard completes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CustomControls.Common;
using CustomControls.Core;
using System.Resources;
using System.Windows.Media.Animation;
using System.IO;
using System.Windows.Threading;

namespace CustomControls.Slide
{
    /// <summary>
    /// Interaction logic for UserControl1.xaml
    /// </summary>
    public partial class MainImageView : CommonBaseView
    {
        public MainImageView()
        {

            InitializeComponent();
            // canvas is created by InitializeComponent, so the panel can only be added after that
            // call.
            this.canvas.Children.Add(this.buttonPanel);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.LoadControl(sender, e);

        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            this.UnLoadControl(sender, e);
        }

        /// <summary>
        /// Start runs after the base completion handling, so the slides begin only once the view's
        /// storyboard ends.
        /// </summary>
        public override void ViewStoryboard_Completed(object sender, EventArgs e)
        {
            base.ViewStoryboard_Completed(sender, e);
            (this.DataContext as SlideViewModel).Start();
        }

        public override void LoadControl(object sender, RoutedEventArgs e)
        {
            SlideViewModel vmodel = this.DataContext as SlideViewModel;
            // The panel sits 50 units left of the viewbox's right edge, so a ViewboxWidth of 800
            // puts it at 750. The resize button is hidden for this view.
            Canvas.SetLeft(this.buttonPanel, vmodel.ViewboxWidth - 50);
            this.buttonPanel.resizeButton.Visibility = System.Windows.Visibility.Collapsed;
            vmodel.CurShowNo = 0;
            // Audio is decoded in place only when EncryptedPluginRes is set, and files that do not
            // exist are skipped.
            bool Isdecode = ControlHelper.ExtendModel.EncryptedPluginRes;
            foreach (String wavpath in (this.DataContext as SlideViewModel).Audio_Loc_List)
            {
                if (File.Exists(wavpath))
                {
                    EnDecode.ResoDecode(wavpath, Isdecode);
                }
            }
            // The count is checked on Main_Img_List but the image is taken from mainbmplist, so
            // the two lists must hold matching entries; the same holds for the text lists.
            if (vmodel.Main_Img_List.Count != 0)
            {
                vmodel.CurMainImage = vmodel.mainbmplist[0];
            }
            if (vmodel.Txt_Img_List.Count != 0)
            {
                vmodel.CurTxtImage = vmodel.txtbmplist[0];
            }

            base.LoadControl(sender, e);
            
        }

        public override void UnLoadControl(object sender, RoutedEventArgs e)
        {
            // base runs first, then the view model is flagged as unloaded and uninitialised before
            // its files are encoded again.
            base.UnLoadControl(sender, e);
            (this.DataContext as SlideViewModel).Unload = true;
            (this.DataContext as SlideViewModel).UnInit();
            bool Isdecode = ControlHelper.ExtendModel.EncryptedPluginRes;
            foreach (String wavpath in (this.DataContext as SlideViewModel).Audio_Loc_List)
            {
                if (File.Exists(wavpath))
                {
                    EnDecode.ResoEncode(wavpath, Isdecode);
                }
            }
            // MAIN_IMG paths are comma-separated, so "img/a.png,img/b.png" gives two encode calls
            // on JournalDataPath plus each part. TEXT_IMG has one path, and any other type encodes
            // both Image_Path and Highlight_Path. Unlike the audio loop, no existence check is
            // made here.
            for (int i = 0; i < (this.DataContext as SlideViewModel).Model.Img_Obj_Array.Count; i++)
            {
                if ((this.DataContext as SlideViewModel).Model.Img_Obj_Array[i].Type == SlideType.MAIN_IMG)
                {
                    String[] picarray = (this.DataContext as SlideViewModel).Model.Img_Obj_Array[i].Image_Path.Split(',');
                    for (int j = 0; j < picarray.Length; j++)
                    {
                        EnDecode.ResoEncode((this.DataContext as SlideViewModel).JournalDataPath + picarray[j], Isdecode);
                    }
                }
                else if ((this.DataContext as SlideViewModel).Model.Img_Obj_Array[i].Type == SlideType.TEXT_IMG)
                {
                    EnDecode.ResoEncode((this.DataContext as SlideViewModel).JournalDataPath + (this.DataContext as SlideViewModel).Model.Img_Obj_Array[i].Image_Path, Isdecode);
                }
                else
                {
                    EnDecode.ResoEncode((this.DataContext as SlideViewModel).JournalDataPath + (this.DataContext as SlideViewModel).Model.Img_Obj_Array[i].Image_Path, Isdecode);
                    EnDecode.ResoEncode((this.DataContext as SlideViewModel).JournalDataPath + (this.DataContext as SlideViewModel).Model.Img_Obj_Array[i].Highlight_Path, Isdecode);
                }
            }
        }

        private void CommonBaseView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            MainImageView view = (sender as MainImageView);
            Canvas.SetLeft(this.buttonPanel, view.canvas.ActualWidth - 50);
            SlideViewModel vmodel = this.DataContext as SlideViewModel;
            // Both viewbox dimensions are scaled by one factor to fill the canvas width: width
            // 800, height 600 and canvas width 1200 give scale 1.5 and a 1200 by 900 viewbox. The
            // leftover height is split evenly, so a view height of 1000 puts clipcanvas at 50.
            double scale = view.canvas.ActualWidth / vmodel.ViewboxWidth;
            vmodel.ViewboxWidth = vmodel.ViewboxWidth * scale;
            vmodel.ViewboxHeight = vmodel.ViewboxHeight * scale;
            double height = view.ActualHeight - vmodel.ViewboxHeight;
            Canvas.SetTop(this.clipcanvas, height / 2);
            Canvas.SetTop(this.viewbox, 0);
            Canvas.SetTop(this.copyViewbox, 0);
            //如果要求滚屏,则动态改变动画参数

            if (vmodel.sb.Children.Count > 0 && vmodel.Slide_Smooth)
            {
                (this.DataContext as SlideViewModel).ResetAnimation();
            }
        }

        public override void resizeButton_Click(object sender, EventArgs e)
        {
            base.resizeButton_Click(sender, e);
            // FullScreenState is read after the base handling: the background is black in full
            // screen and transparent otherwise.
            if (this.FullScreenState)
            {
                
                    (this.DataContext as SlideViewModel).BackgroundBrush = System.Windows.Media.Brushes.Black;
                
            }
            else
            {
                
                    (this.DataContext as SlideViewModel).BackgroundBrush = System.Windows.Media.Brushes.Transparent;
                
            }
        }
    }
}

/*
 * Builds a voting form from the VotingViewModel in its DataContext. Each load clears the panels,
 * then creates one clickable check image and one text block per Vote_Content entry, sized from the
 * view model's bounding box. Clicks toggle the images and adjust the matching votedata count, as a
 * single or multiple choice depending on Multi_Check. Button_Click clears the result grid, resets
 * MarginMove and returns every box to unchecked with a zero count.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using GalaSoft.MvvmLight.Messaging;
using CustomControls.Common;

namespace CustomControls.Voting
{
    public partial class VotingView : CustomControls.Common.CommonBaseView
    {
        public VotingView()
        {
            this.InitializeComponent();
            rootgrid.Children.Add(buttonPanel);
            Messenger.Default.Register<NotificationMessage>(this, (nm) => { });
        }
   
        /// <summary>
        /// itemCount and voteimg are set by VotingPLAY and read by both click handlers, so neither
        /// handler may run before a load.
        /// </summary>
        private int itemCount;
        private System.Windows.Controls.Image[] voteimg;
        public void OnLoaded(Object sender, RoutedEventArgs e)
        {
             this.LoadControl(sender, e);
        }
        /// <summary>
        /// The form is built before the base LoadControl is called.
        /// </summary>
        public override void LoadControl(object sender, RoutedEventArgs e)
        {
            VotingPLAY();
            base.LoadControl(sender, e);
        }

        public override void ViewStoryboard_Completed(object sender, EventArgs e)
        {
            base.ViewStoryboard_Completed(sender, e);
        }
        public void OnUnloaded(object sender, RoutedEventArgs e)
        {
            this.UnLoadControl(sender, e);
        }
        /// <summary>
        /// Unloading does nothing, and the base UnLoadControl is not called.
        /// </summary>
        public override void UnLoadControl(object sender, RoutedEventArgs e)
        {

        }

        //投票内容播放
        public void VotingPLAY() 
        {
            // A second load builds the boxes, items and result chart anew.
            panel1.Children.Clear();
            panel2.Children.Clear();
            grid1.Children.Clear();
            //设置itemnumber的值
            itemCount = (this.DataContext as VotingViewModel).Model.Vote_Content.Count;
            //初始化数组，设置数组长度
            (this.DataContext as VotingViewModel).votedata = new uint[itemCount];
            // The results already cast stay through a second load.
            if ((this.DataContext as VotingViewModel).voteresdata == null)
            {
                (this.DataContext as VotingViewModel).voteresdata = new uint[itemCount];
            }
            // votedata, voteresdata and voteimg get one slot per Vote_Content entry, so the same
            // index refers to the same option in each. With no entries, itemHeights.Min() throws.
            voteimg = new Image[itemCount];
            int fontSize=0;         
            double margin=0;
            //内容高度数组，存储每个选项的真实高度
            double[] itemHeights = new double[itemCount];

            //投票选项内容
            System.Windows.Rect bounds = (this.DataContext as VotingViewModel).Bound_Box;
            double width = bounds.Width;
            double height = (this.DataContext as VotingViewModel).Bound_Box.Height;
            // Inside a PanimView at 144 DPI the box is halved in both directions, so 800 by 600
            // becomes 400 by 300. GetSize then receives 70% of the result.
            if (this.ParentControl is Panim.PanimView)
            {
                if (Common.MainMsg.maindpi == 144)
                {
                    width /= 2;
                    height /= 2;
                }
            }
            (this.DataContext as VotingViewModel).GetSize(width * 0.7, height * 0.7, out fontSize, out margin, out itemHeights);

            //选项内容高度最小值
            double minItemHeight = itemHeights.Min();

            //投选项框view
            for (int i = 0; i < itemCount; i++)
            {
                voteimg[i] = new Image();
                string uncheckedIcon = "Theme\\Image\\button.png";
                voteimg[i].Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(uncheckedIcon, UriKind.Relative));
                voteimg[i].Tag = false;
                (this.DataContext as VotingViewModel).votedata[i] = 0;
                // A box is a tenth of the width but never larger than the shortest item height.
                // For example, width 400 with item heights 30 and 50 gives a 30 by 30 box rather
                // than 40 by 40.
                voteimg[i].Width = width / 10;
                if(voteimg[i].Width>minItemHeight)
                {
                    voteimg[i].Width=minItemHeight;
                }
                voteimg[i].Height = voteimg[i].Width;
                //投票框与item对应上下居中
                if (i == 0)
                {
                    // The top offset centres the box on its item. The first item starts at margin
                    // / 2, and each later one follows every earlier item height plus one margin.
                    // With margin 10, heights 30 and 50 and a box of 30, box 0 gets 5 + 15 - 15 =
                    // 5 and box 1 gets 5 + 30 + 10 + 25 - 15 = 55.
                    voteimg[i].Margin = new Thickness(0,margin / 2 + itemHeights[i] / 2 - voteimg[i].Height / 2, 0, 0);
                }
                else {
                    double top=margin / 2;
                    for (int j = 0; j < i; j++) {
                        top = top + itemHeights[j] + margin;
                    }
                    voteimg[i].Margin = new Thickness(0, top + itemHeights[i] / 2 - voteimg[i].Height / 2, 0, 0);
                }

                // The name carries the index after the seven-character "voteimg" prefix.
                // ChangeVoteImage cuts the prefix off to learn which option was clicked.
                voteimg[i].Name = "voteimg" + i.ToString();
                voteimg[i].VerticalAlignment = VerticalAlignment.Top;
                voteimg[i].HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                panel1.Children.Add(voteimg[i]);
                voteimg[i].MouseLeftButtonDown += ChangeVoteImage;

                TextBlock voteitem = new TextBlock();
                voteitem.Text = (this.DataContext as VotingViewModel).Model.Vote_Content[i].Vote_Item;
                voteitem.TextWrapping = System.Windows.TextWrapping.Wrap;
                voteitem.FontSize = fontSize;
                voteitem.Height = itemHeights[i];
                voteitem.Foreground = (this.DataContext as VotingViewModel).Font_Color;
                voteitem.FontFamily = new System.Windows.Media.FontFamily("Times New Roman");
                // The first text block gets margin / 2 above it and each later one gets margin,
                // the same spacing the box offsets assume.
                if (i == 0)
                {
                    voteitem.Margin = new Thickness(0, margin / 2, 0, 0);
                }
                else
                {
                    voteitem.Margin = new Thickness(0, margin, 0, 0);
                }
                panel2.Children.Add(voteitem);
            }
        }
        //点击一个投票框
        private void ChangeVoteImage(object sender, EventArgs e)
        {
            (e as System.Windows.Input.MouseEventArgs).Handled = true;

            string uncheckedIcon = "Theme\\Image\\button.png";
            string checkedIcon = "Theme\\Image\\buttoned.png";
            Image clickedImage = sender as Image;
            // Tag holds the box's checked state, so a false Tag means this click checks it.
            if (false == (bool)clickedImage.Tag)
            {
                (sender as Image).Tag = true;

                //单选投票
                if (!(this.DataContext as VotingViewModel).Model.Multi_Check)
                {
                    // Single choice: the clicked option gets the checked icon and its count goes
                    // up by one. Every other option is unchecked and its count is reset to 0.
                    for (int i = 0; i < itemCount; i++)
                    {
                        if ((sender as Image).Name.Substring(7, (sender as Image).Name.Length - 7) == i.ToString())
                        {
                            voteimg[i].Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(checkedIcon, UriKind.Relative));
                            (this.DataContext as VotingViewModel).votedata[i] += 1;
                        }
                        else
                        {
                            voteimg[i].Tag = false;
                            voteimg[i].Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(uncheckedIcon, UriKind.Relative));
                            (this.DataContext as VotingViewModel).votedata[i] = 0;
                        }
                    }
                }
                //多选投票
                else
                {
                    (sender as Image).Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(checkedIcon, UriKind.RelativeOrAbsolute));
                    // Multiple choice: only the clicked option is checked and counted, and the
                    // others keep their state.
                    for (int i = 0; i < itemCount; i++)
                    {
                        if ((sender as Image).Name.Substring(7, (sender as Image).Name.Length - 7) == i.ToString())
                        {
                            (this.DataContext as VotingViewModel).votedata[i] += 1;
                        }
                    }
                }
            }
            else
            {
                (sender as Image).Tag = false;
                (sender as Image).Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(uncheckedIcon, UriKind.RelativeOrAbsolute));
                // A box reaches this branch only while checked, and checking raised its count from
                // 0 to 1. Unchecking therefore returns it to 0.
                for (int i = 0; i < itemCount; i++)
                {
                    if ((sender as Image).Name.Substring(7, (sender as Image).Name.Length - 7) == i.ToString())
                    {
                        (this.DataContext as VotingViewModel).votedata[i] -= 1;
                    }
                }
            }
            
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            grid1.Children.Clear();
            (this.DataContext as VotingViewModel).MarginMove = "0,0,0,0";
            //初始化投票框到初始态
            string uncheckedIcon = "Theme\\Image\\button.png";
            // Only the current selections are reset; voteresdata keeps its results.
            for (int i = 0; i < itemCount; i++)
            {
                voteimg[i].Tag = false;
                voteimg[i].Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(uncheckedIcon, UriKind.RelativeOrAbsolute));
                (this.DataContext as VotingViewModel).votedata[i] = 0;
            }
        }
    }
}

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using CustomControls.Common;

namespace CustomControls.MagicPic
{
    /// <summary>
    /// 魔法图片：背景图上 Element_Num 个元素沿 Animation_Path 漂浮；GATHER 时点击把元素聚到点击处，
    /// 随后再散开（DISPERSE 由各元素自己响应点击）。
    /// </summary>
    public partial class MagicPicView : CommonBaseView
    {
        /// <summary>
        /// Ends a gathering just before the one-second gather move would complete and restart.
        /// </summary>
        private DispatcherTimer gatherTimer = new DispatcherTimer();

        public MagicPicView()
        {
            InitializeComponent();
            gatherTimer.Interval = new TimeSpan(0, 0, 0, 0, 900);
            gatherTimer.Tick += new EventHandler(gatherTimer_Tick);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.LoadControl(sender, e);
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            this.UnLoadControl(sender, e);
        }

        /// <summary>
        /// Shows the background and makes the pieces. Each piece gets its random size, path and
        /// timing from InitControl before it joins the canvas, where its Loaded trigger starts it.
        /// </summary>
        public override void LoadControl(object sender, RoutedEventArgs e)
        {
            MagicPicViewModel vm = this.DataContext as MagicPicViewModel;
            vm.magicbmp = new BitmapImage(new Uri(vm.JournalDataPath + vm.Model.Image_Loc));
            vm.Image_Loc = vm.magicbmp;
            vm.elementbmp = vm.JournalDataPath + vm.Model.Element_Loc;
            vm.Element_Loc = vm.elementbmp;

            BitmapImage element = new BitmapImage(new Uri(vm.Element_Loc));
            for (int i = 0; i < vm.Element_Num; i++)
            {
                EleImageControl ele = new EleImageControl();
                Image image = new Image();
                image.Source = element;
                ele.eleImage.Child = image;
                Size eleSize;
                if (ele.InitControl(vm, this.eleCanvas, out eleSize) == 0)
                {
                    // Out of sight until its delayed path begins and moves it.
                    ele.renderTranslateTransform.X = -10000;
                    this.eleCanvas.Children.Add(ele);
                }
            }
            base.LoadControl(sender, e);
        }

        /// <summary>
        /// Stops the pieces and encodes again the two images ControlHelper decoded.
        /// </summary>
        public override void UnLoadControl(object sender, RoutedEventArgs e)
        {
            base.UnLoadControl(sender, e);
            gatherTimer.Stop();
            foreach (EleImageControl ele in this.eleCanvas.Children)
            {
                ele.StopStoryboards();
            }
            this.eleCanvas.Children.Clear();

            MagicPicViewModel vm = this.DataContext as MagicPicViewModel;
            bool flag_Encry = ControlHelper.ExtendModel.EncryptedPluginRes;
            EnDecode.ResoEncode(vm.JournalDataPath + vm.Model.Image_Loc, flag_Encry);
            EnDecode.ResoEncode(vm.JournalDataPath + vm.Model.Element_Loc, flag_Encry);
        }

        /// <summary>
        /// With GATHER, every piece flies to the tapped point. The preview event also sees taps on
        /// a piece, which handles its own MouseLeftButtonUp.
        /// </summary>
        private void eleCanvas_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if ((this.DataContext as MagicPicViewModel).Interaction_Style != enumInteractionStyle.GATHER)
            {
                return;
            }
            e.Handled = true;
            Point pt = e.GetPosition(this.eleCanvas);
            foreach (EleImageControl ele in this.eleCanvas.Children)
            {
                ele.GatheringPoint = pt;
                ele._isCollecting = true;
                ele.ChangeAnimationPathForGather(pt);
            }
            gatherTimer.Stop();
            gatherTimer.Start();
        }

        /// <summary>
        /// After the gathering the pieces drift off again from where they are.
        /// </summary>
        private void gatherTimer_Tick(object sender, EventArgs e)
        {
            gatherTimer.Stop();
            foreach (EleImageControl ele in this.eleCanvas.Children)
            {
                ele._isCollecting = false;
                ele._isCollectingFinished = true;
                ele.ResetAnimationPathAfterGathering(ele.GetCurrentPosition());
            }
        }
    }
}

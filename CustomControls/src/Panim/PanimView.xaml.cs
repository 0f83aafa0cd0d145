/*
 * Shows a pannable, zoomable page image inside a ScrollViewer and places embedded plugin controls
 * on a canvas above it. Mouse drag, wheel and double-click handlers write scale and offsets into
 * the PanimViewModel. OnScrollViewerScrollChanged then corrects the offsets after the extent
 * changes, so the anchored image point stays put. Loading decodes the page image;
 * ViewStoryboard_Completed then starts a 100 ms timer whose tick builds the child controls and
 * starts either the entry animation or the auto-scroll storyboard. AddChildControl and
 * RemoveChildControl wire and unwire each child's events and keep ChildControlList in step with
 * containerCanvas, while FullScreen and UnFullScreen move a child out to the host and back.
 */
using CustomControls.Common;
using CustomControls.Common.CustomEventArgs;
using CustomControls.Hylnk;
using CustomControls.Map;
using CustomControls.Panor;
using CustomControls.Popup;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using UIElement = System.Windows.UIElement;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using System.Threading;
using CustomControls.Puzzle;
using CustomControls.Video;
using CustomControls.Audio;
using CustomControls.Voting;
using CustomControls.Stats;
using CustomControls.Recorder;
using CustomControls.Repeater;
using CustomControls.PPT;
using CustomControls.SlideLine;
using CustomControls.Core;
using System.Windows.Controls.Primitives;
using CustomControls.ClickPlay;


namespace CustomControls.Panim
{
    /// <summary>
    /// PanimView.xaml 的交互逻辑
    /// </summary>
    public partial class PanimView : CommonBaseView
    {
        #region 成员

        //记录拖动缩放操作之前，ScrollViewer的位置
        private Nullable<Point> lastCenterPositionOnTarget;
        //记录鼠标在ScrollViewer的位置，鼠标总是指向图片上的一个位置，ScrollViewer中的其他部分会随鼠标移动一定位置
        private Nullable<Point> lastMousePositionOnTarget;
        //记录鼠标拖动时，鼠标位置
        private Nullable<Point> lastDragPoint;
        //记录是否处于拖动状态
        private bool isTracking;
        //记录自动滚动状态的第一个循环是否完成
        private bool isFirstLoopCompleted;

        /// <summary>
        /// One-shot delay timer. ViewStoryboard_Completed sets a 100 ms interval and enables it,
        /// and delayplay_Completed disables it on its tick before creating the child controls.
        /// Being a Windows Forms timer, its Tick is raised through the message loop of the UI
        /// thread, so the handler can touch WPF elements.
        /// </summary>
        private System.Windows.Forms.Timer delayplay = new System.Windows.Forms.Timer();
        #endregion

        #region 事件
        /// <summary>
        /// Supplied by the host and invoked by FullScreen for PanorView, MapView and HylnkView
        /// children, which stay on containerCanvas; AddChildControl hands it down unchanged to
        /// nested PanimView children.
        /// </summary>
        public EventHandler<ShowControlHostInWindowEventArgs> showControlHostInWindowEvent;
        /// <summary>
        /// Invoked by FullScreen for every other child type, after that child has been removed from
        /// containerCanvas, so the host can show it full screen.
        /// </summary>
        public EventHandler<ShowEmbedControlFullScreenEventArgs> embedControlFullScreenEvent;
        /// <summary>
        /// Invoked by UnFullScreen before the child is put back on containerCanvas and its bounds
        /// are restored.
        /// </summary>
        public EventHandler<ShowEmbedControlFullScreenEventArgs> embedControlUnFullScreenEvent;
        /// <summary>
        /// Passed down by assignment to ICO popups and to nested PanimView, Audio, Video, Repeater,
        /// Recorder, PPT and SlideLine children; RemoveChildControl sets it back to null for all of
        /// these except ICO popups.
        /// </summary>
        public EventHandler<ControlBGMusicEventArgs> controlBGMusicEvent;
        #endregion

        /// <summary>
        /// Panim控件构造函数
        /// </summary>
        public PanimView()
        {
            // Must run first: rootgrid, scrollViewer, grid, containerCanvas, logoimg and the
            // storyboards looked up in Resources all come from the XAML it loads.
            InitializeComponent();
            // buttonPanel is added after the XAML content, so as the last child of rootgrid it is
            // drawn above the earlier children.
            rootgrid.Children.Add(this.buttonPanel);

            //订阅相关处理的事件
            this.scrollViewer.ScrollChanged += OnScrollViewerScrollChanged;
            // Left-button up ends a drag and resumes auto scroll, left-button down starts a drag
            // or handles a double-click zoom, the preview wheel event zooms before the
            // ScrollViewer can scroll with it, and move pans while a drag is tracked.
            this.scrollViewer.MouseLeftButtonUp += OnMouseLeftButtonUp;
            this.scrollViewer.PreviewMouseWheel += OnPreviewMouseWheel;
            this.scrollViewer.MouseLeftButtonDown += OnMouseLeftButtonDown;
            this.scrollViewer.MouseMove += OnMouseMove;

            // Created empty here; CreateControlList hands its AllAnimationModels and
            // AllIDtoControl to ControlHelper.InitLoading when the child controls are built.
            this.AnimationManager = new AnimationManager();

            // Initial flag values; WndCount is recalculated by CalcWndCount every time
            // CreateControlList runs.
            this.ClickPageAnimationStart = false;
            this.AllLoadAnimationCompleted = false;
            this.WndCount = 0;

        }

        /// <summary>
        /// 动画管理器，切换翻页时初始化，加载控件之前计算所有动画
        /// </summary>
        public AnimationManager AnimationManager { get; set; }

        /// <summary>
        /// 是否点击了翻页按钮
        /// </summary>
        private bool ClickPageAnimationStart { get; set; }
        /// <summary>
        /// 是否所有控件入场动画都结束
        /// </summary>
        private bool AllLoadAnimationCompleted { get; set; }

        /// <summary>
        /// 控件数量
        /// </summary>
        public Int32 WndCount { get; set; }

        #region 处理鼠标拖动和滚轮缩放 - 相关方法

        /// <summary>
        /// 鼠标移动事件
        /// </summary>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            // Marked handled so the ScrollViewer does not process the move itself.
            e.Handled = true;

            // Pans only while a drag started in OnMouseLeftButtonDown is active;
            // OnMouseLeftButtonUp clears both isTracking and lastDragPoint.
            if (this.isTracking && this.lastDragPoint != null)
            {
                //当前位置
                Point currentPosition = e.GetPosition(this.scrollViewer);
                //位移向量
                double deltaX = currentPosition.X - lastDragPoint.Value.X;
                // deltaY is computed the same way as deltaX. The view model offsets then move
                // opposite to the pointer: dragging from X 100 to X 130 gives deltaX 30, so a
                // horizontal offset of 200 becomes 170 and the content follows the mouse.
                // lastDragPoint advances each move, so the deltas are incremental.
                double deltaY = currentPosition.Y - lastDragPoint.Value.Y;
                //记录最后状态
                this.lastDragPoint = currentPosition;
                //设置当前水平和垂直位置
                (this.DataContext as PanimViewModel).CurrentHorizontalOffset = this.scrollViewer.HorizontalOffset - deltaX;
                (this.DataContext as PanimViewModel).CurrentVerticalOffset = this.scrollViewer.VerticalOffset - deltaY;
            }

        }//OnMouseMove..

        /// <summary>
        /// 鼠标左键按下事件
        /// </summary>
        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Any press, including one forwarded from the logo image, hides the logo.
            logoimg.Visibility = System.Windows.Visibility.Collapsed;

            // Handled so the ScrollViewer does not also react to the press.
            e.Handled = true;

            PanimViewModel viewModel = (PanimViewModel)DataContext;

            // Two modes. When the page is not used as a printed page, every press inside the
            // viewport starts a drag and halts auto scroll. As a printed page, a single click
            // starts a drag and a double click toggles fit-to-box zoom.
            if (!viewModel.Use_As_Printed_Page)
            {
                //当前位置
                Point currentPosition = e.GetPosition(scrollViewer);

                // Only presses inside the viewport start a drag; a press with X beyond
                // ViewportWidth or Y at or below ViewportHeight lies on the scrollbars and is not
                // tracked.
                if (currentPosition.X <= scrollViewer.ViewportWidth && currentPosition.Y < scrollViewer.ViewportHeight) //make sure we still can use the scrollbars
                {
                    scrollViewer.Cursor = Cursors.SizeAll;
                    lastDragPoint = currentPosition;
                    // Capturing the mouse keeps MouseMove and MouseLeftButtonUp coming to the
                    // ScrollViewer even after the pointer leaves it.
                    Mouse.Capture(scrollViewer);

                    //立即设置正文的当前垂直位置为已自动滚动的位置
                    this.isTracking = true;

                    // The offset is read before Stop, because stopping the storyboard drops its
                    // animated value from the offset. Copying it into the view model lets the drag
                    // start from where the scrolling content is now instead of jumping.
                    Storyboard VerticalScroll = (Storyboard)this.Resources["AutoScrollStoryboard"];
                    double grabbedOffset = this.scrollViewer.VerticalOffset;
                    VerticalScroll.Stop(this.scrollViewer);
                    (this.DataContext as PanimViewModel).CurrentVerticalOffset = grabbedOffset;
                }
            }
            else
            {
                #region 双击缩放状态
                // ClickCount 1 and 2 are checked independently, so the first press of a double
                // click also starts tracking.
                if (e.ClickCount == 1)
                {
                    //当前位置
                    Point currentPosition = e.GetPosition(scrollViewer);

                    if (currentPosition.X <= scrollViewer.ViewportWidth && currentPosition.Y < scrollViewer.ViewportHeight) //make sure we still can use the scrollbars
                    {
                        scrollViewer.Cursor = Cursors.SizeAll;
                        lastDragPoint = currentPosition;
                        Mouse.Capture(scrollViewer);
                        isTracking = true;
                    }
                }
                if (e.ClickCount == 2)
                {
                    // Double-click zoom applies only when TouchToScale is true.
                    if ((this.DataContext as PanimViewModel).TouchToScale == true)
                    {
                        var width = (this.DataContext as PanimViewModel).Bound_Box.Width;
                        var height = (this.DataContext as PanimViewModel).Bound_Box.Height;
                        var widthRatio = width / (this.DataContext as PanimViewModel).Image_Width;
                        var heightRatio = height / (this.DataContext as PanimViewModel).Image_Height;
                        // The fit ratio is the smaller of the box-to-image width and height
                        // ratios, so the whole image fits. For example, an 800x600 box over a
                        // 1600x800 image gives 0.5 and 0.75, so the ratio is 0.5.
                        var ratio = widthRatio > heightRatio ? heightRatio : widthRatio;
                        // Scales that are not at the fit ratio jump to it; at the fit ratio the
                        // scale goes back to 1. Both offsets are shifted by the click position on
                        // grid times the ScaleX change. Example: a click at X 400 going from
                        // ScaleX 1 to ratio 0.5 adds 400*(0.5-1) = -200 to the horizontal offset.
                        if ((this.DataContext as PanimViewModel).ScaleX != ratio)
                        {
                            //更新全局缩放
                            Point currentPosition = e.GetPosition(this.grid);

                            (this.DataContext as PanimViewModel).CurrentHorizontalOffset += currentPosition.X * (ratio - (this.DataContext as PanimViewModel).ScaleX);
                            (this.DataContext as PanimViewModel).CurrentVerticalOffset += currentPosition.Y * (ratio - (this.DataContext as PanimViewModel).ScaleX);

                            (this.DataContext as PanimViewModel).ScaleX = ratio;
                            (this.DataContext as PanimViewModel).ScaleY = ratio;
                        }
                        else
                        {
                            // Reset to 1. A click at X 400 from ScaleX 0.5 adds 400*(1-0.5) = 200
                            // to the horizontal offset.
                            Point currentPosition = e.GetPosition(this.grid);
                            (this.DataContext as PanimViewModel).CurrentHorizontalOffset += currentPosition.X * (1 - (this.DataContext as PanimViewModel).ScaleX);
                            (this.DataContext as PanimViewModel).CurrentVerticalOffset += currentPosition.Y * (1 - (this.DataContext as PanimViewModel).ScaleX);
                            (this.DataContext as PanimViewModel).ScaleX = 1;
                            (this.DataContext as PanimViewModel).ScaleY = 1;
                        }
                    }
                }
                #endregion
            }

        }//OnMouseLeftButtonDown..

        /// <summary>
        /// 鼠标滚轮事件 - 向上滚、向下滚
        /// </summary>
        private void OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Always handled, so the wheel never scrolls the ScrollViewer. It only zooms here, and
            // does nothing else when TouchToScale is off.
            e.Handled = true;

            // Any wheel use, including one forwarded from the logo image, hides the logo.
            logoimg.Visibility = System.Windows.Visibility.Collapsed;

            PanimViewModel viewModel = (PanimViewModel)DataContext;

            if ((this.DataContext as PanimViewModel).TouchToScale == true)
            {
                //当前位置
                lastMousePositionOnTarget = Mouse.GetPosition(this.grid);

                //缩放系数
                double deltaPercentage = e.Delta > 0 ? 0.02 : -0.02;

                //设置缩放水平比例和垂直比例
                viewModel.ScaleX += deltaPercentage;
                // Each wheel event changes the scale by exactly 0.02 in the direction of Delta,
                // whatever Delta's size. lastMousePositionOnTarget, stored just before, lets
                // OnScrollViewerScrollChanged re-anchor that grid point once the extent changes.
                viewModel.ScaleY += deltaPercentage;

                var width = (this.DataContext as PanimViewModel).Bound_Box.Width;
                var height = (this.DataContext as PanimViewModel).Bound_Box.Height;
                var widthRatio = width / (this.DataContext as PanimViewModel).Image_Width;
                var heightRatio = height / (this.DataContext as PanimViewModel).Image_Height;
                // The lower bound is the same fit ratio as the double-click zoom; for an 800x600
                // box over a 1600x800 image it is 0.5.
                var ratio = widthRatio > heightRatio ? heightRatio : widthRatio;
                // Upper bound on the scale.
                var max = 100.0;

                // Clamps the scale into [ratio, max]. For example, at 0.51 a wheel-down gives
                // 0.49, which is raised to 0.5.
                if (viewModel.ScaleX < ratio || viewModel.ScaleY < ratio)
                {
                    viewModel.ScaleX = ratio;
                    viewModel.ScaleY = ratio;
                }


                if (viewModel.ScaleX > max || viewModel.ScaleY > max)
                {
                    viewModel.ScaleX = max;
                    viewModel.ScaleY = max;

                }


                // When the scale sits at either bound, the method returns without shifting the
                // offsets, and lastMousePositionOnTarget stays set until
                // OnScrollViewerScrollChanged consumes it. Otherwise the offsets grow by the
                // pointer's grid position times the step: at X 500, a +0.02 step adds 10 to the
                // horizontal offset.
                if (viewModel.ScaleX == ratio || viewModel.ScaleX == max)
                {
                    return;
                }




                //更新全局缩放
                Point currentPosition = e.GetPosition(this.grid);

                (this.DataContext as PanimViewModel).CurrentHorizontalOffset += currentPosition.X * deltaPercentage;
                (this.DataContext as PanimViewModel).CurrentVerticalOffset += currentPosition.Y * deltaPercentage;


            }
        }

        /// <summary>
        /// 鼠标左键弹起事件
        /// </summary>
        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Handled so the ScrollViewer does not also react to the release.
            e.Handled = true;

            scrollViewer.Cursor = Cursors.Arrow;
            // Releases the capture taken in OnMouseLeftButtonDown; clearing lastDragPoint and
            // isTracking stops OnMouseMove from panning.
            scrollViewer.ReleaseMouseCapture();
            lastDragPoint = null;
            isTracking = false;


            PanimViewModel viewModel = (PanimViewModel)DataContext;


            // Auto scroll resumes after every release in loop mode. Without looping it resumes
            // only until isFirstLoopCompleted is set by AutoScrollStoryboard_Completed.
            if (viewModel.Need_Auto_Scroll)
            {
                if (viewModel.Auto_Scroll_Loop)
                {
                    // Restarts from the scroll viewer's CurrentVerticalOffset towards the To
                    // already set, with the duration recomputed for the remaining distance so the
                    // scrolling rate matches a full pass.
                    Storyboard VerticalScroll = (Storyboard)this.Resources["AutoScrollStoryboard"];
                    ((VerticalScroll.Children[0]) as DoubleAnimation).From = this.scrollViewer.CurrentVerticalOffset;
                    // Example: To 2000 and From 500 give 1500, which at the default speed lasts 15
                    // seconds.
                    var moveLength = ((VerticalScroll.Children[0]) as DoubleAnimation).To.Value - ((VerticalScroll.Children[0]) as DoubleAnimation).From.Value;
                    ((VerticalScroll.Children[0]) as DoubleAnimation).Duration = CalcDuration(moveLength);

                    // The true argument makes the storyboard controllable, which the
                    // Stop(scrollViewer) call in OnMouseLeftButtonDown needs.
                    VerticalScroll.Begin(this.scrollViewer, true);
                }
                else
                {
                    if (!this.isFirstLoopCompleted)
                    {
                        // Same restart as the loop case, used only while the first pass has not
                        // finished.
                        Storyboard VerticalScroll = (Storyboard)this.Resources["AutoScrollStoryboard"];
                        ((VerticalScroll.Children[0]) as DoubleAnimation).From = this.scrollViewer.CurrentVerticalOffset;
                        var moveLength = ((VerticalScroll.Children[0]) as DoubleAnimation).To.Value - ((VerticalScroll.Children[0]) as DoubleAnimation).From.Value;
                        ((VerticalScroll.Children[0]) as DoubleAnimation).Duration = CalcDuration(moveLength);

                        VerticalScroll.Begin(this.scrollViewer, true);
                    }
                }

            }//if viewModel.Need_Auto_Scroll..

        }//OnMouseLeftButtonUp..

        #endregion

        /// <summary>
        /// Logo图片鼠标滚轮事件
        /// </summary>
        private void logoimg_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Forwarded so wheel zoom also works while the pointer is over the logo image.
            this.OnPreviewMouseWheel(sender, e);
        }

        /// <summary>
        /// Logo图片鼠标左键按下事件
        /// </summary>
        private void logoimg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Forwarded so dragging and double-click zoom also work when the press lands on the
            // logo image.
            this.OnMouseLeftButtonDown(sender, e);
        }

        /// <summary>
        /// PanimView加载事件
        /// </summary>
        public override void LoadControl(object sender, RoutedEventArgs e)
        {
            // The page image is read from JournalDataPath plus Image_Path into a BitmapImage.
            // BitmapImage2Bitmap then turns it into a System.Drawing bitmap for the GDI copy
            // below.
            BitmapImage shortVersionImageSource = null;

            Bitmap longVersionImageSource = null;

            // Any failure while loading or converting falls back to an error image instead of
            // propagating.
            try
            {

                shortVersionImageSource = new BitmapImage(new Uri((this.DataContext as PanimViewModel).JournalDataPath + (this.DataContext as PanimViewModel).Model.Image_Path));

                longVersionImageSource = BitmapImage2Bitmap(shortVersionImageSource);

            }
            catch
            {
                // The error image is written once from resources into a fixed subfolder of the
                // user temp directory, which is created if needed; later failures reuse the
                // existing file.
                string imagetemp = Path.GetTempPath() + "FPCViewerTemp" + @"\PANIM";
                if (!Directory.Exists(imagetemp))
                {
                    Directory.CreateDirectory(imagetemp);
                }

                string errorPng = imagetemp + @"\ImageError.png";
                if (!File.Exists(errorPng))
                {
                    Resource1.ImageError.Save(errorPng);
                }

                // Both forms are loaded from the same PNG, so the steps after the catch work
                // unchanged.
                shortVersionImageSource = new BitmapImage(new Uri(errorPng));
                longVersionImageSource = new Bitmap(errorPng);
            }


            // The drawing bitmap's resolution is set to 96 dpi whenever the decoded image reports
            // any other horizontal or vertical value.
            if (shortVersionImageSource.DpiX != 96 || shortVersionImageSource.DpiY != 96)
            {
                longVersionImageSource.SetResolution(96, 96);
            }

            // Any failure here surfaces as an ArgumentException whose message says memory
            // allocation failed. The image source copies the pixels, so the GDI handle and the
            // drawing bitmap are released afterwards.
            IntPtr hBitmap = IntPtr.Zero;
            try
            {
                // Transparent is the background colour GetHbitmap uses. The whole pixel rectangle
                // of the drawing bitmap is copied into a BitmapSource, which becomes the view
                // model's ImagePath.
                hBitmap = longVersionImageSource.GetHbitmap(System.Drawing.Color.Transparent);
                (DataContext as PanimViewModel).ImagePath = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap,
                                                                                                                           IntPtr.Zero, new Int32Rect(0, 0, longVersionImageSource.Width, longVersionImageSource.Height),
                                                                                                                           null);


            }
            catch
            {
                throw new ArgumentException("内存分配失败");
            }
            finally
            {
                // Runs on success and on failure alike, so neither the GDI handle nor the drawing
                // bitmap is kept past this method.
                DeleteObject(hBitmap);
                longVersionImageSource.Dispose();
            }


            // The logo is positioned from the same JournalDataPath, using this view and logoimg.
            LogoModel.SetLogoPos((this.DataContext as PanimViewModel).JournalDataPath, this, this.logoimg);

            // Base loading runs last, after ImagePath has been set.
            base.LoadControl(sender, e);
        }

        /// <summary>
        /// PanimView卸载事件
        /// </summary>
        public override void UnLoadControl(object sender, RoutedEventArgs e)
        {
            // Base unloading runs first. Then the logo file (only when Logo_Loc is set) and the
            // page image are passed to EnDecode.ResoEncode with their keys from
            // ControlHelper.ExtendModel, and all children are removed.
            base.UnLoadControl(sender, e);

            var encryptedPluginRes = ControlHelper.ExtendModel.EncryptedPluginRes;

            var EncryptedLogo = ControlHelper.ExtendModel.EncryptedLogo;

            if ((this.DataContext as PanimViewModel).Model.Logo_Loc != null)
            {
                EnDecode.ResoEncode((this.DataContext as PanimViewModel).JournalDataPath + (this.DataContext as PanimViewModel).Model.Logo_Loc, EncryptedLogo);
            }

            EnDecode.ResoEncode((this.DataContext as PanimViewModel).JournalDataPath + (this.DataContext as PanimViewModel).Model.Image_Path, encryptedPluginRes);

            // Passing ChildControlList itself works because RemoveChildControl iterates a copy and
            // only afterwards removes the loaders from this list.
            RemoveChildControl(this.ChildControlList);

        }

        /// <summary>
        /// PanimView添加嵌入控件方法
        /// </summary>
        public override void AddChildControl(List<ResultControl> childrenControl)
        {
            // Base handling runs before this page wires the children onto its own canvas.
            base.AddChildControl(childrenControl);

            // Collects each processed loader, so ChildControlList is extended once, under its
            // lock, after the loop.
            List<ResultControl> copyList = new List<ResultControl>();

            foreach (ResultControl pluginLoader in childrenControl)
            {
                // Handlers are added only when the loader has none yet, so repeated calls do not
                // attach FullScreen or UnFullScreen twice.
                if (pluginLoader.IsFullScreenEventNull())
                {
                    pluginLoader.onFullscreen += this.FullScreen;
                }
                if (pluginLoader.IsUnFullScreenEventNull())
                {
                    pluginLoader.onUnFullscreen += this.UnFullScreen;
                }
                // A loader can carry several windows. Each is treated as a CommonBaseView and
                // given this page as parent, plus the same CEBXPath and PageXmlPath.
                foreach (var childrenWindow in pluginLoader.Window)
                {
                    //找到插件的父对象
                    (childrenWindow as CommonBaseView).ParentControl = this;

                    //插件需要知道插件所在的CEBX包路径
                    (childrenWindow as CommonBaseView).CEBXPath = this.CEBXPath;

                    (childrenWindow as CommonBaseView).PageXmlPath = this.PageXmlPath;

                    // A window already on containerCanvas is skipped entirely, so its event wiring
                    // and size halving are not repeated.
                    if (!this.containerCanvas.Children.Contains(childrenWindow as UserControl))
                    {
                        //是ICO把ICO自身弹出的对象放入子Panel中
                        if (childrenWindow is ICOView)
                        {
                            // Popups raised by an ICO are routed back into this page through
                            // ShowPopupControl and ShutPopupControl. The background-music delegate
                            // is assigned rather than added, so it replaces any earlier one.
                            if (((childrenWindow as ICOView).DataContext as PopupViewModel).IsShowPopupEventNull())
                            {
                                ((childrenWindow as ICOView).DataContext as PopupViewModel).showPopupEvent += ShowPopupControl;
                            }
                            if (((childrenWindow as ICOView).DataContext as PopupViewModel).IsShutPopupEventNull())
                            {
                                ((childrenWindow as ICOView).DataContext as PopupViewModel).shutPopupEvent += ShutPopupControl;
                            }
                            ((childrenWindow as ICOView).DataContext as PopupViewModel).controlBGMusicEvent = this.controlBGMusicEvent;
                        }

                        #region 特殊处理个别控件
                        // Nested PanimView children receive this page's host delegates, so their
                        // own fullscreen and background-music requests reach the same host.
                        if (childrenWindow is PanimView)
                        {
                            (childrenWindow as PanimView).showControlHostInWindowEvent = this.showControlHostInWindowEvent;
                            (childrenWindow as PanimView).embedControlFullScreenEvent = this.embedControlFullScreenEvent;
                            (childrenWindow as PanimView).embedControlUnFullScreenEvent = this.embedControlUnFullScreenEvent;
                            (childrenWindow as PanimView).controlBGMusicEvent = this.controlBGMusicEvent;
                            // When MainMsg.maindpi is 144, a nested page also resets its size
                            // through ResetSizeWhenEmbedByPanim.
                            if (MainMsg.maindpi == 144)
                            {
                                ((childrenWindow as PanimView).DataContext as PanimViewModel).ResetSizeWhenEmbedByPanim();
                            }
                        }
                        // ColumnStatsView and VotingView children get a matching adjustment only
                        // at maindpi 144, one through a method call and the other through a view
                        // model flag.
                        if (childrenWindow is ColumnStatsView)
                        {
                            if (MainMsg.maindpi == 144)
                            {
                                (childrenWindow as ColumnStatsView).ResetSizeWhenEmbedByPanim(ControlHelper.IsRelativeResPath);
                            }

                        }

                        if (childrenWindow is VotingView)
                        {
                            if (MainMsg.maindpi == 144)
                            {
                                ((childrenWindow as VotingView).DataContext as VotingViewModel).EmbdByPanimand144 = true;
                            }

                        }

                        // Audio, video, Repeater, Recorder, PPT and SlideLine children receive
                        // controlBGMusicEvent by assignment, replacing any delegate they held.
                        if (childrenWindow is AudioView)
                        {
                            ((childrenWindow as AudioView).DataContext as AudioViewModel).controlBGMusicEvent = this.controlBGMusicEvent;
                        }
                        if (childrenWindow is VideoView)
                        {
                            ((childrenWindow as VideoView).DataContext as VideoViewModel).controlBGMusicEvent = this.controlBGMusicEvent;
                        }

                        // Bookmark views raised by a Repeater child are added to and removed from
                        // this page's containerCanvas by the handlers at the end of the class.
                        if (childrenWindow is RepeaterView)
                        {
                            (childrenWindow as RepeaterView).controlBGMusicEvent = this.controlBGMusicEvent;
                            (childrenWindow as RepeaterView).showRepeaterBookMarkViewEvent += new EventHandler<ShowRepeaterBookMarkViewEventArgs>(OnShowRepeaterBookMarkViewEvent);
                            (childrenWindow as RepeaterView).shutRepeaterBookMarkViewEvent += new EventHandler<ShowRepeaterBookMarkViewEventArgs>(OnShutRepeaterBookMarkViewEvent);

                        }

                        // Recorder views are handled the same way through OnShowRecorderViewEvent
                        // and OnShutRecorderViewEvent.
                        if (childrenWindow is RecorderView)
                        {
                            (childrenWindow as RecorderView).showRecorderViewEvent += new EventHandler<ShowRecorderViewEventArgs>(OnShowRecorderViewEvent);
                            (childrenWindow as RecorderView).shutRecorderViewEvent += new EventHandler<ShowRecorderViewEventArgs>(OnShutRecorderViewEvent);
                            (childrenWindow as RecorderView).controlBGMusicEvent = this.controlBGMusicEvent;
                        }

                        if (childrenWindow is PPTView)
                        {
                            (childrenWindow as PPTView).controlBGMusicEvent = this.controlBGMusicEvent;
                        }

                        //添加快速记录与快速播放控件
                        if (childrenWindow is ClickPlayView)
                        {
                            (childrenWindow as ClickPlayView).showClickPlayViewEvent += new EventHandler<ShowClickPlayViewEventArgs>(OnShowClickPlayViewEvent);
                            (childrenWindow as ClickPlayView).shutClickPlayViewEvent += new EventHandler<ShowClickPlayViewEventArgs>(OnShutClickPlayViewEvent);

                        }
                        if (childrenWindow is SlideLineView)
                        {
                            ((childrenWindow as SlideLineView).DataContext as SlideLineViewModel).controlBGMusicEvent = this.controlBGMusicEvent;
                        }

                        #endregion

                        // When the child has a trigger control, the trigger's OnControlAddInPage
                        // is subscribed to the child's ControlLoaded event.
                        if ((childrenWindow as CommonBaseView).TriggerControl != null)
                        {
                            (childrenWindow as CommonBaseView).ControlLoaded += (childrenWindow as CommonBaseView).TriggerControl.OnControlAddInPage;
                        }

                        // At maindpi 144, the child's Left, Top, Width and Height are halved and
                        // its canvas position is set to match. For example, Left 200, Top 100 and
                        // size 400x300 become 100, 50 and 200x150.
                        if (MainMsg.maindpi == 144)
                        {
                            Rect rect = new Rect((childrenWindow as CommonBaseView).Left, (childrenWindow as CommonBaseView).Top, (childrenWindow as CommonBaseView).Width, (childrenWindow as CommonBaseView).Height);
                            Canvas.SetLeft(childrenWindow as CommonBaseView, rect.Left / 2);
                            Canvas.SetTop(childrenWindow as CommonBaseView, rect.Top / 2);
                            (childrenWindow as CommonBaseView).Top = rect.Top / 2;
                            (childrenWindow as CommonBaseView).Left = rect.Left / 2;
                            (childrenWindow as CommonBaseView).Width = rect.Width / 2;
                            (childrenWindow as CommonBaseView).Height = rect.Height / 2;
                        }

                        // The add happens under a lock on containerCanvas; RemoveChildControl
                        // takes the same lock when removing.
                        lock (this.containerCanvas)
                        {
                            this.containerCanvas.Children.Add(childrenWindow as CommonBaseView);
                        }
                    }
                }

                // Every loader is recorded, even one whose windows were all already on the canvas.
                copyList.Add(pluginLoader);

            }

            //把控件集合保存起来，以便当前PanimView卸载时管理插件的卸载
            lock (this.ChildControlList)
            {
                // From here on, UnLoadControl removes these loaders together with the page.
                this.ChildControlList.AddRange(copyList);

            }

        }


        /// <summary>
        /// Reverses AddChildControl: it unwires events, clears parents, removes windows from
        /// containerCanvas and drops the loaders from ChildControlList.
        /// </summary>
        public override void RemoveChildControl(List<ResultControl> childrenControl)
        {

            base.RemoveChildControl(childrenControl);

            // Iterating a copy lets callers pass ChildControlList itself, which is modified at the
            // end.
            List<ResultControl> copyList = new List<ResultControl>(childrenControl);

            foreach (ResultControl resultControl in copyList)
            {
                // Removing a delegate that was never added leaves the event unchanged, so this
                // applies to any loader.
                resultControl.onFullscreen -= this.FullScreen;
                resultControl.onUnFullscreen -= this.UnFullScreen;

                foreach (var childrenWindow in resultControl.Window)
                {
                    //解除子插件的父控件
                    (childrenWindow as CommonBaseView).ParentControl = null;

                    // The parent link is cleared for every window, but only windows currently on
                    // the canvas are unwired and removed.
                    if (this.containerCanvas.Children.Contains(childrenWindow as UserControl))
                    {
                        if (childrenWindow is ICOView)
                        {
                            (((childrenWindow as ICOView).DataContext) as PopupViewModel).showPopupEvent -= ShowPopupControl;
                            (((childrenWindow as ICOView).DataContext) as PopupViewModel).shutPopupEvent -= ShutPopupControl;
                        }

                        #region 特殊处理个别控件
                        // The delegates handed down in AddChildControl are set back to null.
                        if (childrenWindow is PanimView)
                        {
                            (childrenWindow as PanimView).showControlHostInWindowEvent = null;
                            (childrenWindow as PanimView).embedControlFullScreenEvent = null;
                            (childrenWindow as PanimView).embedControlUnFullScreenEvent = null;
                            (childrenWindow as PanimView).controlBGMusicEvent = null;
                        }
                        if (childrenWindow is AudioView)
                        {
                            ((childrenWindow as AudioView).DataContext as AudioViewModel).controlBGMusicEvent = null;

                        }
                        if (childrenWindow is VideoView)
                        {
                            ((childrenWindow as VideoView).DataContext as VideoViewModel).controlBGMusicEvent = null;
                        }
                        // The bookmark events are cleared by assignment, which drops every
                        // subscriber and not only this page's handlers.
                        if (childrenWindow is RepeaterView)
                        {
                            (childrenWindow as RepeaterView).controlBGMusicEvent = null;
                            (childrenWindow as RepeaterView).showRepeaterBookMarkViewEvent = null;
                            (childrenWindow as RepeaterView).shutRepeaterBookMarkViewEvent = null;
                        }
                        if (childrenWindow is RecorderView)
                        {
                            (childrenWindow as RecorderView).showRecorderViewEvent = null;
                            (childrenWindow as RecorderView).controlBGMusicEvent = null;
                        }
                        if (childrenWindow is PPTView)
                        {
                            (childrenWindow as PPTView).controlBGMusicEvent = null;
                        }
                        if (childrenWindow is ClickPlayView)
                        {
                            (childrenWindow as ClickPlayView).showClickPlayViewEvent = null;

                        }
                        if (childrenWindow is SlideLineView)
                        {
                            ((childrenWindow as SlideLineView).DataContext as SlideLineViewModel).controlBGMusicEvent = null;
                        }
                        #endregion

                        // Removed under the same containerCanvas lock used when adding.
                        lock (this.containerCanvas)
                        {
                            this.containerCanvas.Children.Remove(childrenWindow as CommonBaseView);
                        }
                    }
                }
            }

            //从对象中也要删除卸载的对象
            lock (this.ChildControlList)
            {
                // Each loader in the copy is removed once; List.Remove ignores loaders that are
                // not in the list.
                foreach (ResultControl pluginLoader in copyList)
                {
                    this.ChildControlList.Remove(pluginLoader);
                }

            }

        }


        /// <summary>
        /// 控件加载事件
        /// </summary>
        private void UserControl_Loaded(Object sender, RoutedEventArgs e)
        {
            // Loaded and Unloaded are forwarded to the overridable LoadControl and UnLoadControl.
            this.LoadControl(sender, e);
        }

        private void UserControl_UnLoaded(object sender, RoutedEventArgs e)
        {
            this.UnLoadControl(sender, e);
        }

        /// <summary>
        /// GDI's DeleteObject releases the HBITMAP created by GetHbitmap in LoadControl.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// 短版jpg转长版bmp图片
        /// </summary>
        /// <param name="bitmapImage"></param>
        /// <returns></returns>
        private Bitmap BitmapImage2Bitmap(BitmapImage bitmapImage)
        {
            // Encodes the WPF image to PNG in memory and decodes it with System.Drawing. The outer
            // copy is returned because a Bitmap built from a stream needs that stream to stay
            // open, and this stream is disposed on return.
            using (MemoryStream outStream = new MemoryStream())
            {
                BitmapEncoder enc = new PngBitmapEncoder();



                enc.Frames.Add(BitmapFrame.Create(bitmapImage));

                enc.Save(outStream);
                using (Bitmap streamBitmap = new Bitmap(outStream))
                {

                    return new Bitmap(streamBitmap);
                }
            }
        }

        #region 控件的星星动画


        /// <summary>
        /// Builds plugin paths from the page's hot areas and loads them through
        /// ControlHelper.InitLoading, sized to the current grid. Each resulting window is then made
        /// visible with its completion step already run.
        /// </summary>
        public List<ResultControl> CreateControlList()
        {
            List<string> pluginPathList = new List<string>();

            string packagePath = string.Empty;

            if (CEBXPath != null)
            {
                // The package folder is the path up to the last '/' of CEBXPath, or of PageXmlPath
                // when CEBXPath is null; "a/b/page.xml" gives "a/b". A path with no '/' makes
                // Substring throw ArgumentOutOfRangeException.
                packagePath = CEBXPath.Substring(0, CEBXPath.LastIndexOf('/'));
            }
            else
            {
                packagePath = PageXmlPath.Substring(0, PageXmlPath.LastIndexOf('/'));
            }

            foreach (var hotArea in (DataContext as PanimViewModel).Hot_Area_List)
            {
                // Each hot area adds one path, its Exfc_Name under the Plugins folder of the
                // package, so duplicates in Hot_Area_List produce duplicate paths.
                pluginPathList.Add(packagePath + "\\Plugins\\" + hotArea.Exfc_Name);
            }

            // Reads grid's ActualWidth and ActualHeight, so the grid must already be laid out.
            // This runs from the delay timer after the view storyboard completes.
            Size viewSize = new Size(this.grid.ActualWidth, this.grid.ActualHeight);


            string journalDataPath = (DataContext as PanimViewModel).JournalDataPath;

            var controlList = ControlHelper.InitLoading(viewSize, pluginPathList, ControlHelper.IsRelativeResPath, journalDataPath, this.AnimationManager.AllAnimationModels, this.AnimationManager.AllIDtoControl);

            foreach (ResultControl resultControl in controlList)
            {
                // Calling ViewStoryboard_Completed directly with null arguments runs each child's
                // completion step at once.
                foreach (var window in resultControl.Window)
                {
                    (window as CommonBaseView).Visibility = Visibility.Visible;
                    (window as CommonBaseView).ViewStoryboard_Completed(null, null);
                }
            }

            CalcWndCount(controlList);

            return controlList;
        }

        /// <summary>
        /// Counts windows across all loaders after resetting the count. For example, two loaders
        /// with 1 and 3 windows give 4.
        /// </summary>
        private void CalcWndCount(List<ResultControl> controlList)
        {
            this.WndCount = 0;
            foreach (ResultControl resultControl in controlList)
            {
                foreach (var window in resultControl.Window)
                {
                    this.WndCount = this.WndCount + 1;
                }
            }
        }

        #endregion


        #region 布局初始化 - PanimView的动画Storyboard相关
        /// <summary>
        /// Re-enables the page and starts the 100 ms timer; the child controls are built on its
        /// tick rather than here.
        /// </summary>
        public override void ViewStoryboard_Completed(object sender, EventArgs e)
        {
            base.ViewStoryboard_Completed(sender, e);
            this.IsEnabled = true;

            delayplay.Interval = 100;
            delayplay.Tick += this.delayplay_Completed;
            delayplay.Enabled = true;
        }
        private void delayplay_Completed(Object sender, EventArgs e)
        {
            delayplay.Enabled = false;
            // The timer is disabled first so the tick acts once. The children are then created and
            // added before any animation starts.
            this.AddChildControl(this.CreateControlList());

            PanimViewModel viewModel = (PanimViewModel)DataContext;



            // Printed pages get neither the entry animation nor auto scroll.
            if (!viewModel.Use_As_Printed_Page)
            {
                //是否使用入场动画
                if (viewModel.UseAnimation)
                {
                    //系统首次使用动画从BeginZoomScale..EndScale和BeginTransformX..EndTransformX及BeginTransformY..EndTransformY
                    Storyboard storyboard = (Storyboard)this.Resources["ImageStoryboard"];
                    // Storyboard_Completed copies the end scale and offsets into the view model
                    // and re-enables the page when this finishes.
                    storyboard.Begin();

                    //动画播放期间禁用控件
                    this.IsEnabled = false;

                    logoimg.Visibility = System.Windows.Visibility.Collapsed;



                }
                else
                {
                    //设置自动滚动Storyboard动画
                    SetAutoScroll();
                }
            }//if !viewModel.Use_As_Printed_Page..
        }

        /// <summary>
        /// From is the box height, or half of it inside a parent PanimView at maindpi 144, and To
        /// is ScrollableHeight. For example, box height 600 and scrollable height 3000 give 2400,
        /// which is 24 seconds at the default speed.
        /// </summary>
        public void SetAutoScroll()
        {
            PanimViewModel viewModel = (PanimViewModel)DataContext;

            if (viewModel.Need_Auto_Scroll)
            {
                Storyboard VerticalScroll = (Storyboard)this.Resources["AutoScrollStoryboard"];

                (VerticalScroll.Children[0] as DoubleAnimation).From = viewModel.Bound_Box.Height;
                if (this.ParentControl is PanimView)
                {
                    if (MainMsg.maindpi == 144)
                    {
                        (VerticalScroll.Children[0] as DoubleAnimation).From = viewModel.Bound_Box.Height / 2;
                    }
                }
                (VerticalScroll.Children[0] as DoubleAnimation).To = scrollViewer.ScrollableHeight;

                var moveLength = ((VerticalScroll.Children[0]) as DoubleAnimation).To.Value - ((VerticalScroll.Children[0]) as DoubleAnimation).From.Value;

                (VerticalScroll.Children[0] as DoubleAnimation).Duration = CalcDuration(moveLength);

                // Begun as controllable, so it can later be stopped by a press.
                VerticalScroll.Begin(this.scrollViewer, true);
            }//if viewModel.Need_Auto_Scroll..
        }

        /// <summary>
        /// 计算自动滚动持续时间
        /// </summary>
        /// <param name="moveLength"></param>
        /// <returns></returns>
        private Duration CalcDuration(double moveLength)
        {
            // The duration is in whole seconds: distance divided by a speed-dependent rate of 200
            // for very fast, 150 fast, 100 default, 50 slow and 20 very slow. Taking the absolute
            // value handles backward moves. The quotient is truncated, so 1500 at FAST gives 10 s
            // and any distance under the rate gives zero.
            moveLength = Math.Abs(moveLength);

            var speed = (DataContext as PanimViewModel).Auto_Scroll_Speed;
            int ms = 0;
            TimeSpan convertDuration = new TimeSpan(0, 0, 0, (int)(moveLength / 100), ms);
            if (speed == enumAnimationSpeed.VERY_FAST)
            {
                convertDuration = new TimeSpan(0, 0, 0, (int)(moveLength / 200), ms);
            }
            if (speed == enumAnimationSpeed.FAST)
            {
                convertDuration = new TimeSpan(0, 0, 0, (int)(moveLength / 150), ms);
            }
            if (speed == enumAnimationSpeed.SLOW)
            {
                convertDuration = new TimeSpan(0, 0, 0, (int)(moveLength / 50), ms);
            }
            if (speed == enumAnimationSpeed.VERY_SLOW)
            {
                convertDuration = new TimeSpan(0, 0, 0, (int)(moveLength / 20), ms);
            }


            return new Duration(convertDuration);
        }
        #endregion

        #region 自动滚动相关

        /// <summary>
        /// 自动滚动完成之后
        /// </summary>
        private void AutoScrollStoryboard_Completed(object sender, EventArgs e)
        {
            // Setting isFirstLoopCompleted stops non-loop mode from resuming in
            // OnMouseLeftButtonUp.
            PanimViewModel viewModel = (PanimViewModel)DataContext;
            isFirstLoopCompleted = true;

            if (viewModel.Need_Auto_Scroll)
            {
                // Loop mode restarts from offset 0 to the existing To, with the duration
                // recomputed for that full distance.
                if (viewModel.Auto_Scroll_Loop)
                {
                    //（重复）自动滚动Storyboard动画
                    Storyboard VerticalScroll = (Storyboard)this.Resources["AutoScrollStoryboard"];
                    (VerticalScroll.Children[0] as DoubleAnimation).From = 0.0;

                    var moveLength = ((VerticalScroll.Children[0]) as DoubleAnimation).To.Value - ((VerticalScroll.Children[0]) as DoubleAnimation).From.Value;
                    (VerticalScroll.Children[0] as DoubleAnimation).Duration = CalcDuration(moveLength);

                    VerticalScroll.Begin(this.scrollViewer, true);
                }
                else
                {
                    // Non-loop mode resets the vertical offset to 0 and zeroes Row1Height and
                    // Row3Height in the view model.
                    viewModel.CurrentVerticalOffset = 0;

                    viewModel.Row1Height = 0;
                    viewModel.Row3Height = 0;
                }
            }//if viewModel.Need_Auto_Scroll..
        }

        #endregion

        #region 处理容器内ScrollViewer对UIElement的缩放

        /// <summary>
        /// Scroll内可视范围内内容发生变化之后触发
        /// </summary>
        private void OnScrollViewerScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // ExtentHeight包含了Transoform转换的内容(指当前可见的实际内容上下左右边界)，viewport得到的高度为可视窗口的大小(  
            //在初始缩放为0时：当前窗体大小 = 实际内容上下左右边界 - 内容当前高度偏移量 = ViewportHeight - VerticalOffset)
            //ViewportWidth当前内容的宽是changedInfo.ViewportWidth
            //当前内容中的水平偏移位置是scrollViewer.HorizontalOffset
            //当前可视的区域大小(实际内容上下左右边界)是 changedInfo.ExtentHeight(ExtentHeight包含了Transoform转换的内容(Grid))
            // ExtentHeight在初始显示时和ViewportHeight相等，初始缩放Transoform时才和figero.ActualHeight相等，而已缩放时，   做过缩放等Transform变换是
            //    和figero.ActualHeight小于的。如果窗口在缩小100%时(不会发生滚动)，该值和figero.ActualHeight相等是完全显示的
            // ExtentHeight && ExtentWidth都包含了ReanderTransform等转换)ScrollViewer可见范围内的内容的最小化边界大小
            // ViewportHeight && ViewportWidth是随ReanderTransform等转换正比改变的，但可见范围内的内容指宽度和高度都小于ScrollVierver的可见范围时发生变化
            // 可见范围内的内容和ScrollVierver的可见范围相等时            

            //在初始缩放为0时：当前窗体大小 = 实际内容上下左右边界 - 内容当前高度偏移量 = VerticalOffset 
            //缩放之后，鼠标指向点的图片位置与ScrollViewer滚动位置
            //如果是Unit%时，ScrollViewer中的ExtentHeight && ExtentWidth==ViewportHeight && ViewportWidth         

            if (e.ExtentHeightChange != 0 || e.ExtentWidthChange != 0)
            {
                // Runs only when the extent width or height changed, which follows a scale change
                // rather than plain scrolling.
                Point? targetBefore = null;
                Point? targetNow = null;

                //默认是以鼠标为中心点进行缩放
                if (lastMousePositionOnTarget == null)
                {
                    //拖动位置超过可视范围之后
                    if (lastCenterPositionOnTarget != null)
                    {
                        // Viewport-centre anchoring applies when no wheel position is pending and
                        // lastCenterPositionOnTarget has a value; the centre of the viewport is
                        // mapped into grid coordinates.
                        Point centerOfViewport = new Point(scrollViewer.ViewportWidth / 2,
                                                       scrollViewer.ViewportHeight / 2);

                        //scrollViewer区域的中心点作为图片上缩放的中心点 - 拖拽动作产生缩放时，中心点需要使用拖动前的中心点
                        Point centerOfTargetNow = scrollViewer.TranslatePoint(centerOfViewport, grid);

                        targetBefore = lastCenterPositionOnTarget;
                        targetNow = centerOfTargetNow;
                    }
                }
                else
                {
                    // Wheel case: the grid point under the mouse before scaling is compared with
                    // the one now. The stored point is then cleared, so each wheel event is
                    // re-anchored only once.
                    targetBefore = lastMousePositionOnTarget;
                    targetNow = Mouse.GetPosition(grid);

                    //鼠标信息使用完后需要立即清空
                    lastMousePositionOnTarget = null;
                }

                if (targetBefore != null)
                {
                    //随着容器变化鼠标坐标的有效移动值(还原x坐标向量模)
                    double moveX = targetNow.Value.X - targetBefore.Value.X;
                    // moveX and moveY are how far the anchor point drifted, in grid coordinates.
                    double moveY = targetNow.Value.Y - targetBefore.Value.Y;

                    //一个水平单位出现的像素数rateX，一个垂直单位出现的像素数比例rateY
                    //==> 值比例 = 像素比例(图片上各个像素点值范围[0-255]， 当前缩放图片后，图片上的像素点越多，图片越小)
                    double rateX = e.ExtentWidth / grid.Width;
                    // rateX converts grid units to scroll units. For example, extent 2000 over
                    // grid width 1000 gives 2, so a drift of -10 raises the offset by 20.
                    double rateY = e.ExtentHeight / grid.Height;

                    //象素点的出现的总个数
                    double offsetX = scrollViewer.HorizontalOffset - moveX * rateX;
                    double offsetY = scrollViewer.VerticalOffset - moveY * rateY;

                    // NaN appears when grid.Width or Height is NaN (unset) or the division is 0/0;
                    // in that case the offsets are left untouched.
                    if (double.IsNaN(offsetX) || double.IsNaN(offsetY))
                    {
                        return;
                    }

                    //设置当前正文的水平位置和垂直位置
                    (this.DataContext as PanimViewModel).CurrentHorizontalOffset = offsetX;
                    (this.DataContext as PanimViewModel).CurrentVerticalOffset = offsetY;
                }//if targetBefore..
            }//if e.ExtentHeightChange..
        }//OnScrollViewerScrollChanged..

        #endregion

        /// <summary>
        /// Handles completion of ImageStoryboard, the entry animation started in
        /// delayplay_Completed.
        /// </summary>
        private void Storyboard_Completed(object sender, EventArgs e)
        {
            //动画播放完毕后执行的代码
            #region 释放动画对象占用资源
            Storyboard storyboard = (Storyboard)this.Resources["ImageStoryboard"];
            // Removing the storyboard drops its hold on the animated properties, so the view model
            // values written next take effect. The completion handler is also detached.
            storyboard.Remove();
            storyboard.Completed -= new EventHandler(Storyboard_Completed);
            #endregion

            //2013-06-09 动画结束之后把当前Image的缩放比例和位置保存到全局对象上

            PanimViewModel viewModel = (PanimViewModel)DataContext;
            // The animation's end scale and offsets become the resting state in the view model.
            viewModel.ScaleX = viewModel.EndScale;
            viewModel.ScaleY = viewModel.EndScale;
            viewModel.CurrentHorizontalOffset = viewModel.EndTransformX;
            viewModel.CurrentVerticalOffset = viewModel.EndTransformY;

            //动画播放完毕后执行的代码
            this.IsEnabled = true;
        }





        /// <summary>
        /// 控件全屏
        /// </summary>
        public override void FullScreen(Object sender, EventArgs e)
        {
            // sender must be the ResultControl; its first window is the one going full screen.
            ResultControl resultControl = sender as ResultControl;

            CommonBaseView full = resultControl.Window[0] as CommonBaseView;

            //全屏播放时，其他控件不可用
            foreach (var childrenWindow in this.containerCanvas.Children)
            {
                // Every other canvas child is disabled while one is full screen; UnFullScreen
                // enables them again.
                if (childrenWindow != full)
                {
                    (childrenWindow as CommonBaseView).IsEnabled = false;

                }
            }

            if (full.TriggerControl != null)
            {
                // For a child with a trigger, the close button is hidden unless the child is a
                // PanorView, MapView or HylnkView.
                if (full is PanorView || full is MapView || full is HylnkView)
                {
                }
                else
                {
                    full.HideCloseButton();
                }

            }

            // PanorView, MapView and HylnkView children stay on the canvas and are shown in a host
            // window. Every other child is removed from the canvas before
            // embedControlFullScreenEvent hands it to the host.
            if (full is PanorView || full is MapView || full is HylnkView)
            {
                showControlHostInWindowEvent(this, new ShowControlHostInWindowEventArgs(full));
            }
            else
            {
                this.containerCanvas.Children.Remove(full);
                embedControlFullScreenEvent(this, new ShowEmbedControlFullScreenEventArgs(full));

            }
        }

        /// <summary>
        /// 控件取消全屏
        /// </summary>
        /// 
        public override void UnFullScreen(Object sender, EventArgs e)
        {
            // sender must be the same ResultControl passed to FullScreen; its first window is the
            // one returning.
            ResultControl resultControl = sender as ResultControl;

            CommonBaseView full = resultControl.Window[0] as CommonBaseView;

            foreach (var childrenWindow in this.containerCanvas.Children)
            {
                if (childrenWindow != full)
                {
                    (childrenWindow as CommonBaseView).IsEnabled = true;
                }
            }

            // The close button comes back only when the trigger's
            // Multi_Status_Info.Close_By_Button is set.
            if (full.TriggerControl != null && full.TriggerControl.Model.Multi_Status_Info.Close_By_Button)
            {
                full.ShowCloseButton();
            }

            // The host is told first, then the child is put back on containerCanvas.
            embedControlUnFullScreenEvent(this, new ShowEmbedControlFullScreenEventArgs(full));

            this.containerCanvas.Children.Add(full);
            //全屏播放时，全屏显示音视频等参数暂时不支持ratio16:9正文缩放计算 - 还原因缩放比计算信息(计算关联参数到全屏播放场景200%缩放，避免控件全屏坐标错误
            if (full is PuzzleView && MainMsg.maindpi == 144)
            {
                // For a PuzzleView at maindpi 144, the first ScaleTransform in its TransformGroup
                // is reset to 1 with origin 0,0. The cast requires RenderTransform to be a
                // TransformGroup whose first child is a ScaleTransform.
                ScaleTransform scaleTransform = (full.RenderTransform as TransformGroup).Children[0] as ScaleTransform;
                full.RenderTransformOrigin = new System.Windows.Point(0, 0);
                scaleTransform.ScaleX = 1.0;
                scaleTransform.ScaleY = 1.0;
            }



            // Size and position are restored from the view model's Bound_Box, and the z-index is
            // set to 0.
            full.Width = (full.DataContext as CommonBaseViewModel).Bound_Box.Width;
            full.Height = (full.DataContext as CommonBaseViewModel).Bound_Box.Height;
            Canvas.SetLeft(full, (full.DataContext as CommonBaseViewModel).Bound_Box.Left);
            Canvas.SetTop(full, (full.DataContext as CommonBaseViewModel).Bound_Box.Top);
            Panel.SetZIndex(full, 0);


            // The values are halved again at maindpi 144, as in AddChildControl. For example, a
            // box at 300,200 sized 600x400 becomes 150,100 sized 300x200.
            if (MainMsg.maindpi == 144)
            {
                Rect rect = (full.DataContext as CommonBaseViewModel).Bound_Box;
                Canvas.SetLeft(full, rect.Left / 2);
                Canvas.SetTop(full, (full.DataContext as CommonBaseViewModel).Bound_Box.Top / 2);
                full.Top = rect.Top / 2;
                full.Left = rect.Left / 2;
                full.Width = rect.Width / 2;
                full.Height = rect.Height / 2;
            }




        }

        /// <summary>
        /// 弹出ICO控件事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void ShowPopupControl(object sender, PopupControlArgs e)
        {
            /*
              覆盖过程中，如有在有子集总希望不覆盖而没有全部覆盖，是不是可以调整ICO控件附属成
             * 非覆盖层控件更为合理一些（毕竟点击ICO控件弹出层消失了，即控件异动）
             * ICO与其弹出的关联子集点击后，希望弹出层不消失，如果沿用以前ICO控件附属他控件的做法，点击弹出层控件退出了
            */
            //弹出ICO控件
            AddChildControl(e.Popups);
        }
        /// <summary>
        /// 关闭ICO控件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void ShutPopupControl(object sender, PopupControlArgs e)
        {
            // Closing a popup re-enables every canvas child. Each ICO window in the popups then
            // has CloseALLStatus called before the popups are removed.
            foreach (var childrenWindow in this.containerCanvas.Children)
            {
                (childrenWindow as CommonBaseView).IsEnabled = true;
            }

            foreach (var group in e.Popups)
            {
                foreach (var item in group.Window)
                {
                    if (item is ICOView)
                    {
                        ((item as ICOView).DataContext as PopupViewModel).CloseALLStatus();
                    }
                }
            }
            // RemoveChildControl unwires these popups, takes them off the canvas and drops them
            // from ChildControlList.
            RemoveChildControl(e.Popups);
        }


        /// <summary>
        /// Views raised by Recorder children go straight onto containerCanvas and are taken off by
        /// the matching shut handler; they are not tracked in ChildControlList.
        /// </summary>
        public void OnShowRecorderViewEvent(object sender, ShowRecorderViewEventArgs e)
        {
            this.containerCanvas.Children.Add(e.content);
        }

        public void OnShutRecorderViewEvent(object sender, ShowRecorderViewEventArgs e)
        {
            this.containerCanvas.Children.Remove(e.content);
        }

        /// <summary>
        /// 弹出快速记录和快速播放控件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnShowClickPlayViewEvent(object sender, ShowClickPlayViewEventArgs e)
        {
            // Added straight to containerCanvas, like the recorder views, and removed by
            // OnShutClickPlayViewEvent.
            this.containerCanvas.Children.Add(e.content);
        }
        /// <summary>
        /// 关闭快速记录和快速播放控件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnShutClickPlayViewEvent(object sender, ShowClickPlayViewEventArgs e)
        {
            this.containerCanvas.Children.Remove(e.content);
        }

        /// <summary>
        /// 弹出复读书签控件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnShowRepeaterBookMarkViewEvent(object sender, ShowRepeaterBookMarkViewEventArgs e)
        {
            // Added straight to containerCanvas and removed by OnShutRepeaterBookMarkViewEvent.
            this.containerCanvas.Children.Add(e.content);
        }
        /// <summary>
        /// 关闭复读书签控件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnShutRepeaterBookMarkViewEvent(object sender, ShowRepeaterBookMarkViewEventArgs e)
        {
            this.containerCanvas.Children.Remove(e.content);
        }
    }
}

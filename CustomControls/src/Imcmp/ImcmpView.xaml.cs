/*
 * Shows two images over each other and lets the user drag a divider, so that ImageA shows on one
 * side of it and ImageB on the other, with an optional slider image that follows the divider.
 * LoadControl reads both image files, and the slider image when Slider_Img_Path is set, into
 * memory, sets them as sources and applies the first clips from ViewModel.Init_Ratio; on any
 * failure it shows the error image instead. A left press starts a drag and captures the mouse,
 * each move recuts the clip geometries and moves the slider, and release or leave ends the drag.
 * The shared _displayRatio keeps the divider's relative position so SizeChanged can clip again at
 * a new size. ViewModel.Horizontal picks a left/right split over a top/bottom one in every
 * handler, and UnLoadControl hands each file path to EnDecode.ResoEncode.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CustomControls.Common;

namespace CustomControls.Imcmp
{
    /// <summary>
    /// Interaction logic for ImcmpView.xaml
    /// </summary>
    public partial class ImcmpView
    {

        #region 成员变量

        /// <summary>
        /// Time of the last press that was accepted; a new press is ignored unless 300 ms have
        /// passed since this.
        /// </summary>
        public DateTime _lastClick = DateTime.Now;
        /// <summary>
        /// False until the first press, so that first press is accepted whatever _lastClick holds.
        /// </summary>
        private bool _firstClickDone = false;
        /// <summary>
        /// Last pointer position relative to the dragged element, stored on each tracked move and
        /// set back to (0,0) when the drag ends.
        /// </summary>
        Point mousePosition = new Point();
        /// <summary>
        /// True from an accepted press until release or leave; Mouse_Move recuts the clips only
        /// while it is set.
        /// </summary>
        bool trackingMouseMove = false;

        /// <summary>
        /// Divider position as a fraction of the split dimension, e.g. 0.5 puts it halfway;
        /// LoadControl replaces it with ViewModel.Init_Ratio.
        /// </summary>
        private double _displayRatio = 0.5;

        // 原始图片
        private BitmapImage bmpimgA = null;
        // 目标图片
        private BitmapImage bmpimgB = null;

        /// <summary>
        /// Only loaded, and only given to SliderImg, when ViewModel.Slider_Img_Path is not null.
        /// </summary>
        private BitmapImage bmpimgSlider = null;

        #endregion

        public ImcmpView()
        {
            InitializeComponent();
            // InitializeComponent has to run first so that grid exists before buttonPanel is added
            // to its children.
            grid.Children.Add(buttonPanel);
        }

        /// <summary>
        /// 获取控件对应的ViewModel
        /// </summary>
        public ImcmpViewModel ViewModel
        {
            get
            {
                // Hard cast, so a DataContext of another type throws InvalidCastException here; it
                // gives null if no DataContext is set yet.
                return (ImcmpViewModel)this.DataContext;
            }
        }

        #region 鼠标事件委托

        /// <summary>
        /// Starts a drag: checks the 300 ms gate, moves the divider to the press point, then
        /// captures the mouse so later moves arrive even when the pointer leaves the element.
        /// </summary>
        private void Mouse_LeftBtn_Down(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement item = sender as FrameworkElement;

            TimeSpan tDiff = DateTime.Now - _lastClick;

            // Marked handled before the gate, so ignored presses are also kept from bubbling up.
            e.Handled = true; 

            // Example: a press 200 ms after an accepted one fails this test and does nothing; one
            // 350 ms later passes.
            if (tDiff.TotalMilliseconds > 300 || !_firstClickDone)
            {
                _firstClickDone = true;
                // The timestamp is updated before the bounds check below, so a press outside the
                // image still starts a new 300 ms window but does not start a drag.
                _lastClick = DateTime.Now;

                double yA;
                double yB;
                // Not Horizontal means a top/bottom split driven by the pointer's Y.
                if (!ViewModel.Horizontal)
                {
                    yA = e.GetPosition(ImageA).Y;
                    yB = e.GetPosition(ImageB).Y;

                    // Presses above the top or below the bottom of ImageA are ignored, which keeps
                    // _displayRatio within 0 to 1 for an element as tall as ImageA.
                    if ((yA < 0) ||
                        ((ImageA.ActualHeight - yA) < 0))
                    {
                        return;
                    }
                    // Example: yA = 150 on an element 300 tall gives a ratio of 0.5.
                    _displayRatio = yA / item.ActualHeight;

                    Rect rcTop = new Rect(0, 0, item.ActualWidth, yA);
                    // ImageB keeps the part from yB down; its height is clamped to 0 when yB lies
                    // below the element.
                    Rect rcBottom = new Rect(0, yB,
                        item.ActualWidth, (item.ActualHeight - yB) < 0 ? 0 : (item.ActualHeight - yB));

                    RectangleGeometry geoTop = new RectangleGeometry(rcTop);
                    RectangleGeometry geoBottom = new RectangleGeometry(rcBottom);

                    ImageA.Clip = geoTop;
                    ImageB.Clip = geoBottom;

                    if (ViewModel.Slider_Img_Path != null)
                    {
                        // Centres the slider horizontally and puts its middle on the pointer's Y
                        // relative to the sender.
                        SliderImg.Margin = new Thickness((item.ActualWidth - SliderImg.ActualWidth) / 2, e.GetPosition(sender as IInputElement).Y - SliderImg.ActualHeight / 2, 0, 0);
                    }
                }
                else
                {
                    // Horizontal mode mirrors the vertical branch on X, cutting left and right
                    // clips instead of top and bottom.
                    double xA = e.GetPosition(ImageA).X;
                    double xB = e.GetPosition(ImageB).X;

                    // Presses left of ImageA or right of its width are ignored.
                    if ((xA < 0) ||
                        ((ImageA.ActualWidth - xA) < 0))
                    {
                        return;
                    }
                    _displayRatio = xA / item.ActualWidth;

                    Rect rcLeft = new Rect(0, 0, xA, ImageB.ActualHeight);
                    // ImageB keeps everything right of xB, with width clamped to 0 when xB is past
                    // its right edge.
                    Rect rcRight = new Rect(xB, 0,
                        (ImageB.ActualWidth - xB) < 0 ? 0 : (ImageB.ActualWidth - xB),
                        ImageB.ActualHeight);

                    RectangleGeometry geoleft = new RectangleGeometry(rcLeft);
                    RectangleGeometry georight = new RectangleGeometry(rcRight);

                    ImageA.Clip = geoleft;
                    ImageB.Clip = georight;


                    if (ViewModel.Slider_Img_Path != null)
                    {
                        // Puts the slider's middle on the pointer's X and centres it vertically in
                        // the element.
                        SliderImg.Margin = new Thickness(e.GetPosition(sender as IInputElement).X - SliderImg.ActualWidth / 2, (item.ActualHeight - SliderImg.ActualHeight) / 2, 0, 0);
                    }
                }

                // Set only after the clips are applied, so Mouse_Move continues from the position
                // just shown.
                trackingMouseMove = true;

                if (item != null)
                {
                    // Capture keeps move and up events coming to this element while the button is
                    // held, even outside its bounds.
                    item.CaptureMouse();
                    item.Cursor = Cursors.Hand;
                }
            }
        }

        /// <summary>
        /// Ends the drag by clearing tracking and releasing the capture taken on the press.
        /// </summary>
        private void Mouse_LeftBtn_Up(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement item = sender as FrameworkElement;
            trackingMouseMove = false; item.ReleaseMouseCapture();
            mousePosition.X = mousePosition.Y = 0;
            item.Cursor = null;
            e.Handled = true;
        }

        /// <summary>
        /// Runs on every move but changes the clips only while a drag is active.
        /// </summary>
        private void Mouse_Move(object sender, MouseEventArgs e)
        {
            FrameworkElement item = sender as FrameworkElement;
            e.Handled = true; //设置此事件被处理，不再往上层容器传递

            if (trackingMouseMove)
            {
                double yA;
                if (!ViewModel.Horizontal)
                {
                    yA = e.GetPosition(ImageA).Y;

                    if ((yA < 0) ||
                        ((ImageA.ActualHeight - yA) < 0))
                    {
                        return;
                    }
                    // Same ratio rule as on press: pointer offset over the element's size.
                    _displayRatio = yA / item.ActualHeight;

                    Rect rcTop = new Rect(0, 0, item.ActualWidth, yA);
                    // Here both rectangles split at yA, so the bottom clip starts exactly where
                    // the top one ends.
                    Rect rcBottom = new Rect(0, yA,
                        item.ActualWidth, (item.ActualHeight - yA) < 0 ? 0 : (item.ActualHeight - yA));

                    RectangleGeometry geoTop = new RectangleGeometry(rcTop);
                    RectangleGeometry geoBottom = new RectangleGeometry(rcBottom);

                    ImageA.Clip = geoTop;
                    ImageB.Clip = geoBottom;

                    if (ViewModel.Slider_Img_Path != null)
                    {
                        SliderImg.Margin = new Thickness((item.ActualWidth - SliderImg.ActualWidth)/2, e.GetPosition(sender as IInputElement).Y - SliderImg.ActualHeight / 2, 0, 0);
                    }
                }
                else
                {
                    double xA = e.GetPosition(ImageA).X;
                    double xB = e.GetPosition(ImageB).X;

                    if ((xA < 0) ||
                        ((ImageA.ActualWidth - xA) < 0))
                    {
                        return;
                    }
                    // Example: xA = 100 on an element 400 wide gives 0.25.
                    _displayRatio = xA / item.ActualWidth;

                    Rect rcLeft = new Rect(0, 0, xA, ImageB.ActualHeight);
                    Rect rcRight = new Rect(xB, 0,
                        (ImageB.ActualWidth - xB) < 0 ? 0 : (ImageB.ActualWidth - xB),
                        ImageB.ActualHeight);

                    RectangleGeometry geoleft = new RectangleGeometry(rcLeft);
                    RectangleGeometry georight = new RectangleGeometry(rcRight);

                    ImageA.Clip = geoleft;
                    ImageB.Clip = georight;


                    if (ViewModel.Slider_Img_Path != null)
                    {
                        SliderImg.Margin = new Thickness(e.GetPosition(sender as IInputElement).X - SliderImg.ActualWidth / 2, (item.ActualHeight - SliderImg.ActualHeight) / 2, 0, 0);
                    }
                }

                // Stored only after a move that passed the bounds checks; a move outside ImageA
                // returns earlier and leaves the old value.
                mousePosition = e.GetPosition(sender as IInputElement);
            }
        }

        /// <summary>
        /// Leaving the element ends any drag in the same way as releasing the button, but does not
        /// mark the event handled.
        /// </summary>
        private void Mouse_Leave(object sender, MouseEventArgs e)
        {
            FrameworkElement item = sender as FrameworkElement;
            trackingMouseMove = false; item.ReleaseMouseCapture();
            mousePosition.X = mousePosition.Y = 0;
            item.Cursor = null;
        }

        private void UserControl_UnLoaded(object sender, RoutedEventArgs e)
        {
            UnLoadControl(sender, e);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            LoadControl(sender, e);
        }

        #endregion //鼠标事件

        /// <summary>
        /// Clips the images again after a resize so the divider stays at the same fraction of the
        /// new size.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Before layout the image sizes are zero, and clipping then would hide the images, so
            // nothing is done.
            if ((ImageA.ActualHeight == 0) ||
            (ImageA.ActualWidth == 0))
            {
                return;
            }

            if(!ViewModel.Horizontal)
            {
                // Example: ImageA 600 tall with ratio 0.25 puts the split at 150.
                double splitHeight = ImageA.ActualHeight * _displayRatio;
                Rect rcTop = new Rect(0, 0, ImageA.ActualWidth, splitHeight);
                // ImageB's clip is reset to its full bounds here rather than to the part past the
                // split.
                Rect rcBottom = new Rect(0, 0, ImageB.ActualWidth, ImageB.ActualHeight);

                RectangleGeometry geoTop = new RectangleGeometry(rcTop);
                RectangleGeometry geoBottom = new RectangleGeometry(rcBottom);

                ImageA.Clip = geoTop;
                ImageB.Clip = geoBottom;
            }
            else
            {
                double splitWidth = ImageA.ActualWidth * _displayRatio;
                Rect rcLeft = new Rect(0, 0, splitWidth, ImageB.ActualHeight);
                Rect rcRight = new Rect(0, 0, ImageB.ActualWidth, ImageB.ActualHeight);

                RectangleGeometry geoleft = new RectangleGeometry(rcLeft);
                RectangleGeometry georight = new RectangleGeometry(rcRight);

                ImageA.Clip = geoleft;
                ImageB.Clip = georight;
            }
        }

        /// <summary>
        /// 加载模块
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void LoadControl(object sender, RoutedEventArgs e)
        {
            // 0 means every file loaded; the catch block sets -1, which skips setting sources and
            // clips.
            int loadResult = 0;
            bool bEncodeRes = ControlHelper.ExtendModel.EncryptedPluginRes;
            // The starting divider position comes from the view model rather than the 0.5 default.
            _displayRatio = ViewModel.Init_Ratio;

            try
            {
                // Index 0 is taken as image A and index 1 as image B; a list with fewer than two
                // names throws, and the catch block handles it.
                BinaryReader readerA = new BinaryReader(File.Open(ViewModel.Image_Names[0], FileMode.Open, FileAccess.Read));
                FileInfo fileInfoA = new FileInfo(ViewModel.Image_Names[0]);
                byte[] bytesA = readerA.ReadBytes((int)fileInfoA.Length);
                readerA.Close();


                BinaryReader readerB = new BinaryReader(File.Open(ViewModel.Image_Names[1], FileMode.Open, FileAccess.Read));
                FileInfo fileInfoB = new FileInfo(ViewModel.Image_Names[1]);
                byte[] bytesB = readerB.ReadBytes((int)fileInfoB.Length);
                readerB.Close();

                //创建 new BitmapImage，并设置属性
                bmpimgA = new BitmapImage();
                // OnLoad makes EndInit decode the whole image at once, so the bitmap never needs
                // the stream again.
                bmpimgA.CacheOption = BitmapCacheOption.OnLoad;
                bmpimgA.CreateOptions = BitmapCreateOptions.DelayCreation;
                bmpimgA.BeginInit();
                // The bitmap reads from an in-memory copy of the bytes, so the file is already
                // closed when decoding happens.
                bmpimgA.StreamSource = new MemoryStream(bytesA);             
                bmpimgA.EndInit();

                bmpimgB = new BitmapImage();
                bmpimgB.CacheOption = BitmapCacheOption.OnLoad;
                bmpimgB.CreateOptions = BitmapCreateOptions.DelayCreation;
                bmpimgB.BeginInit();
                bmpimgB.StreamSource = new MemoryStream(bytesB);
                bmpimgB.EndInit();

                if (ViewModel.Slider_Img_Path != null)
                {
                    // The slider path is JournalDataPath joined to Slider_Img_Path by plain string
                    // concatenation, with no separator added.
                    BinaryReader readerSlider = new BinaryReader(File.Open(ViewModel.JournalDataPath + ViewModel.Slider_Img_Path, FileMode.Open, FileAccess.Read));
                    FileInfo fileInfoSlider = new FileInfo(ViewModel.JournalDataPath + ViewModel.Slider_Img_Path);
                    byte[] bytesSlider = readerSlider.ReadBytes((int)fileInfoSlider.Length);
                    readerSlider.Close();

                    bmpimgSlider = new BitmapImage();
                    bmpimgSlider.CacheOption = BitmapCacheOption.OnLoad;
                    bmpimgSlider.CreateOptions = BitmapCreateOptions.DelayCreation;
                    bmpimgSlider.BeginInit();
                    bmpimgSlider.StreamSource = new MemoryStream(bytesSlider);
                    bmpimgSlider.EndInit();
                }

            }
            catch (Exception)
            {
                // Any exception from reading or decoding takes this path, and the error image is
                // shown in place of the comparison.
                loadResult = -1;

                (this.DataContext as ImcmpViewModel).Error_Image = "../Common/Theme/Image/ImageError.png";
                ImageError.Visibility = Visibility.Visible;
            }

            // base.LoadControl below still runs on failure; only the sources, clips and slider
            // placement are skipped.
            if (loadResult == 0)
            {
                ImageA.Source = bmpimgA;
                ImageB.Source = bmpimgB;
                if (ViewModel.Slider_Img_Path != null)
                {
                    SliderImg.Source = bmpimgSlider;
                }

                // Bound_Box gives the box size the slider placement below is worked out in.
                Rect rc = (this.DataContext as ImcmpViewModel).Bound_Box;
                double height = rc.Height;
                double width = rc.Width;

                double AResourceHeight = bmpimgA.Height;
                double AResourceWidth = bmpimgA.Width;

                double BResourceHeight = bmpimgB.Height;
                double BResourceWidth = bmpimgB.Width;

                //根据控件映射关系以及 default设置选择合适的Rect
                if (this.ParentControl is CustomControls.Panim.PanimView && MainMsg.maindpi==144)
                {
                    // When the parent is a PanimView and MainMsg.maindpi equals 144, both box
                    // sizes are halved before the slider math.
                    height /= 2;
                    width /= 2;
                }
                // The first clips are cut in the bitmaps' own Width and Height, not in layout
                // sizes, since layout may not have run yet.
                if (!ViewModel.Horizontal)
                {
                    // Example: a bitmap 400 high with ratio 0.5 keeps the top 200 of ImageA.
                    double splitHeight = AResourceHeight * _displayRatio;
                    Rect rcTop = new Rect(0, 0, AResourceWidth, splitHeight);
                    Rect rcBottom = new Rect(0, 0, BResourceWidth, BResourceHeight);

                    RectangleGeometry geoTop = new RectangleGeometry(rcTop);
                    RectangleGeometry geoBottom = new RectangleGeometry(rcBottom);

                    ImageA.Clip = geoTop;
                    ImageB.Clip = geoBottom;

                    if (ViewModel.Slider_Img_Path != null)
                    {
                        double display_height = height;
                        // Works out the image's shown height as if scaled uniformly to fit and
                        // centred: a bitmap flatter than the box is limited by width.
                        if ((bmpimgA.Height / bmpimgA.Width) < (height / width))
                        {
                            display_height = bmpimgA.Height * width / bmpimgA.Width;
                        }

                        double margin_height = (height - display_height) / 2;
                        // Example: a 400x200 bitmap in a 300x300 box shows 150 high, 75 margin
                        // above, so ratio 0.5 puts the divider at Y 150.
                        double dividerY = margin_height + display_height * _displayRatio;
                        SliderImg.Margin = new Thickness((width - bmpimgSlider.Width) / 2, dividerY - bmpimgSlider.Height / 2, 0, 0);
                    }
                }
                else
                {
                    double splitWidth = AResourceWidth * _displayRatio;
                    Rect rcLeft = new Rect(0, 0, splitWidth, AResourceHeight);
                    Rect rcRight = new Rect(0, 0, BResourceWidth, BResourceHeight);

                    RectangleGeometry geoleft = new RectangleGeometry(rcLeft);
                    RectangleGeometry georight = new RectangleGeometry(rcRight);

                    ImageA.Clip = geoleft;
                    ImageB.Clip = georight;

                    if (ViewModel.Slider_Img_Path != null)
                    {
                        double display_width = width;
                        // A bitmap taller than the box, relative to width, is limited by height,
                        // so its shown width shrinks.
                        if ((bmpimgA.Height / bmpimgA.Width) > (height / width))
                        {
                            display_width = bmpimgA.Width * height / bmpimgA.Height;
                        }

                        double margin_width = (width - display_width) / 2;
                        // Example: a 200x400 bitmap in a 300x300 box shows 150 wide, 75 margin at
                        // the left, so ratio 0.5 puts the divider at X 150.
                        double dividerX = margin_width + display_width * _displayRatio;
                        SliderImg.Margin = new Thickness(dividerX - bmpimgSlider.Width / 2, (height - bmpimgSlider.Height) / 2, 0, 0);
                    }
                }
            }

            // Called last, whatever the load result, so the base class's load steps always run.
            base.LoadControl(sender, e);
        }

        /// <summary>
        /// 卸载模块并重新编码资源文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void UnLoadControl(object sender, RoutedEventArgs e)
        {
            // The base unload runs before the files are handed to ResoEncode.
            base.UnLoadControl(sender, e);
            // The same flag from ExtendModel is passed to each ResoEncode call below.
            bool bEncodeRes = ControlHelper.ExtendModel.EncryptedPluginRes;

            // Uses the same two paths LoadControl read from Image_Names.
            EnDecode.ResoEncode((this.DataContext as ImcmpViewModel).Image_Names[0], bEncodeRes);
            EnDecode.ResoEncode((this.DataContext as ImcmpViewModel).Image_Names[1], bEncodeRes);

            if (ViewModel.Slider_Img_Path != null)
            {
                // The slider file is passed only when a slider path is set, built the same way as
                // in LoadControl.
                EnDecode.ResoEncode(ViewModel.JournalDataPath + ViewModel.Slider_Img_Path, bEncodeRes);
            }
        }
    }
}

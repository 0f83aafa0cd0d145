/*
 * Builds the display state for a single image that is shown either through a begin and end view
 * frame or fitted whole as a printed page. The constructor stores the model and root path, then
 * either parses the frames and works out the begin scale, the end scale and the animation time, or
 * fits the whole image into Bound_Box. The frame and scale methods read Image_Width and
 * Image_Height, which read Model, JournalDataPath and panimTempPath, so all three must be set
 * before those methods run. If the image cannot be opened, its size and the bitmap both come from
 * an error image that is saved once into a temp folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CustomControls.Common;
using System.Windows;
using System.Windows.Media.Imaging;
using System.IO;
using System.Drawing.Imaging;
using System.Windows.Controls;

namespace CustomControls.Panim
{
    public class PanimViewModel : CommonBaseViewModel
    {
        //翻页动画用temp目录，
        public string panimTempPath;
        #region 字段

        private BitmapSource _ImagePath;
        private PanimModel _Model;
        private string _JournalDataPath;
        private double? _ScaleX;
        private double? _ScaleY;

        private double? _CurrentHorizontalOffset;
        private double? _CurrentVerticalOffset;

        private double _Row1Height;
        /// <summary>
        /// Writing this public field directly skips the change notification that the Row3Height
        /// setter raises.
        /// </summary>
        public double _Row3Height;

        #endregion

        #region 属性

        public BitmapSource ImagePath
        {
            get
            {
                return _ImagePath;
            }
            set
            {
                _ImagePath = value;
                RaisePropertyChanged("ImagePath");
            }
        }

        /// <summary>
        /// A nonzero model width wins; otherwise the file is opened every time this is read, so a
        /// zero model width costs one disk load per read.
        /// </summary>
        public Int32 Image_Width
        {
            get
            {
                if (Model.Image_Width != 0)
                {
                    return Model.Image_Width;
                }
                else
                {
                    try
                    {

                        // The path is plain concatenation, so any separator between the root path
                        // and Image_Path has to be part of one of them; the using block frees the
                        // file as soon as the width is read.
                        using (var bitmap = new System.Drawing.Bitmap(this.JournalDataPath + Model.Image_Path))
                        {
                            return bitmap.Width;
                        }

                    }
                    catch
                    {
                        // Any exception while loading lands here, and the width of the error image
                        // is returned in place of the real width.
                        string errorPng = this.panimTempPath + "\\ImageError.png";
                        // The resource is saved only when the file is missing, so later failures
                        // reuse the same file.
                        if (!File.Exists(errorPng))
                            CustomControls.Common.Resource1.ImageError.Save(errorPng);

                        using (var bmap = new System.Drawing.Bitmap(errorPng))
                        {
                            return bmap.Width;
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Same rules as Image_Width: a nonzero model value, else the loaded file, else the error
        /// image.
        /// </summary>
        public Int32 Image_Height
        {
            get
            {
                if (Model.Image_Height != 0)
                {
                    return Model.Image_Height;
                }
                else
                {
                    try
                    {

                        using (var bitmap = new System.Drawing.Bitmap(this.JournalDataPath + Model.Image_Path))
                        {
                            return bitmap.Height;
                        }

                    }
                    catch
                    {
                        string errorPng = this.panimTempPath + "\\ImageError.png";
                        if (!File.Exists(errorPng))
                            CustomControls.Common.Resource1.ImageError.Save(errorPng);


                        using (var bmap = new System.Drawing.Bitmap(errorPng))
                        {
                            return bmap.Height;
                        }

                    }
                }
            }
        }


        #region 与动画和阅读方式相关
        /// <summary>
        /// Frame values are in image pixels, filled by InitBeginAndEndViewFrame and possibly
        /// trimmed by CalculateBeginScale.
        /// </summary>
        public double BeginViewFrameX { get; set; }

        public double BeginViewFrameY { get; set; }

        public double BeginViewFrameWidth { get; set; }

        public double BeginViewFrameHeight { get; set; }

        public double EndViewFrameX { get; set; }

        public double EndViewFrameY { get; set; }

        public double EndViewFrameWidth { get; set; }

        public double EndViewFrameHeight { get; set; }

        /// <summary>
        /// Set only by CalculateAniSpeed, so it keeps its default unless the constructor turns
        /// animation on.
        /// </summary>
        public Duration AnimationSpeed { get; set; }

        /// <summary>
        /// The default is true: only the text "false", in any case, turns it off, so null or any
        /// other text reads as true.
        /// </summary>
        public bool TouchToScale
        {
            get
            {
                bool bResTouchToScale = true;
                // The setter stores bool.ToString(), which gives "True" or "False"; the
                // case-insensitive compare reads that back correctly.
                if (Model.Touch_To_Scale != null && Model.Touch_To_Scale.ToLower() == "false")
                {
                    bResTouchToScale = false;
                }

                return bResTouchToScale;
            }
            set
            {
                Model.Touch_To_Scale = value.ToString();
            }
        }
        /// <summary>
        /// The opposite default to TouchToScale: only "true", in any case, gives true, and null or
        /// any other text gives false.
        /// </summary>
        public bool Use_As_Printed_Page
        {
            get
            {
                bool bRes = false;
                if (Model.Use_As_Printed_Page != null && Model.Use_As_Printed_Page.ToLower() == "true")
                {
                    bRes = true;
                }

                return bRes;

            }
            set
            {
                Model.Use_As_Printed_Page = value.ToString();
            }
        }
        /// <summary>
        /// Same opt-in parsing as Use_As_Printed_Page.
        /// </summary>
        public bool Need_Auto_Scroll
        {
            get
            {
                bool bRes = false;
                if (Model.Need_Auto_Scroll != null && Model.Need_Auto_Scroll.ToLower() == "true")
                {
                    bRes = true;
                }

                return bRes;

            }
            set
            {
                Model.Need_Auto_Scroll = value.ToString();
            }
        }

        public bool Auto_Scroll_Loop
        {
            get
            {
                bool bRes = false;
                if (Model.Auto_Scroll_Loop != null && Model.Auto_Scroll_Loop.ToLower() == "true")
                {
                    bRes = true;
                }

                return bRes;

            }
            set
            {
                Model.Auto_Scroll_Loop = value.ToString();
            }
        }

        public string Sub_Image_Path
        {
            get
            {
                return Model.Sub_Image_Path;
            }

            set
            {
                Model.Sub_Image_Path = value;
            }
        }

        public enumAnimationSpeed Auto_Scroll_Speed
        {
            get
            {
                return Model.Auto_Scroll_Speed;
            }
        }

        public List<HotAreaModel> Hot_Area_List
        {
            get
            {
                return Model.Hot_Area_List;
            }
            set
            {
                Model.Hot_Area_List = value;
            }
        }
        #endregion

        #region 各种缩放方式计算值

        /// <summary>
        /// Frame origin in scaled units. For example, a frame X of 100 at BeginScale 0.5 gives 50,
        /// which the constructor uses as the first horizontal offset.
        /// </summary>
        public double BeginTransformX
        {
            get
            {
                return BeginViewFrameX * BeginScale;
            }
        }

        public double BeginTransformY
        {
            get
            {
                return BeginViewFrameY * BeginScale;
            }
        }

        /// <summary>
        /// EndScale stays 0 unless CalculateEndScale has run, and then this returns 0.
        /// </summary>
        public double EndTransformX
        {
            get
            {
                return EndViewFrameX * EndScale;
            }
        }

        public double EndTransformY
        {
            get
            {
                return EndViewFrameY * EndScale;
            }
        }

        public double BeginScale { get; set; }

        public double EndScale { get; set; }

        //加是不是有点多余，增加阅读交互方式的时候加的，原来也是为了支持动画
        public double? ScaleX
        {
            get
            {
                return _ScaleX;
            }
            set
            {
                _ScaleX = value;
                RaisePropertyChanged("ScaleX");
            }
        }

        public double? ScaleY
        {
            get
            {
                return _ScaleY;
            }
            set
            {
                _ScaleY = value;
                RaisePropertyChanged("ScaleY");
            }
        }

        public double? CurrentHorizontalOffset
        {
            get
            {
                return _CurrentHorizontalOffset;
            }
            set
            {
                _CurrentHorizontalOffset = value;
                RaisePropertyChanged("CurrentHorizontalOffset");
            }
        }

        public double? CurrentVerticalOffset
        {
            get
            {
                return _CurrentVerticalOffset;
            }
            set
            {
                _CurrentVerticalOffset = value;
                RaisePropertyChanged("CurrentVerticalOffset");
            }
        }

        /// <summary>
        /// In auto-scroll mode the constructor sets this and Row3Height to the view height divided
        /// by BeginScale; otherwise it sets both to 0.
        /// </summary>
        public double Row1Height
        {
            get
            {
                return _Row1Height;
            }
            set
            {
                _Row1Height = value;
                RaisePropertyChanged("Row1Height");
            }
        }

        public double Row3Height
        {
            get
            {
                return _Row3Height;
            }
            set
            {
                _Row3Height = value;
                RaisePropertyChanged("Row3Height");
            }
        }

        /// <summary>
        /// The scroll bar is visible unless the model text is "false", in any case.
        /// </summary>
        public ScrollBarVisibility ShowScroll
        {
            get
            {
                bool bShowScroll = true;
                if (Model.Show_Scroll != null && Model.Show_Scroll.ToLower() == "false")
                {
                    bShowScroll = false;
                }

                if (bShowScroll)
                {
                    return ScrollBarVisibility.Visible;
                }
                return ScrollBarVisibility.Hidden;
            }
        }


        /// <summary>
        /// Set only in the printed-page branch. It comes from BitmapImage.Width and Height, which
        /// WPF reports in device-independent units, so it can differ from the pixel size when the
        /// file's DPI is not 96.
        /// </summary>
        public System.Windows.Size ImageSize
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// The setter raises no change notification, so bindings on the derived properties are not
        /// refreshed when the model is replaced.
        /// </summary>
        public PanimModel Model
        {
            get
            {
                return _Model;
            }
            set
            {
                _Model = value;
            }
        }

        public string JournalDataPath
        {
            get
            {
                return _JournalDataPath;
            }
            set
            {
                _JournalDataPath = value;
            }
        }

        public PanimView View { get; set; }

        /// <summary>
        /// True only when an end frame exists and its text differs from the begin frame text.
        /// </summary>
        public bool UseAnimation { get; set; }

        #endregion

        #region 方法

        /// <summary>
        /// Each frame text has its first and last characters dropped and the rest split on commas
        /// and spaces. For example, "{10, 20, 300, 400}" gives X 10, Y 20, W 300 and H 400. Fewer
        /// than four numbers throws IndexOutOfRangeException, extra numbers are ignored, and
        /// parsing follows the current culture.
        /// </summary>
        private void InitBeginAndEndViewFrame()
        {
            if (!String.IsNullOrEmpty(Model.Begin_View_Frame))
            {
                String beginStr = Model.Begin_View_Frame.Substring(1, Model.Begin_View_Frame.Length - 2);
                String[] beginArr = beginStr.Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                Rect beginRect = new Rect(Convert.ToDouble(beginArr[0]), Convert.ToDouble(beginArr[1]), Convert.ToDouble(beginArr[2]), Convert.ToDouble(beginArr[3]));
                this.BeginViewFrameX = beginRect.X;
                this.BeginViewFrameY = beginRect.Y;
                this.BeginViewFrameWidth = beginRect.Width;
                this.BeginViewFrameHeight = beginRect.Height;
            }
            else
            {
                // Without a begin frame, the frame is the whole image, so CalculateBeginScale then
                // fits the entire picture.
                this.BeginViewFrameX = 0;
                this.BeginViewFrameY = 0;
                this.BeginViewFrameWidth = Image_Width;
                this.BeginViewFrameHeight = Image_Height;
            }

            // Only null is tested here; a non-null end frame must follow the same four-number
            // form, and an empty string throws in Substring. With no end frame, the End fields
            // stay 0.
            if (Model.End_View_Frame != null)
            {
                String endStr = Model.End_View_Frame.Substring(1, Model.End_View_Frame.Length - 2);
                String[] endArr = endStr.Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                Rect endRect = new Rect(Convert.ToDouble(endArr[0]), Convert.ToDouble(endArr[1]), Convert.ToDouble(endArr[2]), Convert.ToDouble(endArr[3]));
                this.EndViewFrameX = endRect.X;
                this.EndViewFrameY = endRect.Y;
                this.EndViewFrameWidth = endRect.Width;
                this.EndViewFrameHeight = endRect.Height;
            }
        }

        /// <summary>
        /// Works out the end scale as the largest scale that keeps the whole end frame inside
        /// Bound_Box. For example, Bound_Box 800x600 and a 400x400 frame give min(2, 1.5) = 1.5.
        /// With TouchToScale, the result is raised to at least the scale that fits the whole image.
        /// </summary>
        private void CalculateEndScale()
        {
            if (Model.End_View_Frame == null)
            {
                EndScale = 1;
                return;
            }

            // A frame running past the right edge is rebuilt with the same ratio X/W so that it
            // ends exactly at the image edge. Example: X 300, W 900, image 1000 give X/(X+W) =
            // 1/4, so X becomes 250 and W 750.
            if (EndViewFrameWidth + EndViewFrameX > Image_Width)
            {
                double offsetShare = EndViewFrameX / (EndViewFrameX + EndViewFrameWidth);
                EndViewFrameWidth = Image_Width * (1 - offsetShare);
                EndViewFrameX = Image_Width * offsetShare;
            }

            // The same proportional trim for the bottom edge, using Y/(Y+H).
            if (EndViewFrameHeight + EndViewFrameY > Image_Height)
            {

                double offsetShare = EndViewFrameY / (EndViewFrameY + EndViewFrameHeight);
                EndViewFrameHeight = Image_Height * (1 - offsetShare);
                EndViewFrameY = Image_Height * offsetShare;
            }

            double boundBoxWidth = Bound_Box.Width;
            double boundBoxHeight = Bound_Box.Height;

            // A frame width of 0 gives Infinity in double arithmetic, so Math.Min then picks the
            // height ratio.
            double viewFrameWidthResize = boundBoxWidth / EndViewFrameWidth;
            double viewFrameHeightResize = boundBoxHeight / EndViewFrameHeight;

            double scale = Math.Min(viewFrameWidthResize, viewFrameHeightResize);

            // Example: an image of 2000x1000 in an 800x600 box gives a candidate of min(0.4, 0.6)
            // = 0.4; with the frame scale at 1.5, Max keeps 1.5.
            if (TouchToScale)
            {
                double imageWidthCand = boundBoxWidth / Image_Width;
                double imageHeightCand = boundBoxHeight / Image_Height;

                double scaleCand = Math.Min(imageWidthCand, imageHeightCand);
                scale = Math.Max(scale, scaleCand);

            }

            EndScale = scale;
        }

        /// <summary>
        /// Maps the speed setting to a duration: VERY_FAST 1 s, FAST 2 s, NORMAL 3 s, SLOW 4 s and
        /// VERY_SLOW 5 s. Any other value also gets 3 s.
        /// </summary>
        private void CalculateAniSpeed()
        {
            TimeSpan ts = new TimeSpan(0, 0, 0, 3, 0);

            switch (Model.Animation_Speed)
            {
                case enumAnimationSpeed.VERY_FAST:
                    ts = new TimeSpan(0, 0, 0, 1, 0);
                    break;
                case enumAnimationSpeed.FAST:
                    ts = new TimeSpan(0, 0, 0, 2, 0);
                    break;
                case enumAnimationSpeed.NORMAL:
                    ts = new TimeSpan(0, 0, 0, 3, 0);
                    break;
                case enumAnimationSpeed.SLOW:
                    ts = new TimeSpan(0, 0, 0, 4, 0);
                    break;
                case enumAnimationSpeed.VERY_SLOW:
                    ts = new TimeSpan(0, 0, 0, 5, 0);
                    break;
                default:
                    ts = new TimeSpan(0, 0, 0, 3, 0);
                    break;
            }

            // The TimeSpan converts to a Duration implicitly.
            AnimationSpeed = ts;

        }

        /// <summary>
        /// Same calculation as CalculateEndScale, but for the begin frame. No null check is needed
        /// because InitBeginAndEndViewFrame always fills the begin frame, using the whole image
        /// when there is no text.
        /// </summary>
        private void CalculateBeginScale()
        {

            // A frame running past the image edge is trimmed in the same proportional way as the
            // end frame.
            if (BeginViewFrameWidth + BeginViewFrameX > Image_Width)
            {
                double offsetShare = BeginViewFrameX / (BeginViewFrameX + BeginViewFrameWidth);
                BeginViewFrameWidth = Image_Width * (1 - offsetShare);
                BeginViewFrameX = Image_Width * offsetShare;
            }

            if (BeginViewFrameHeight + BeginViewFrameY > Image_Height)
            {

                double offsetShare = BeginViewFrameY / (BeginViewFrameY + BeginViewFrameHeight);
                BeginViewFrameHeight = Image_Height * (1 - offsetShare);
                BeginViewFrameY = Image_Height * offsetShare;
            }

            double boundBoxWidth = Bound_Box.Width;
            double boundBoxHeight = Bound_Box.Height;
            double viewFrameWidthResize = boundBoxWidth / BeginViewFrameWidth;
            double viewFrameHeightResize = boundBoxHeight / BeginViewFrameHeight;

            double scale = Math.Min(viewFrameWidthResize, viewFrameHeightResize);

            if (TouchToScale)
            {
                double imageWidthCand = boundBoxWidth / Image_Width;
                double imageHeightCand = boundBoxHeight / Image_Height;

                double scaleCand = Math.Min(imageWidthCand, imageHeightCand);
                scale = Math.Max(scale, scaleCand);

            }

            BeginScale = scale;
        }

        /// <summary>
        /// Halves every scale, and both offsets with them: they are frame origins in scaled units,
        /// or in auto-scroll mode the Bound_Box height, which is halved too. A null ScaleX or
        /// ScaleY stays null.
        /// </summary>
        public void ResetSizeWhenEmbedByPanim()
        {
            this.EndScale /= 2;
            this.BeginScale /= 2;
            this.ScaleX = this.ScaleX / 2;
            this.ScaleY = this.ScaleY / 2;

            this.CurrentHorizontalOffset = this.CurrentHorizontalOffset / 2;
            this.CurrentVerticalOffset = this.CurrentVerticalOffset / 2;
        }
        #endregion

        #region 构造函数
        //二级路径通过构造函数加载
        public PanimViewModel(PanimModel model, string rootPath)
            : base(model)
        {
            // GetTempPath ends with a separator, so this gives ...\FPCViewerTemp\PANIM.
            // CreateDirectory also creates FPCViewerTemp if it is missing.
            var tempPath = System.IO.Path.GetTempPath() + "FPCViewerTemp\\";

            var panimTempDir = tempPath + "PANIM";
            if (!Directory.Exists(panimTempDir))
             {
                 Directory.CreateDirectory(panimTempDir);
             };
            // Set before any size getter runs, so the error-image fallback has a folder to write
            // to.
            this.panimTempPath = panimTempDir;

            UseAnimation = false;

            // Must come before Use_As_Printed_Page is read, since that getter reads Model.
            this.Model = model;

            this.JournalDataPath = rootPath;

            if (!Use_As_Printed_Page)
            {
                // Parsing must come before the scale step, because CalculateBeginScale reads the
                // frame values and may trim them.
                InitBeginAndEndViewFrame();

                //scale is based on parameters of x,y,width,height
                CalculateBeginScale();

                // The check compares frame text, not values: "{0,0,10,10}" and "{0, 0, 10, 10}"
                // count as different and turn animation on.
                if ((Model.End_View_Frame != null) && (Model.End_View_Frame != Model.Begin_View_Frame))
                {
                    UseAnimation = true;

                    CalculateEndScale();

                    CalculateAniSpeed();
                }

                // Offsets are taken from the begin frame after BeginScale is set, because the
                // transforms multiply by it.
                CurrentHorizontalOffset = BeginTransformX;
                CurrentVerticalOffset = BeginTransformY;

                ScaleX = this.BeginScale;
                ScaleY = this.BeginScale;

                //auto scroll
                if (Need_Auto_Scroll)
                {
                    // Example: a view height of 600 and BeginScale 0.5 give rows of 1200, and the
                    // vertical offset becomes 600, which is the top row's height times BeginScale.
                    // This replaces the offset set from BeginTransformY.
                    double height = Bound_Box.Height;
                    double realHeight = height / BeginScale;
                    Row1Height = realHeight;
                    Row3Height = realHeight;
                    CurrentVerticalOffset = height;
                }
                else
                {
                    Row1Height = 0;
                    Row3Height = 0;
                }
            }
            else
            {
                // Printed-page mode shows the whole image from the top-left corner, and BeginScale
                // and EndScale stay 0.
                CurrentHorizontalOffset = 0;
                CurrentVerticalOffset = 0;

                double viewWidth = Bound_Box.Width;
                double viewHeight = Bound_Box.Height;

                double widthScale = viewWidth / Image_Width;
                double heightScale = viewHeight / Image_Height;

                // The smaller ratio wins so both sides fit: an 800x600 box and a 1600x900 image
                // give 0.5 and 0.667, so 0.5.
                double scale = (widthScale > heightScale) ? heightScale : widthScale;

                ScaleX = scale;
                ScaleY = scale;

                Row1Height = 0;
                Row3Height = 0;

                BitmapImage bm;
                try
                {
                    // Any exception from building the Uri (a relative path throws) or loading the
                    // image falls through to the error image.
                    bm = new BitmapImage(new Uri(JournalDataPath + Model.Image_Path));
                }
                catch
                {
                    // Same fallback as the size getters: the error image in the temp folder.
                    string errorPng = this.panimTempPath + "\\ImageError.png";
                    if (!File.Exists(errorPng))
                        CustomControls.Common.Resource1.ImageError.Save(errorPng);
                    bm = new BitmapImage(new Uri(errorPng));
                }
                ImageSize = new Size(bm .Width, bm.Height);
            }
            
        }
        #endregion
    }
}

/*
 * Lets the user move, rotate and zoom a picture on its parent canvas, and puts it back to its
 * starting place when asked or when it is pushed off the page. Each mouse command passes its event
 * on to a matching method, but only when Model.Need_Drag_Drop is true. Pressing a button stores
 * the pointer position and a reference point in start and origin, and MouseMoveMethod reads them
 * to drag (left button) or rotate (right button). MouseMoveMethod also records the picture's
 * outermost corners, which MouseUpMethod compares with pagesize to decide whether to reset. The
 * static SelectedViewModel is shared by every instance, so the picture touched last is drawn above
 * the others.
 */
namespace CustomControls.Picture
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using CustomControls.Common;
    using GalaSoft.MvvmLight.Command;

    /// <summary>
    /// 图片控件的ViewModel
    /// </summary>
    public class PictureViewModel : CommonBaseViewModel
    {
        /// <summary>
        /// Initializes a new instance of the PictureViewModel class.
        /// </summary>
        public PictureViewModel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the PictureViewModel class.
        /// </summary>
        /// <param name="model">图片控件的model</param>
        /// <param name="dataPath">根目录</param>
        public PictureViewModel(PictureModel model, string dataPath, Size size)
            : base(model)
        {
            // Stored for MouseUpMethod, which uses the page width and height to tell whether the
            // picture has been dragged against the right or bottom edge.
            this.pagesize = size;
            string imgpath = null;
            // The root and Image_Loc are joined with no separator added. A null dataPath also
            // takes this branch, and concatenating null gives just Image_Loc.
            if (dataPath != string.Empty)
            {
                imgpath = dataPath + model.Image_Loc;
            }
            else
            {
                imgpath = model.Image_Loc;
            }

            var pluginRes = ControlHelper.ExtendModel.EncryptedPluginRes;
            try
            {
                // This is only a load test. If Uri rejects the path (a relative path, for example)
                // or the image cannot be built, the catch below puts the error picture in its
                // place.
                var loadTest=new  BitmapImage(new Uri(imgpath));
            }
            catch (System.Exception)
            {
                imgpath = "../Common/Theme/Image/ImageError.png";  
            }
            // Setting ImagePath raises its change notification, so the bound image shows either
            // the resolved file or the fallback.
            this.ImagePath = imgpath;
            this.Model = model;
            this.JournalDataPath = dataPath;
        }

        public BitmapImage picbmp;
        /// <summary>
        /// 图片控件的View
        /// </summary>
        public PictureView picview;

        /// <summary>
        /// 控件的View
        /// </summary>
        public PictureView View { get; set; }

        /// <summary>
        /// 控件的坐标
        /// </summary>
        private Vector origin;

        /// <summary>
        /// 鼠标的坐标
        /// </summary>
        private Vector start;

        /// <summary>
        /// 页面的大小
        /// </summary>
        private Size pagesize;

        /// <summary>
        /// 控件的横坐标
        /// </summary>
        private double _TranslateformX;

        /// <summary>
        /// 控件的纵坐标
        /// </summary>
        private double _TranslateformY;

        /// <summary>
        /// 控件的横向比例
        /// </summary>
        private double _ScaleX = 1;

        /// <summary>
        ///  控件的纵向比例
        /// </summary>
        private double _ScaleY = 1;

        /// <summary>
        /// 控件的旋转角度
        /// </summary>
        private double _RotateAngle;

        /// <summary>
        /// 控件的层次
        /// </summary>
        private int _Zindex;

        /// <summary>
        /// 左鼠标点击的命令
        /// </summary>
        private RelayCommand<MouseButtonEventArgs> _MouseLeftButtonDownCommand;

        /// <summary>
        /// 左鼠标按下的命令
        /// </summary>
        /// <param name="e">鼠标参数</param>
        public void MouseLeftButtonDownMethod(MouseButtonEventArgs e)
        {
            // Each interaction hides the logo image and brings this picture to the front. Marking
            // the event handled stops it from bubbling to parent elements.
            this.picview.logoimg.Visibility = Visibility.Hidden;
            this.SetZIndex();
            e.Handled = true;
            // A single click starts a drag. The pointer position in canvas coordinates and the
            // current translation are stored for MouseMoveMethod, and capturing the mouse keeps
            // move and up events coming even when the pointer leaves the element.
            if (e.ClickCount == 1)
            {
                var element = e.OriginalSource as FrameworkElement;
                this.start = (Vector)e.GetPosition(this.View.Parent as Canvas);
                this.origin = new Vector(this.TranslateformX, this.TranslateformY);
                element.Cursor = Cursors.Hand;
                element.CaptureMouse();
            }
            else if (e.ClickCount == 2)
            {
                // A double click resets the transform. NowResetPic then blocks left-drag moves
                // until the mouse is released, because start and origin still hold the values from
                // before the reset and using them would move the picture away again.
                this.Reset();
                this.NowResetPic = true;
            }
        }

        /// <summary>
        /// 左鼠标被按下
        /// </summary>
        public RelayCommand<MouseButtonEventArgs> MouseLeftButtonDownCommand
        {
            get
            {
                // The command is created on first access and reused after that. Need_Drag_Drop is
                // read on every event, so changing the model flag takes effect at once.
                return _MouseLeftButtonDownCommand
                    ?? (_MouseLeftButtonDownCommand = new RelayCommand<MouseButtonEventArgs>(
                    delegate(MouseButtonEventArgs e)
                    {
                        if (this.Model.Need_Drag_Drop)
                        {
                            this.MouseLeftButtonDownMethod(e);
                        }
                    })); 
            }
        }

        /// <summary>
        /// 右鼠标被按下的命令
        /// </summary>
        private RelayCommand<MouseButtonEventArgs> _MouseRightButtonDownCommand;

        /// <summary>
        /// 右鼠标按下
        /// </summary>
        /// <param name="e">鼠标参数</param>
        public void MouseRightButtonDownMethod(MouseButtonEventArgs e)
        {
            this.picview.logoimg.Visibility = Visibility.Hidden;
            this.SetZIndex();
            e.Handled = true;
            var element = e.OriginalSource as FrameworkElement;
            element.Cursor = Cursors.ScrollAll;
            e.Handled = true;
            this.start = (Vector)e.GetPosition(this.View.Parent as Canvas);
            // The pivot for rotation is the centre of mainBorder, converted into canvas
            // coordinates so that it already includes the current translation and transforms. For
            // a 200x100 border that is local point (100,50).
            var middlex = this.View.mainBorder.ActualWidth / 2;
            var middley =   this.View.mainBorder.ActualHeight / 2;
            var centerpoint =   this.View.mainBorder.TranslatePoint(new Point(middlex, middley), this.View.Parent as Canvas);
            this.origin = (Vector)centerpoint;
            element.CaptureMouse();
        }

        /// <summary>
        /// 右鼠标的命令
        /// </summary>
        public RelayCommand<MouseButtonEventArgs> MouseRightButtonDownCommand
        {
            get
            {
                // Built lazily like the left-button command, with the same Need_Drag_Drop check.
                return _MouseRightButtonDownCommand
                    ?? (_MouseRightButtonDownCommand = new RelayCommand<MouseButtonEventArgs>(
                    delegate(MouseButtonEventArgs e)
                    {
                        if (this.Model.Need_Drag_Drop)
                        {
                            this.MouseRightButtonDownMethod(e);
                        }
                    })); 
            }
        }

        /// <summary>
        /// 左鼠标抬起的命令
        /// </summary>
        private RelayCommand<MouseButtonEventArgs> _MouseUpCommand;

        /// <summary>
        /// 鼠标抬起
        /// </summary>
        /// <param name="e">鼠标事件</param>
        public void MouseUpMethod(MouseButtonEventArgs e)
        {
            e.Handled = true;
            var element = e.OriginalSource as FrameworkElement;

            // Each test needs three of the four extreme corners to be within 10 pixels of an edge
            // or past it, meaning the picture has been pushed mostly off that side. With a page
            // 1000 wide, the right-edge test needs X >= 990. The corners come from the last
            // MouseMoveMethod call.
            if (leftmost.X <= 10 && topmost.X <= 10 && bottommost.X <= 10)
            {
                this.Reset();
            }
            if (rightmost.X >= pagesize.Width -10& topmost.X >= pagesize.Width-10 && bottommost.X >= pagesize.Width-10)
            {
                this.Reset();
            }
            if (bottommost.Y >= pagesize.Height-10 && leftmost.Y >= pagesize.Height-10 && rightmost.Y >= pagesize.Height-10)
            {
                this.Reset();
            }
            if (topmost.Y <= 10 && leftmost.Y <= 10 && rightmost.Y <= 10)
            {
                this.Reset();
            }

            // Releases the capture taken on button down and clears NowResetPic, so the next drag
            // moves the picture again.
            element.ReleaseMouseCapture();
            element.Cursor = Cursors.Arrow;
            NowResetPic = false;        
        }

        /// <summary>
        /// 左鼠标抬起
        /// </summary>
        public RelayCommand<MouseButtonEventArgs> MouseUpCommand
        {
            get
            {
                return _MouseUpCommand
                    ?? (_MouseUpCommand = new RelayCommand<MouseButtonEventArgs>(
                    delegate(MouseButtonEventArgs e)
                    {
                        if (this.Model.Need_Drag_Drop)
                        {
                            this.MouseUpMethod(e);
                        }
                    })); 
            }
        }

        /// <summary>
        /// 移动的命令
        /// </summary>
        private RelayCommand<MouseEventArgs> _MouseMoveCommand;

        /// <summary>
        /// 保存控件四角的坐标
        /// </summary>
        Point leftmost = new Point();

        /// <summary>
        /// Together with leftmost, topmost and bottommost, these hold the picture's extreme corners
        /// in parent coordinates. MouseMoveMethod writes them and MouseUpMethod reads them.
        /// </summary>
        Point rightmost = new Point();

        /// <summary>
        /// 保存控件四角的坐标
        /// </summary>
        Point topmost = new Point();

        Point bottommost = new Point();
        /// <summary>
        /// 鼠标移动
        /// </summary>
        /// <param name="e">鼠标参数</param>
        public void MouseMoveMethod(MouseEventArgs e)
        {
            e.Handled = true;

            // These are the border's corners in parent coordinates after its transforms. topLeft is
            // (0,0), topRight is the top-right corner, bottomLeft is the bottom-left corner and
            // bottomRight is the bottom-right corner.
            var topLeft = View.mainBorder.TranslatePoint(new Point(0, 0), (UIElement)this.View.Parent);
            var topRight = View.mainBorder.TranslatePoint(new Point(View.mainBorder.ActualWidth, 0), (UIElement)this.View.Parent);
            var bottomLeft = View.mainBorder.TranslatePoint(new Point(0, View.mainBorder.ActualHeight), (UIElement)this.View.Parent);
            var bottomRight = View.mainBorder.TranslatePoint(new Point(View.mainBorder.ActualWidth, View.mainBorder.ActualHeight), (UIElement)this.View.Parent);
            // C# keeps the sign of the left operand in %, so a negative remainder is brought into
            // 0 to 360: -30 degrees counter-clockwise is the same turn as 330.
            var normalizedAngle=this.RotateAngle % 360;
            if (normalizedAngle < 0) normalizedAngle += 360;
            // Each quarter turn changes which original corner lies furthest in each direction.
            // After a 45 degree clockwise turn, the bottom-left corner is furthest left, the
            // top-left highest, the top-right furthest right and the bottom-right lowest. An angle
            // of exactly 90 still uses this first mapping.
            if (normalizedAngle <= 90)
            {
                leftmost = bottomLeft;
                rightmost = topRight;
                topmost = topLeft;
                bottommost = bottomRight;
            }
            else if (normalizedAngle <= 180)
            {
                leftmost = bottomRight;
                topmost = bottomLeft;
                rightmost = topLeft;
                bottommost = topRight;
            }
            else if (normalizedAngle <= 270)
            {
                leftmost = topRight;
                topmost = bottomRight;
                rightmost = bottomLeft;
                bottommost = topLeft;
            }
            else if (normalizedAngle <= 360)
            {
                leftmost = topLeft;
                topmost = topRight;
                rightmost = bottomRight;
                bottommost = bottomLeft;
            }
         

            // The new translation is origin plus the pointer's movement since the press. With
            // origin (50,20), start (100,100) and end (130,90), offset is (-30,10), which gives X
            // 80 and Y 10.
            if (e.LeftButton == MouseButtonState.Pressed && NowResetPic == false)
            {
                //控件被移动
                var end = (Vector)e.GetPosition(this.View.Parent as Canvas);
                var offset = this.start - end;
                this.TranslateformX = this.origin.X - offset.X;
                this.TranslateformY = this.origin.Y - offset.Y;
            }
            else if (e.RightButton == MouseButtonState.Pressed)
            {
                //控件被旋转
                var end = (Vector)e.GetPosition(this.View.Parent as Canvas);
                // Vector.AngleBetween returns the signed angle in degrees between the
                // pivot-to-previous-pointer vector and the pivot-to-current-pointer vector. With
                // pivot (0,0), start (10,0) and end (0,10) it returns 90. Setting start to end
                // afterwards means each move adds only the latest turn, not the total since the
                // press. This branch does not check NowResetPic.
                var vOld = this.start - this.origin;
                var vNew = end - this.origin;
                var angle = Vector.AngleBetween(vOld, vNew);
                this.RotateAngle = this.RotateAngle + angle;
                this.start = end;
            }
        }

        public double ScaleX
        {
            get
            {
                return _ScaleX;

            }
            set
            {
                // Values of 0.2 or less are ignored, yet the notification is still raised so that
                // bindings read back the kept value.
                if (value > 0.2)
                    _ScaleX = value;
               RaisePropertyChanged("ScaleX");
            }
        }
        public double ScaleY
        {
            get
            {
                return _ScaleY;

            }
            set
            {
                // Same lower limit as ScaleX, so the two can drift apart only if set separately.
                if (value > 0.2)
                    _ScaleY = value;
                RaisePropertyChanged("ScaleY");
            }
        }
        /// <summary>
        /// 鼠标移动
        /// </summary>
        public RelayCommand<MouseEventArgs> MouseMoveCommand
        {
            get
            {
                return _MouseMoveCommand
                    ?? (_MouseMoveCommand = new RelayCommand<MouseEventArgs>(
                    delegate(MouseEventArgs e)
                    {
                        if (this.Model.Need_Drag_Drop)
                        {
                            this.MouseMoveMethod(e);
                        }
                    })); 
            }
        }

        /// <summary>
        /// 滚动轮的命令
        /// </summary>
        private RelayCommand<MouseWheelEventArgs> _MouseWheelCommand;

        /// <summary>
        /// 滚动轮
        /// </summary>
        /// <param name="e">滚动轮参数</param>
        public void MouseWheelMethod(MouseWheelEventArgs e)
        {
           
            this.picview.logoimg.Visibility = Visibility.Hidden;
            this.SetZIndex();
            e.Handled = true;
            // Each wheel event changes both scales by 0.5 * delta, which is 0.1, up or down
            // depending only on the sign of e.Delta, not its size.
            var delta = e.Delta > 0 ? 0.2 : -0.2;
            //控件放大缩小
            if (e.Delta <= 0)
            {
                if (this.ScaleX < 0.1 || this.ScaleY < 0.1)
                {
                    return;
                }
            }

            // Measured in mainBorder's own coordinates before the scale changes, so the shift
            // below is based on the pointer's distance from the border centre.
            var mouseLocation = e.GetPosition(this.View.mainBorder);
            this.ScaleX = this.ScaleX +0.5* delta;
            this.ScaleY = this.ScaleY +0.5*delta;
            // The translation is skipped when either scale is left under 0.21.
            if (this.ScaleX < 0.21 || this.ScaleY < 0.21)
            {
                    return;
            }
          // The picture is shifted against the pointer's offset from centre. With a 200x100
          // border, the pointer at (150,50) and zooming in (delta 0.2), X changes by
          // -(150-100)*0.2*0.5 = -5 and Y by 0.
          this.TranslateformX = this.TranslateformX+( -(mouseLocation.X -   this.View.mainBorder.ActualWidth / 2)) * delta * 0.5;
              this.TranslateformY = this.TranslateformY+( -(mouseLocation.Y -   this.View.mainBorder.ActualHeight / 2)) * delta * 0.5;
        }

        /// <summary>
        /// True from a double click until the next mouse up. While it is set, MouseMoveMethod
        /// ignores left-button drags.
        /// </summary>
        private bool NowResetPic { get; set; }

        /// <summary>
        /// Returns the transform to identity, with scale 1, no translation and no rotation. Each
        /// setter raises its own notification, and a scale of 1 passes the setters' lower limit.
        /// </summary>
        public void Reset()
        {
            this.ScaleX = 1;
            this.ScaleY = 1;
            this.TranslateformX = 0;
            this.TranslateformY = 0;
            this.RotateAngle = 0;
        }
        /// <summary>
        /// 滚动轮的命令
        /// </summary>
        public RelayCommand<MouseWheelEventArgs> MouseWheelCommand
        {
            get
            {
                return _MouseWheelCommand
                    ?? (_MouseWheelCommand = new RelayCommand<MouseWheelEventArgs>(
                    delegate(MouseWheelEventArgs e)
                    {
                        if (this.Model.Need_Drag_Drop)
                        {
                            this.MouseWheelMethod(e);
                        }
                    })); 
            }
        }

        /// <summary>
        /// 图片控件的model
        /// </summary>
        private PictureModel pictureModel;

        /// <summary>
        /// 图片控件的model
        /// </summary>
        public PictureModel Model
        {
            // Each mouse command reads Need_Drag_Drop from this model, so it must be assigned
            // before any event arrives. The parameterless constructor leaves it null.
            get { return this.pictureModel; }
            set { this.pictureModel = value; }
        }

        /// <summary>
        /// 是否启用动画
        /// </summary>
        public bool UseAnimation { get; set; }

        /// <summary>
        /// 根目录
        /// </summary>
        public string JournalDataPath { get; set; }



        /// <summary>
        /// 图片位置
        /// </summary>
        private string _ImagePath;

        /// <summary>
        /// 图片位置
        /// </summary>
        public string ImagePath
        {
            get { return this._ImagePath; }
            set 
            { 
                // The notification lets the bound image reload whenever the path changes.
                this._ImagePath = value;
                this.RaisePropertyChanged("ImagePath");
            }
        }

        /// <summary>
        /// 启动
        /// </summary>
        public override void Start()
        {
            // Adds nothing beyond the base start-up.
            base.Start();
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public override void Close()
        {
            // Adds nothing beyond the base shutdown.
            base.Close();
        }

        /// <summary>
        /// 设置层次
        /// </summary>
        private void SetZIndex()
        {
            // SelectedViewModel is static, so this spans every PictureViewModel. The previously
            // selected picture drops to 0 and this one rises to 1, which leaves only the most
            // recently touched picture on top.
            if (SelectedViewModel != null)
            {
                SelectedViewModel.ZIndex = 0;
            }

            this.ZIndex = 1;
            SelectedViewModel = this;
        }

        /// <summary>
        /// 控件的横坐标
        /// </summary>
        public double TranslateformX
        {
            get
            {
                return this._TranslateformX;
            }

            set
            {
                // The notification is raised even when the value is unchanged, so every drag step
                // updates the bound translation.
                this._TranslateformX = value;
                this.RaisePropertyChanged("TranslateformX");
            }
        }

        /// <summary>
        /// 控件的纵坐标
        /// </summary>
        public double TranslateformY
        {
            get
            {
                return this._TranslateformY;
            }

            set
            {
                this._TranslateformY = value;
                this.RaisePropertyChanged("TranslateformY");
            }
        }

      

        /// <summary>
        /// 控件的旋转角度
        /// </summary>
        public double RotateAngle
        {
            get
            {
                return this._RotateAngle;
            }

            set
            {
                // The angle builds up without limit, for example past 360 or below 0.
                // MouseMoveMethod normalises it only to pick the corner mapping.
                this._RotateAngle = value;
                this.RaisePropertyChanged("RotateAngle");
            }
        }

        /// <summary>
        /// 控件的层次
        /// </summary>
        public int ZIndex
        {
            get
            {
                return this._Zindex;
            }

            set
            {
                // Only 0 and 1 are assigned in this class, through SetZIndex.
                this._Zindex = value;
                this.RaisePropertyChanged("ZIndex");
            }
        }

        /// <summary>
        /// 当前被选择的控件
        /// </summary>
        public static PictureViewModel SelectedViewModel { get; set; }
    }
}

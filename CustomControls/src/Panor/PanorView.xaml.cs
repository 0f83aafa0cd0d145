using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CustomControls.Common;
using CustomControls.Core;

namespace CustomControls.Panor
{
    /// <summary>
    /// 全景图：先显示封面，点击后显示 Image_List 拼成的一圈全景，左右拖动转动，越过一端时从另一端接上。
    /// </summary>
    public partial class PanorView : CommonBaseView
    {
        /// <summary>
        /// The images side by side, each scaled to a height of 1; tiled sideways it closes the circle.
        /// </summary>
        private DrawingBrush panorBrush;

        /// <summary>
        /// Width of the whole strip for a height of 1.
        /// </summary>
        private double stripWidth;

        private Point lastPoint;
        private bool dragging = false;

        public PanorView()
        {
            InitializeComponent();
            // ControlHelper wires this view's full-screen events to its result; the panel's resize
            // button raises them.
            this.rootGrid.Children.Add(this.buttonPanel);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.LoadControl(sender, e);
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            this.UnLoadControl(sender, e);
        }

        public override void LoadControl(object sender, RoutedEventArgs e)
        {
            PanorViewModel vm = this.DataContext as PanorViewModel;
            if (vm.Poster_Loc == null)
            {
                this.posterImage.Visibility = Visibility.Collapsed;
            }

            DrawingGroup strip = new DrawingGroup();
            double x = 0;
            foreach (string path in vm.Image_List)
            {
                // Read at once, so the file can be encoded again while the picture is shown.
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.UriSource = new Uri(path);
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.EndInit();
                double width = (double)image.PixelWidth / image.PixelHeight;
                strip.Children.Add(new ImageDrawing(image, new Rect(x, 0, width, 1)));
                x += width;
            }
            this.stripWidth = x;
            this.panorBrush = new DrawingBrush(strip);
            this.panorBrush.TileMode = TileMode.Tile;
            this.panorBrush.Stretch = Stretch.Fill;
            this.panorBrush.ViewportUnits = BrushMappingMode.Absolute;
            this.panorRect.Fill = this.panorBrush;
            this.UpdateViewport();

            LogoModel.SetLogoPos(vm.JournalDataPath, this, logoimg);
            base.LoadControl(sender, e);
        }

        /// <summary>
        /// Encodes again the images, the poster and the logo that ControlHelper decoded.
        /// </summary>
        public override void UnLoadControl(object sender, RoutedEventArgs e)
        {
            base.UnLoadControl(sender, e);
            PanorViewModel vm = this.DataContext as PanorViewModel;
            bool flag_Encry = ControlHelper.ExtendModel.EncryptedPluginRes;
            foreach (string path in vm.Image_List)
            {
                EnDecode.ResoEncode(path, flag_Encry);
            }
            if (vm.Poster_Loc != null)
            {
                EnDecode.ResoEncode(vm.Poster_Loc, flag_Encry);
            }
            if (vm.Model.Logo_Loc != null)
            {
                EnDecode.ResoEncode(vm.JournalDataPath + vm.Model.Logo_Loc, ControlHelper.ExtendModel.EncryptedLogo);
            }
        }

        /// <summary>
        /// One strip is as high as the view and starts Turn of its width to the right.
        /// </summary>
        private void UpdateViewport()
        {
            double height = this.panorRect.ActualHeight;
            double width = this.stripWidth * height;
            this.panorBrush.Viewport = new Rect((this.DataContext as PanorViewModel).Turn * width, 0, width, height);
        }

        private void posterImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            this.posterImage.Visibility = Visibility.Collapsed;
        }

        private void panorRect_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The first layout comes before Loaded; LoadControl builds the brush and places it itself.
            if (this.panorBrush != null)
            {
                this.UpdateViewport();
            }
        }

        private void panorRect_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            this.lastPoint = e.GetPosition(this.panorRect);
            this.dragging = true;
            this.panorRect.CaptureMouse();
        }

        private void panorRect_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.dragging)
            {
                Point point = e.GetPosition(this.panorRect);
                (this.DataContext as PanorViewModel).Turn += (point.X - this.lastPoint.X) / (this.stripWidth * this.panorRect.ActualHeight);
                this.lastPoint = point;
                this.UpdateViewport();
            }
        }

        private void panorRect_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            this.dragging = false;
            this.panorRect.ReleaseMouseCapture();
        }
    }
}

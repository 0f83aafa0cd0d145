/*
 * Shows a 3D model loaded from an OBJ file and lets the user rotate it by dragging and scale it
 * with the mouse wheel. On load, the file path comes from the ThreeDimensionViewModel in
 * DataContext, and the model is built into obj before the base load runs. Mouse down starts
 * tracking, each move adds the pointer delta as degrees to CurAngleDegree according to
 * RotateStyle, and mouse up ends tracking. The handlers change only view-model properties, never
 * the scene itself.
 */
using CustomControls.Common;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;

using System.Windows;
using System.Windows.Controls;

using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;


namespace CustomControls._3D
{
    /// <summary>
    /// Interaction logic for ThreeDimensionView.xaml
    /// </summary>
    public partial class ThreeDimensionView : CommonBaseView
    {
        private PerspectiveCamera myPCamera;
        private Point mousePosition;
        /// <summary>
        /// True only between a mouse down and a mouse up on the model; MouseMove ignores events
        /// while it is false.
        /// </summary>
        private bool trackingMouseMove;

        public ThreeDimensionView()
        {
            this.InitializeComponent();
            // ControlHelper wires this view's full-screen events to its result; the panel's
            // resize button raises them.
            this.grid.Children.Add(this.buttonPanel);
        }

        private void UserControl_UnLoaded(object sender, RoutedEventArgs e)
        {
            this.UnLoadControl(sender, e);
        }

        public override void UnLoadControl(object sender, RoutedEventArgs e)
        {
            base.UnLoadControl(sender, e);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.LoadControl(sender, e);
        }

        public override  void LoadControl(object sender, RoutedEventArgs e)
        {
            // Needs a ThreeDimensionViewModel as DataContext; otherwise the cast gives null and
            // this line throws NullReferenceException.
            this.LoadObj((this.DataContext as ThreeDimensionViewModel)._3DFilePath);
            base.LoadControl(sender, e);
        }


        public void LoadObj(string filePath)
        {
            // The light goes into a new group that replaces the loaded visual's Content. Each call
            // adds one more visual to obj, so loading twice keeps both.
            Model3DGroup modelGroup = new Model3DGroup();
            modelGroup.Children.Add(this.DirectionalLight);
            Bridge_WPF.UserControls.WavefrontObjLoader loader = new Bridge_WPF.UserControls.WavefrontObjLoader();
            ModelVisual3D newObj3d = loader.LoadObjFile(filePath);
            newObj3d.Content = modelGroup;
            this.obj.Children.Add(newObj3d);
        }

        /// <summary>
        /// 动画执行完成后，要执行的回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void ViewStoryboard_Completed(object sender, EventArgs e)
        {
            base.ViewStoryboard_Completed(sender, e);
        }

        private void MouseWheel_In3DModel(object sender, MouseWheelEventArgs e)
        {
            // Returning before Handled is set lets the wheel event keep routing to other handlers.
            if (!(this.DataContext as ThreeDimensionViewModel).AllowScale)
            {
                return;
            }

            e.Handled = true;
            double minScale = 0.5d;
            double maxScale = 2;
            // Only the sign of Delta counts, so each wheel event moves the scale by exactly 0.02.
            // For example, 1.99 plus 0.02 clamps to 2, and 0.51 minus 0.02 clamps to 0.5.
            double changeValue = e.Delta > 0 ? 0.02d : -0.02d;
            double curValue = (this.DataContext as ThreeDimensionViewModel).CurScale + changeValue;
            curValue = curValue > maxScale ? maxScale : curValue;
            curValue = curValue < minScale ? minScale : curValue;
            (this.DataContext as ThreeDimensionViewModel).CurScale = curValue;
        }

        private void MouseDown_In3DModel(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            FrameworkElement frameworkElement = sender as FrameworkElement;
            this.mousePosition = e.GetPosition(null);
            this.trackingMouseMove = true;
            if (frameworkElement != null)
            {
                // Capture keeps MouseMove and MouseUp coming to this element after the pointer
                // leaves it. A sender that is not a FrameworkElement still starts tracking, but
                // without capture.
                frameworkElement.CaptureMouse();
                frameworkElement.Cursor = Cursors.Hand;
            }
        }

        private void MouseUp_In3DModel(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            FrameworkElement frameworkElement = sender as FrameworkElement;
            this.trackingMouseMove = false;
            frameworkElement.ReleaseMouseCapture();
            this.mousePosition.X = this.mousePosition.Y = 0;
            frameworkElement.Cursor = null;
        }

        private void MouseMove_In3DModel(object sender, MouseEventArgs e)
        {
            if (this.trackingMouseMove)
            {
                // Each delta is measured from the previous move event, and then the position is
                // updated, so each event adds only the motion since the last one.
                double xDiff = e.GetPosition(null).X - (this.mousePosition.X);
                double yDiff = e.GetPosition(null).Y - (this.mousePosition.Y);
                this.mousePosition = e.GetPosition(null);

                // Dividing by 0.5 doubles the delta. A 10-pixel drag to the right adds 20 degrees
                // to Y, and vertical motion goes to X.
                double xyMultiplier = 0.5;

                if ((this.DataContext as ThreeDimensionViewModel).RotateStyle == enumRotateStyle.FREE)
                {
                    double xDegree = xDiff / xyMultiplier;
                    double yDegree = yDiff / xyMultiplier;

                    Vector3D curAngleDegree = (this.DataContext as ThreeDimensionViewModel).CurAngleDegree;
                    // Vector3D is a struct, so the read returns a copy; a new vector is assigned
                    // back so the view model's setter receives the change.
                    Vector3D newDegree = new Vector3D(curAngleDegree.X + yDegree, curAngleDegree.Y + xDegree, curAngleDegree.Z);
                    (this.DataContext as ThreeDimensionViewModel).CurAngleDegree = newDegree;
                }
                if ((this.DataContext as ThreeDimensionViewModel).RotateStyle == enumRotateStyle.HORIZONTAL)
                {
                    //水平旋转
                    double xDegree = xDiff / xyMultiplier;

                    Vector3D curAngleDegree = (this.DataContext as ThreeDimensionViewModel).CurAngleDegree;
                    Vector3D newDegree = new Vector3D(curAngleDegree.X, curAngleDegree.Y + xDegree, curAngleDegree.Z);
                    (this.DataContext as ThreeDimensionViewModel).CurAngleDegree = newDegree;
                }
                // Because each style has its own check, a RotateStyle other than these three
                // leaves the angle unchanged. Dragging never alters Z.
                if ((this.DataContext as ThreeDimensionViewModel).RotateStyle == enumRotateStyle.VERTICAL)
                {
                    //垂直旋转
                    double yDegree = yDiff / xyMultiplier;

                    Vector3D curAngleDegree = (this.DataContext as ThreeDimensionViewModel).CurAngleDegree;
                    Vector3D newDegree = new Vector3D(curAngleDegree.X + yDegree, curAngleDegree.Y, curAngleDegree.Z);
                    (this.DataContext as ThreeDimensionViewModel).CurAngleDegree = newDegree;

                }
            }
        }
    }
}

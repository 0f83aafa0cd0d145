// Stands for Microsoft.Expression.Shapes.Arc of Microsoft.Expression.Drawing, as the pie chart
// slice (PieGraphItemControl.xaml, ed:Arc) uses it: a ring sector drawn in the shape's box.
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/drawing", "Microsoft.Expression.Shapes")]

namespace Microsoft.Expression.Shapes
{
    /// <summary>
    /// The part of the ellipse inscribed in the box from StartAngle to EndAngle, in degrees, clockwise
    /// from the top, ArcThickness pixels wide inwards. A thickness that reaches the centre gives a
    /// pie wedge; a sweep of 360 or more gives the whole ring.
    /// </summary>
    public class Arc : Shape
    {
        public static readonly DependencyProperty StartAngleProperty = DependencyProperty.Register(
            "StartAngle", typeof(double), typeof(Arc),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty EndAngleProperty = DependencyProperty.Register(
            "EndAngle", typeof(double), typeof(Arc),
            new FrameworkPropertyMetadata(90.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ArcThicknessProperty = DependencyProperty.Register(
            "ArcThickness", typeof(double), typeof(Arc),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double StartAngle
        {
            get { return (double)GetValue(StartAngleProperty); }
            set { SetValue(StartAngleProperty, value); }
        }

        public double EndAngle
        {
            get { return (double)GetValue(EndAngleProperty); }
            set { SetValue(EndAngleProperty, value); }
        }

        /// <summary>
        /// ArcThickness is always read as pixels here; the library's Arc also has an
        /// ArcThicknessUnit property that can make the thickness a percentage of the radius, and
        /// this stub has no such property.
        /// </summary>
        public double ArcThickness
        {
            get { return (double)GetValue(ArcThicknessProperty); }
            set { SetValue(ArcThicknessProperty, value); }
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                double inset = StrokeThickness / 2;
                double rx = RenderSize.Width / 2 - inset;
                double ry = RenderSize.Height / 2 - inset;
                if (rx <= 0 || ry <= 0)
                {
                    return Geometry.Empty;
                }
                Point centre = new Point(RenderSize.Width / 2, RenderSize.Height / 2);
                double thickness = Math.Max(0, ArcThickness);
                double irx = Math.Max(0, rx - thickness);
                double iry = Math.Max(0, ry - thickness);
                double sweep = Math.Min(360, Math.Abs(EndAngle - StartAngle));
                double start = Math.Min(StartAngle, EndAngle);
                if (sweep >= 360)
                {
                    return Ring(centre, rx, ry, irx, iry);
                }

                StreamGeometry geometry = new StreamGeometry();
                using (StreamGeometryContext ctx = geometry.Open())
                {
                    bool large = sweep > 180;
                    bool filled = thickness > 0;
                    ctx.BeginFigure(OnEllipse(centre, rx, ry, start), filled, filled);
                    ctx.ArcTo(OnEllipse(centre, rx, ry, start + sweep), new Size(rx, ry), 0, large, SweepDirection.Clockwise, true, true);
                    if (filled)
                    {
                        if (irx > 0 && iry > 0)
                        {
                            ctx.LineTo(OnEllipse(centre, irx, iry, start + sweep), true, true);
                            ctx.ArcTo(OnEllipse(centre, irx, iry, start), new Size(irx, iry), 0, large, SweepDirection.Counterclockwise, true, true);
                        }
                        else
                        {
                            ctx.LineTo(centre, true, true);
                        }
                    }
                }
                geometry.Freeze();
                return geometry;
            }
        }

        private static Point OnEllipse(Point centre, double rx, double ry, double degrees)
        {
            double radians = degrees * Math.PI / 180;
            return new Point(centre.X + rx * Math.Sin(radians), centre.Y - ry * Math.Cos(radians));
        }

        private static Geometry Ring(Point centre, double rx, double ry, double irx, double iry)
        {
            Geometry outer = new EllipseGeometry(centre, rx, ry);
            if (irx <= 0 || iry <= 0)
            {
                return outer;
            }
            return new CombinedGeometry(GeometryCombineMode.Exclude, outer, new EllipseGeometry(centre, irx, iry));
        }
    }
}

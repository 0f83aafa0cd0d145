/*
 * Builds one slice control per pie item into pieGrid and, when asked, grows each slice's arc from
 * its start angle to its end angle. The growth starts once per view model. LoadControl starts it
 * if the view is visible at that point; otherwise ViewStoryboard_Completed starts it if the view
 * is loaded by then. RotateWhenTagArc, given a slice, turns the whole pie and shows that slice's
 * text. InitData must run before drawing, since it fills the slice list that the drawing reads.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using CustomControls.Common;
using CustomControls.Stats.Control;
using Microsoft.Expression.Shapes;

namespace CustomControls.Stats
{
    /// <summary>
    /// 饼状图：每个PieItemVM一块切片，依次画出；点击切片时饼转动，使该切片朝下并显示其说明
    /// </summary>
    public partial class PieStatsView : CommonBaseView
    {
        private readonly List<PieGraphItemControl> slices = new List<PieGraphItemControl>();
        private bool withAnimation;

        public PieStatsView()
        {
            InitializeComponent();
        }

        public void OnLoaded(object sender, RoutedEventArgs e)
        {
            LoadControl(sender, e);
        }

        /// <summary>
        /// As with the column chart, the slices draw once the view is both loaded and shown.
        /// </summary>
        public override void LoadControl(object sender, RoutedEventArgs e)
        {
            if (Visibility == Visibility.Visible)
            {
                BeginDrawAnimation();
            }
            base.LoadControl(sender, e);
        }

        public void OnUnloaded(object sender, RoutedEventArgs e)
        {
            UnLoadControl(sender, e);
        }

        public override void ViewStoryboard_Completed(object sender, EventArgs e)
        {
            base.ViewStoryboard_Completed(sender, e);
            if (IsLoaded)
            {
                BeginDrawAnimation();
            }
        }

        /// <summary>
        /// 建立各切片。withAnimation: each slice starts empty and DrawAnimation draws it from
        /// ItemAniBeginTime for ItemAniDuration; otherwise the slices are whole at once.
        /// </summary>
        public void InitData(StatsViewModel vm, bool withAnimation)
        {
            this.withAnimation = withAnimation;
            foreach (StatsGraphItemVMBase itemBase in vm.DisplayingItems)
            {
                PieItemVM item = (PieItemVM)itemBase;
                PieGraphItemControl slice = new PieGraphItemControl();
                slice.Container = this;
                slice.DataContext = item;
                slice.ToolTip = item.ItemToolTip;
                slice.arc.Fill = item.ItemBkColor;
                // A thickness of the radius makes the arc a wedge from the centre.
                slice.arc.ArcThickness = pieGrid.Width / 2;
                slice.arc.StartAngle = item.ItemStartAngle;
                // With animation, the arc starts with zero sweep, so nothing shows until
                // DrawAnimation begins.
                slice.arc.EndAngle = withAnimation ? item.ItemStartAngle : item.ItemEndAngle;
                slice.DrawAnimation.From = item.ItemStartAngle;
                slice.DrawAnimation.To = item.ItemEndAngle;
                slice.DrawAnimation.Duration = new Duration(item.ItemAniDuration);
                slice.DrawAnimation.BeginTime = item.ItemAniBeginTime;
                slices.Add(slice);
                pieGrid.Children.Add(slice);
            }
        }

        /// <summary>
        /// 点击切片：饼转到该切片的中线朝下（最短方向），并显示该切片的说明
        /// </summary>
        public void RotateWhenTagArc(PieGraphItemControl slice)
        {
            PieItemVM item = (PieItemVM)slice.DataContext;
            double current = pieRotate.Angle;
            // Turning by 180 minus the slice's middle angle brings that middle to 180 degrees,
            // straight down. A slice from 0 to 90 gives a target of 135.
            double target = 180 - (item.ItemStartAngle + item.ItemEndAngle) / 2;
            // These loops bring the target within 180 of the current angle so the pie takes the
            // shorter turn. A current angle of 170 and a target of -150 become 170 and 210, a 40
            // degree turn.
            while (target - current > 180)
            {
                target -= 360;
            }
            while (current - target > 180)
            {
                target += 360;
            }
            // With only a To value, the animation starts from the current angle, even one that is
            // still animating.
            pieRotate.BeginAnimation(RotateTransform.AngleProperty, new DoubleAnimation(target, new Duration(TimeSpan.FromMilliseconds(500))));
            noteText.Text = item.ItemToolTip;
        }

        /// <summary>
        /// 依次画出各切片（只执行一次）
        /// </summary>
        private void BeginDrawAnimation()
        {
            StatsViewModel vm = DataContext as StatsViewModel;
            // The flag lives on the view model, so reloading the view does not replay the growth.
            // DataContext must be a StatsViewModel whenever withAnimation is set, because vm is
            // read then.
            if (!withAnimation || vm.BeginAnimation)
            {
                return;
            }
            vm.BeginAnimation = true;
            foreach (PieGraphItemControl slice in slices)
            {
                slice.arc.BeginAnimation(Arc.EndAngleProperty, slice.DrawAnimation);
            }
        }
    }
}

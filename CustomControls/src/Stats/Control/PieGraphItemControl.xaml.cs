/*
 * One slice of a pie chart, held by a PieStatsView. A left click on the slice is handed to the
 * container's RotateWhenTagArc, and the event is marked handled. DrawAnimation starts as an empty
 * DoubleAnimation for the container to configure.
 */
#region using

using System.Windows.Controls;

#endregion using

namespace CustomControls.Stats.Control
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media.Animation;

    #region class

    /// <summary>
    /// 饼状图中的一块切片
    /// </summary>
    public partial class PieGraphItemControl
    {
        #region public property

        public DoubleAnimation DrawAnimation { get; set; }
        /// <summary>
        /// Must be set before the slice is clicked, because the mouse handler dereferences it.
        /// </summary>
        public PieStatsView Container { get; set; }

        #endregion public property

        #region public method
        /// <summary>
        /// 构造函数
        /// </summary>
        
        public PieGraphItemControl()
        {
            InitializeComponent();
            DrawAnimation = new DoubleAnimation();
        }

        #endregion public method


        #region private method

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Container.RotateWhenTagArc(this);
            // Marking the event handled stops it from bubbling to parent elements after the
            // container has reacted.
            e.Handled = true;
        }

        #endregion private method
    }
    #endregion class
}

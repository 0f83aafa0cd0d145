/*
 * Declares a control-bar view that only loads its XAML, and a bookmark item that pairs a mark view
 * with the grid row holding it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using CustomControls.Common;

namespace CustomControls.Repeater
{
    public partial class RepControlBar : CustomControls.Common.CommonBaseView
    {
        public RepControlBar()
        {
            InitializeComponent();
        }

    }

    public class RepBookMarkItem
    {
        public RepMarkView markView { get; set; }
        public RowDefinition markRow { get; set; }
        public RepBookMarkItem()
        {
          
        }
    }
}

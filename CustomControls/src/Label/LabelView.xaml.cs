/*
 * Code-behind for the label view. The constructor adds buttonPanel to rootgrid after
 * InitializeComponent, the point at which the grid named in XAML exists.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using CustomControls.Common;

namespace CustomControls.Label
{
    /// <summary>
    /// LabelView.xaml 的交互逻辑
    /// </summary>
    public partial class LabelView : CommonBaseView
    {
        #region constructors

        public LabelView()
        {
            InitializeComponent();
            this.rootgrid.Children.Add(this.buttonPanel);
        }

        #endregion
    }
}

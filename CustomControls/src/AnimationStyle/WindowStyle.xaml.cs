/*
 * Code-behind for a user control whose content is defined in XAML.
 */
using System.Windows.Controls;

namespace CustomControls.AnimationStyle
{
    public partial class WindowStyle : UserControl
    {
        public WindowStyle()
        {
            InitializeComponent();
        }
    }
}

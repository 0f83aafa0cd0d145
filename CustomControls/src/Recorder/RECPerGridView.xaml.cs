/*
 * Code-behind for the recorder control panel view; it only loads its XAML markup and adds no logic
 * of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using CustomControls.Common;

namespace CustomControls.Recorder
{
    /// <summary>
    /// 录音机控制界面
    /// </summary>
    public partial class RECPerGridView : CommonBaseView
    {
        public RECPerGridView()
        {
            this.InitializeComponent();
        }
    }
}

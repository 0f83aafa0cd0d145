/*
 * Code-behind for the recorder grid view. The constructor only builds the XAML-defined content,
 * and all other behaviour comes from CommonBaseView.
 */
using CustomControls.Common;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

namespace CustomControls.Recorder
{
    /// <summary>
    /// RECRecGridView.xaml 的逻辑交互
    /// </summary>
    public partial class RECRecGridView : CommonBaseView
    {
        public RECRecGridView()
        {
            this.InitializeComponent();
        }
    }
}

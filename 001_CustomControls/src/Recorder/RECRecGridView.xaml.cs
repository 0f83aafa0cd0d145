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
    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    public class RECRecGridView : CommonBaseView, System.Windows.Markup.IComponentConnector
    {
        internal Grid rootGrid;
        private bool _contentLoaded;

        public RECRecGridView()
        {
            this.InitializeComponent();
        }

        [GeneratedCode("PresentationBuildTasks", "4.0.0.0"), DebuggerNonUserCode]
        public void InitializeComponent()
        {
            if (this._contentLoaded)
            {
                return;
            }
            this._contentLoaded = true;
            Uri resourceLocator = new Uri("/CustomControls;component/recorder/recrecgridview.xaml", UriKind.Relative);
            Application.LoadComponent(this, resourceLocator);
        }

        [GeneratedCode("PresentationBuildTasks", "4.0.0.0"), DebuggerNonUserCode]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler)
        {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0"), DebuggerNonUserCode, EditorBrowsable(EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            if (connectionId != 1) {
                this._contentLoaded = true; return;
            }

            this.rootGrid = (Grid)target;
        }
    }
}

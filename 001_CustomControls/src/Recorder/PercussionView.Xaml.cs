using System.Windows.Controls;
using System.Windows;
using CustomControls.Common;



namespace CustomControls.Recorder
{
    public partial class PercussionView : CommonBaseView
    {
        public PercussionView()
        {
            // Builds the image, media player and close button declared in the XAML.
            InitializeComponent();
        }
    }
}

/*
 * Forwards clicks on the resize and close buttons to ResizeEvent and CloseEvent with the original
 * sender and arguments, and lets callers collapse or restore the close button.
 */
using System;
using System.Windows.Controls;
using System.ComponentModel;

namespace CustomControls.Common
{
    /// <summary>
    /// ButtonPanel.xaml 的交互逻辑
    /// </summary>
    public partial class ButtonPanel : UserControl
    {
        //Button按钮点击的事件
        public event EventHandler ResizeEvent;
        public event EventHandler CloseEvent;

        public ButtonPanel()
        {
            InitializeComponent();
        }

        private void resizeButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The event is invoked without a null check, so a handler must be attached to
            // ResizeEvent before the button can be clicked.
            ResizeEvent(sender, e);
        }

        private void closeButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            CloseEvent(sender, e);
        }

        public void HideCloseButton() {
            // Collapsed also frees the button's layout space, unlike Hidden.
            closeButton.Visibility = System.Windows.Visibility.Collapsed;
        }

        public void ShowCloseButton()
        {
            closeButton.Visibility = System.Windows.Visibility.Visible;
        }



        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged(String propertyName)
        {
            // Copying to a local keeps the check and the call on the same delegate if a handler is
            // removed in between.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

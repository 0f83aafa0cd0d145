using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace CustomControls.Common
{
    /// <summary>
    /// Holds a list of child views and passes start, close and fullscreen requests on to all of
    /// them.
    /// </summary>
    public class ResultControl
    {
        public event EventHandler onFullscreen;
        public event EventHandler onUnFullscreen;
        private List<Object> _Window = new List<Object>();
        public List<Object> Window
        {
            get
            {
                return _Window;
            }
            set
            {
                _Window = value as List<Object>;
            }
        }
        public void StartContol(object sender, EventArgs e)
        {
            foreach (Object item in Window)
            {
                // Each item must be a FrameworkElement whose DataContext is a CommonBaseViewModel,
                // or this line throws.
                CommonBaseViewModel vm = (CommonBaseViewModel)(item as FrameworkElement).DataContext;
                vm.Start();
            }
        }

        public void CloseControl(object sender, EventArgs e)
        {
            // The foreach casts every item to CommonBaseView, so any other item type throws
            // InvalidCastException.
            foreach (CommonBaseView _Window in this.Window)
            {
                _Window.UnLoadControl(null, null);
            }
        }

        /// <summary>
        /// Returns true when no handler is attached.
        /// </summary>
        public bool IsFullScreenEventNull()
        {
            bool _b = true;
            if (this.onFullscreen != null)
            {
                _b = false;
            }
            return _b;
        }

        public bool IsUnFullScreenEventNull()
        {
            bool _b = true;
            if (this.onUnFullscreen != null)
            {
                _b = false;
            }
            return _b;
        }

        public void onFullScreenConrtol(object sender, EventArgs e)
        {
            if (this.onFullscreen != null)
            {
                // Handlers receive this ResultControl as sender, not the original sender.
                this.onFullscreen(this, EventArgs.Empty);
            }
        }

        public void onUnFullScreenConrtol(object sender, EventArgs e)
        {
            if (this.onUnFullscreen != null)
            {
                this.onUnFullscreen(this, EventArgs.Empty);
            }
        }

    }
}

/*
 * Keeps a list of view objects and fans control calls out to them. StartControl calls Start on
 * each view's data-context view model, and CloseControl calls UnLoadControl on each view.
 * Full-screen and un-full-screen requests are raised again through this class's own events with
 * itself as sender, and two methods report whether anyone has subscribed to those events.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace CustomControls.Common
{
    public class ResultControl
    {
        public event EventHandler onFullscreen;
        public event EventHandler onUnFullscreen;
        /// <summary>
        /// For StartControl, every item must be a FrameworkElement whose DataContext is a
        /// CommonBaseViewModel. For CloseControl, every item must be a CommonBaseView. Any other
        /// item throws from the cast.
        /// </summary>
        private List<Object> _Window = new List<Object>();
        public List<Object> Window
        {
            get
            {
                return _Window;
            }
            set
            {
                _Window = value;
            }
        }
        public void StartControl(object sender, EventArgs e)
        {
            foreach (Object item in Window)
            {
                CommonBaseViewModel vm = (CommonBaseViewModel)(item as FrameworkElement).DataContext;
                vm.Start();
            }
        }

        public void CloseControl(object sender, EventArgs e)
        {
            foreach (CommonBaseView view in this.Window)
            {
                view.UnLoadControl(null, null);
            }
        }

        /// <summary>
        /// Returns true when no handler is subscribed to onFullscreen.
        /// </summary>
        public bool IsFullScreenEventNull()
        {
            bool noHandler = true;
            if (this.onFullscreen != null)
            {
                noHandler = false;
            }
            return noHandler;
        }

        public bool IsUnFullScreenEventNull()
        {
            bool noHandler = true;
            if (this.onUnFullscreen != null)
            {
                noHandler = false;
            }
            return noHandler;
        }

        public void onFullScreenControl(object sender, EventArgs e)
        {
            if (this.onFullscreen != null)
            {
                this.onFullscreen(this, EventArgs.Empty);
            }
        }

        public void onUnFullScreenControl(object sender, EventArgs e)
        {
            if (this.onUnFullscreen != null)
            {
                this.onUnFullscreen(this, EventArgs.Empty);
            }
        }

    }
}

/*
 * Event data carrying any object as Content, so a handler must cast it before use.
 */
using System;


namespace CustomControls.Common.CustomEventArgs
{
    public class ShowControlHostInWindowEventArgs : EventArgs
    {
        public object Content { get; set; }

        public ShowControlHostInWindowEventArgs(object control)
        {
            this.Content = control;
        }
    }
}

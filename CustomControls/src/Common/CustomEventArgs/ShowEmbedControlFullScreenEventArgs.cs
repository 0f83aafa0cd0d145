/*
 * Event data carrying one CommonBaseView in Content, passed in through the constructor and
 * settable later.
 */
using System;


namespace CustomControls.Common.CustomEventArgs
{
    public class ShowEmbedControlFullScreenEventArgs: EventArgs
    {
        public CommonBaseView Content { get; set; }
        public ShowEmbedControlFullScreenEventArgs( CommonBaseView control)
        {
            this.Content = control;
        }
    }
}

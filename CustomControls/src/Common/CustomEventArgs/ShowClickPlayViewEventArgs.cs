/*
 * Event data carrying one CommonBaseView in the content property, set by the constructor.
 */
using System;


namespace CustomControls.Common.CustomEventArgs
{
    public class ShowClickPlayViewEventArgs : EventArgs
    {
        public CommonBaseView content { get; set; }

        public ShowClickPlayViewEventArgs(CommonBaseView content)
        {
            this.content = content;
        }
    }
}

/*
 * Event data carrying one CommonBaseView in the content property, assigned by the constructor.
 */
using System;


namespace CustomControls.Common.CustomEventArgs
{
    public class ShowRecorderViewEventArgs : EventArgs
    {
        public CommonBaseView content { get; set; }

        public ShowRecorderViewEventArgs(CommonBaseView content)
        {
            this.content = content;
        }
    }
}

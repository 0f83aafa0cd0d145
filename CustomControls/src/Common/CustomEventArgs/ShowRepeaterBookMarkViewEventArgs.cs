/*
 * Event data carrying one CommonBaseView in the content property, assigned by the constructor and
 * settable later.
 */
using System;


namespace CustomControls.Common.CustomEventArgs
{
    public class ShowRepeaterBookMarkViewEventArgs : EventArgs
    {
        public CommonBaseView content { get; set; }

        public ShowRepeaterBookMarkViewEventArgs(CommonBaseView content)
        {
            this.content = content;
        }
    }
}

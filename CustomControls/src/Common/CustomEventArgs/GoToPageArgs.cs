/*
 * Event data carrying a page ID as an int, set by the constructor.
 */
using System;


namespace CustomControls.Common.CustomEventArgs
{
    public class GoToPageArgs : EventArgs
    {
        public int PageID { get; set; }
        public GoToPageArgs(int id)
        {            
            this.PageID = id;
        }
    }
}

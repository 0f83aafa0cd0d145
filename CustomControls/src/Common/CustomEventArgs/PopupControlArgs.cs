/*
 * Event data holding a list of ResultControl popups; the constructor stores the given list
 * reference, not a copy.
 */
using System;
using System.Collections.Generic;


namespace CustomControls.Common.CustomEventArgs
{
    public class PopupControlArgs : EventArgs
    {
        public List<ResultControl> Popups { get; set; }

        public PopupControlArgs(List<ResultControl> Popups)
        {            
            this.Popups = Popups;
        }
    }
}

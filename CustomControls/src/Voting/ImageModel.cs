/*
 * Holds only the text of one vote option, which the voting view model reads as Vote_Item.
 */
using System;
using System.Xml.Serialization;
using System.Windows;
using CustomControls.Common;

namespace CustomControls.Voting
{
    public class ImageModel
    {
        public String Vote_Item { get; set; }
    }
}

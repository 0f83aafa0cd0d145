/*
 * Holds a text frame's input mode and background image path on top of CommonBaseModel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;

using System.Xml.Serialization;
using CustomControls.Common;

namespace CustomControls.TextFrame
{
    public class TextFrameModel : CommonBaseModel
    {
        public string Input_Mode { get; set; }
        public string Input_BG_Path { get; set; }
    }
}

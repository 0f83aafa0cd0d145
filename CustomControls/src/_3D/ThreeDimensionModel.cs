/*
 * Holds a 3D item's settings on top of CommonBaseModel: its model file path, rotation style, and
 * the scaling, starting-angle and starting-scale options, all kept as text except RotateStyle.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Xml.Serialization;

using CustomControls.Common;

namespace CustomControls._3D
{
    public class ThreeDimensionModel : CommonBaseModel
    {
        #region Properties
        public string _3DFilePath { get; set; }
        public enumRotateStyle RotateStyle { get; set; }
        public string AllowScale { get; set; }
        public string InitAngleDegree { get; set; }
        public string InitScale { get; set; }

        #endregion

    }
}

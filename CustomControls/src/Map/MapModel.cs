using CustomControls.Common;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;

namespace CustomControls.Map
{
    /// <summary>
    /// Data Model of Map control which contains many attributes.
    /// </summary>
    public class MapModel : CommonBaseModel
    {
        /// <summary>
        /// Map type.
        /// </summary>
        public string Map_Type { get; set; }
        /// <summary>
        /// Map center's latitude.
        /// </summary>
        public double Center_Latitude { get; set; }
        /// <summary>
        /// Map center's longitude.
        /// </summary>
        public double Center_Longitude { get; set; }
        /// <summary>
        /// Size of the map.
        /// </summary>
        public double Region_Size_In_KM { get; set; }
        /// <summary>
        /// If has this element, show the annotation text. If not, don't.
        /// </summary>
        public string Annotation_Text{ get; set; }
        /// <summary>
        /// If has this element, show the view image which is of the location. If not, don't.
        /// </summary>
        public string Annotation_Image { get; set; }
        /// <summary>
        /// If need the nav bar.
        /// </summary>
        public bool Need_Nav_Bar { get; set; }
    }
}

/*
 * Holds an image element's settings as plain get and set properties with no logic. These are the
 * image path and size, begin and end view frames, two speeds, scroll and scaling options, and a
 * list of hot areas, each with a bounding box, icon path and Exfc_Name. Yes/no options are stored
 * as strings.
 */
using System.Collections.Generic;
using System.Windows.Markup;
using System.Windows.Controls;
using MainFrame.Service;
using CustomControls.Common;

namespace CustomControls.Panim
{
    public class HotAreaModel
    {
        public string Bound_Box { get; set; }
        public string Hot_Icon_Path { get; set; }
        public string Exfc_Name { get; set; }
    }
    public class PanimModel : CommonBaseModel
    {
        public string Image_Path { get; set; }
        public int Image_Width { get; set; }
        public int Image_Height { get; set; }
        public string Begin_View_Frame { get; set; }
        public string End_View_Frame { get; set; }
        public CustomControls.Common.enumAnimationSpeed Animation_Speed { get; set; }
        public string Touch_To_Scale { get; set; }
        public string Show_Scroll { get; set; }
        public string Use_As_Printed_Page { get; set; }
        public string Sub_Image_Path { get; set; }
        public string Need_Auto_Scroll { get; set; }
        public string Auto_Scroll_Loop { get; set; }
        public enumAnimationSpeed Auto_Scroll_Speed { get; set; }
        /// <summary>
        /// Not initialized here, so it is null until something assigns a list.
        /// </summary>
        public List<HotAreaModel> Hot_Area_List { get; set; }
    }
}

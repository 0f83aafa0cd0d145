/*
 * Holds the settings of one image item as plain auto-properties: the image and highlight paths, an
 * icon with its own box and size, the border, and the vote text. It also holds a puzzle number, a
 * node name and value, and audio and percussion paths. There is no logic or validation, so every
 * value is exactly what its writer assigned.
 */
using System;
using System.Windows;
using CustomControls.Common;
using System.Windows.Media.Media3D;

namespace CustomControls.Core
{
    public class ImageModel
    {
        public string Image_Direction { get; set; }
        public string Image_Loc { get; set; }
        public SlideType Type { get; set; }
        public string Image_Path { get; set; }

        public string Highlight_Path { get; set; }

        public NavigationType NAV_Type { get; set; }

        /// <summary>
        /// Bound_Box, ICO_Box, Border and the colour are kept as raw strings, so any parsing into
        /// coordinates or colours is left to the code that reads them.
        /// </summary>
        public string Bound_Box { get; set; }

        public string Border { get; set; }

        public float Border_Width { get; set; }

        public string Border_Color { get; set; }

        public int Image_Width {get ; set; }

        public int Image_Height { get; set; }

        public string ICO_Path { get; set; }

        public string Highlight_ICO_Path { get; set; }

        public string ICO_Box { get; set; }
        public int ICO_Width { get; set; }

        public int ICO_Height { get; set; }

        public string Vote_Item { get; set; }

        public int Puzzle_Num { get; set; }

        /// <summary>
        /// 常用与所有TextLite等控件
        /// </summary>
        public string Node_Name { get; set; }
        public string Node_Value { get; set; }

        public string Image_Directory{ get; set; }
        public string Image_Name { get; set; }

        public String Audio_Path { get; set; }
        public String Percussion_Name { get; set; }
        public String Percussion_Image_Path { get; set; }
        public String Percussion_Audio_Path { get; set; }
    }
}

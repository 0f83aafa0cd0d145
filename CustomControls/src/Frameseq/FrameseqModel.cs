/*
 * Plain property bag extending CommonBaseModel with no logic of its own; it carries image size,
 * directory, count and name, play, delay, speed, tap, swipe, order and audio settings for whoever
 * fills it.
 */
using System;
using CustomControls.Common;

namespace CustomControls.Frameseq
{
    public class FrameseqModel :CommonBaseModel
    {
        public int Image_Width { get; set; }
        public int Image_Height { get; set; }
        public String Image_Directory { get; set; }
        public int Image_Num { get; set; }
        public string Image_Name { get; set; }
        public bool Auto_Play { get; set; }
        public double Delay_Time { get; set; }
        public string Speed { get; set; }
        public bool Allow_Tap { get; set; }
        public string Allow_Swipe { get; set; }
        public bool Reverse_Image_Order { get; set; }
        public string Audio_Loc { get; set; }
    }
}

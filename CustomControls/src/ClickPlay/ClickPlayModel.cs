/*
 * Data holder that extends CommonBaseModel with settings: several string locations for files,
 * images and folders, a bound-box string, an Int32 bar style, an auto-play flag and a Single delay
 * time, with no logic of its own.
 */
using System;

namespace CustomControls.ClickPlay
{
    public class ClickPlayModel : CustomControls.Common.CommonBaseModel
    {
        public String Lrc_Loc { get; set; }
        public String Play_BG_Img_Loc { get; set; }
        public String Bar_Bound_Box { get; set; }
        public Int32 Bar_Style { get; set; }
        public String Music_Note_Icon_Loc { get; set; }
        public String Audio_Loc { get; set; }
        public bool Auto_Play { get; set; }
        public Single Delay_Time { get; set; }
        public String Modified_Speed_Folder_Loc { get; set; }
        public String Modified_Speed_Audio_Name { get; set; }
        public String Accompaniment_Loc { get; set; }

    }
}

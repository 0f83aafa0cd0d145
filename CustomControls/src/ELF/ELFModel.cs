/*
 * Plain data holder on CommonBaseModel for an image sequence: its size, folder, count and name,
 * playback flag and delay, a speed string and an audio location; every member is an auto-property
 * with no checks or defaults of its own.
 */
using CustomControls.Common;

namespace CustomControls.ELF
{
    public class ELFModel : CommonBaseModel
    {
        public int Image_Width
        {
            get;
            set;
        }

        public int Image_Height
        {
            get;
            set;
        }
        public string Image_Directory
        {
            get;
            set;
        }
        public int Image_Num
        {
            get;
            set;
        }

        public string Image_Name
        {
            get;
            set;
        }

        public bool Auto_Play
        {
            get;
            set;
        }

        public double Delay_Time
        {
            get;
            set;
        }

        public string Speed
        {
            get;
            set;
        }

        public string Audio_Loc
        {
            get;
            set;
        }
    }
}

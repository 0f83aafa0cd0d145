using System.Collections.Generic;
using CustomControls.Common;
using CustomControls.Core;

namespace CustomControls.Recorder
{
    /// <summary>
    /// 录音机组件模型。The speed and tone files are comma lists of names inside their folders.
    /// </summary>
    public class RecorderModel : CommonBaseModel
    {
        /// <summary>
        /// 伴奏地址
        /// </summary>
        public string Accompaniment_Loc { get; set; }

        /// <summary>
        /// 小节查看方式
        /// </summary>
        public int Bar_Style { get; set; }

        public string Modified_Speed_Folder_Loc { get; set; }

        public string Modified_Speed_Audio_name { get; set; }

        public string Modified_Tone_Folder_Loc { get; set; }

        public string Modified_Tone_Audio_name { get; set; }

        /// <summary>
        /// 打击乐列表：Percussion_Name, Percussion_Image_Path, Percussion_Audio_Path
        /// </summary>
        public List<ImageModel> Percussion_List { get; set; }
    }
}

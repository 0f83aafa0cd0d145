using System.Collections.Generic;
using CustomControls.Common;
using CustomControls.Core;

namespace CustomControls.SlideLine
{
    /// <summary>
    /// 图片时间轴组件模型。Each node of Node_List has Node_Name, Node_Value (its share of the
    /// track), Image_Directory, Image_Name (a comma list) and Audio_Path.
    /// </summary>
    public class SlideLineModel : CommonBaseModel
    {
        public string Title { get; set; }

        /// <summary>
        /// 滑块图标
        /// </summary>
        public string Slider_Icon_Path { get; set; }

        public bool Auto_Play { get; set; }

        /// <summary>
        /// 延迟播放时间（秒）
        /// </summary>
        public double Delay_Time { get; set; }

        /// <summary>
        /// 是否显示滑轨
        /// </summary>
        public bool Show_Slider_Line { get; set; }

        public List<ImageModel> Node_List { get; set; }
    }
}

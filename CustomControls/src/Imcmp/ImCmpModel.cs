using CustomControls.Common;

namespace CustomControls.Imcmp
{
    /// <summary>
    /// 图像对比组件模型。Horizontal and Init_Ratio stay text, as ImcmpViewModel parses them.
    /// </summary>
    public class ImCmpModel : CommonBaseModel
    {
        public int Image_Width { get; set; }

        public int Image_Height { get; set; }

        public string Image_Directory { get; set; }

        /// <summary>
        /// 逗号分隔的两张图片名
        /// </summary>
        public string Image_Name { get; set; }

        /// <summary>
        /// "false" 为上下对比，其余为左右对比
        /// </summary>
        public string Horizontal { get; set; }

        /// <summary>
        /// 分割线的初始位置（0~1）
        /// </summary>
        public string Init_Ratio { get; set; }

        /// <summary>
        /// 分割线滑块图片
        /// </summary>
        public string Slider_Img_Path { get; set; }
    }
}

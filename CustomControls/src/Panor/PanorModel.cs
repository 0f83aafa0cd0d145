using System.Collections.Generic;
using CustomControls.Common;
using CustomControls.Core;

namespace CustomControls.Panor
{
    /// <summary>
    /// 全景图组件模型。
    /// </summary>
    public class PanorModel : CommonBaseModel
    {
        /// <summary>
        /// 全景图片（每项的 Image_Loc）
        /// </summary>
        public List<ImageModel> Image_List { get; set; }

        /// <summary>
        /// 封面图片
        /// </summary>
        public string Poster_Loc { get; set; }
    }
}

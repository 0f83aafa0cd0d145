/*
 * Model for a picture control that adds an image location and a drag-and-drop flag to
 * CommonBaseModel.
 */
using CustomControls.Common;

namespace CustomControls.Picture
{
    public class PictureModel:CommonBaseModel
    {
        /// <summary>
        /// 图片路径
        /// </summary>
        public string Image_Loc { get; set; }
        /// <summary>
        /// 需要拖动
        /// </summary>
        public bool Need_Drag_Drop { get; set; }
    }
}

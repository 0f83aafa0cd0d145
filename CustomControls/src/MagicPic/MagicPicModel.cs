using CustomControls.Common;

namespace CustomControls.MagicPic
{
    /// <summary>
    /// 魔法图片组件模型：背景图上漂浮的元素。
    /// </summary>
    public class MagicPicModel : CommonBaseModel
    {
        /// <summary>
        /// 背景图片
        /// </summary>
        public string Image_Loc { get; set; }

        /// <summary>
        /// 元素图片
        /// </summary>
        public string Element_Loc { get; set; }

        public enumAnimationPath Animation_Path { get; set; }

        public int Element_Num { get; set; }

        /// <summary>
        /// 缩放范围 "低 高"，例如 "0.5 2"
        /// </summary>
        public string Element_Size_Range { get; set; }

        /// <summary>
        /// 旋转范围 "起 止"，例如 "-180 180"
        /// </summary>
        public string Element_Rotate_Range { get; set; }

        public enumElementPathStyle Element_Path_Style { get; set; }

        public enumInteractionStyle Interaction_Style { get; set; }

        /// <summary>
        /// Starts as REVERSE, so a plist without this key keeps the back-and-forth rotation.
        /// </summary>
        public enumElementRotateStyle Element_Rotate_Style { get; set; } = enumElementRotateStyle.REVERSE;

        public enumAnimationSpeed Animation_Speed { get; set; }
    }
}

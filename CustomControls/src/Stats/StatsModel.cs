using CustomControls.Common;

namespace CustomControls.Stats
{
    /// <summary>
    /// 统计图组件模型。The data sit in a plist of their own (Data_Path). Text_Animation and _3D
    /// (plist key "3D") are text that StatsViewModel reads as on unless "false".
    /// </summary>
    public class StatsModel : CommonBaseModel
    {
        public enumStatGraphStyle Style { get; set; }

        public enumOrientation Orientation { get; set; }

        /// <summary>
        /// 动画速度
        /// </summary>
        public enumAnimationSpeed Speed { get; set; }

        /// <summary>
        /// 数据文件
        /// </summary>
        public string Data_Path { get; set; }

        /// <summary>
        /// 文字颜色 "[r g b]"
        /// </summary>
        public string Text_Color { get; set; }

        public string Text_Animation { get; set; }

        public string _3D { get; set; }
    }
}

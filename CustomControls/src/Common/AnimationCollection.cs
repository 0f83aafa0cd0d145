namespace CustomControls.Common
{
    using System.Collections.Generic;
    using CustomControls.Core;

    /// <summary>
    /// 保存每一个step对应的动画
    /// </summary>
    public class AnimationCollection
    {
        /// <summary>
        /// 动画集合对应的Step是多少
        /// </summary>
        public int Step { get; set; }

        /// <summary>
        /// 动画集合
        /// </summary>
        public List<AnimationModel> Collections { get; set; }
    }
}

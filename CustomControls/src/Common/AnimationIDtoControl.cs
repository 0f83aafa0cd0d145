namespace CustomControls.Common
{
    /// <summary>
    /// 保存动画ID和控件对应的关系
    /// </summary>
    public class AnimationIDtoControl
    {
        /// <summary>
        /// 动画的ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 动画对应的控件
        /// </summary>
        public CommonBaseView Control { get; set; }
    }
}

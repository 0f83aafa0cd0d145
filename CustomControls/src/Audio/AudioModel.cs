namespace CustomControls.Audio
{
    using CustomControls.Common;

    /// <summary>
    /// 播放器Model
    /// </summary>
    public class AudioModel : CommonBaseModel
    {
        /// <summary>
        /// 本地文件
        /// </summary>
        public string Local_File { get; set; }

        /// <summary>
        /// 音频路径
        /// </summary>
        public string Audio_Path { get; set; }

        /// <summary>
        /// 是否在PPT播放的时候，自动播放
        /// </summary>
        public bool Auto_Play { get; set; }

        /// <summary>
        /// 延迟时间
        /// </summary>
        public double Delay_Time { get; set; }

        /// <summary>
        /// 是否自动循环
        /// </summary>
        public bool Play_Loop { get; set; }

        /// <summary>
        /// 播放按钮
        /// </summary>
        public string Play_Icon { get; set; }

        /// <summary>
        /// 暂停按钮
        /// </summary>
        public string Pause_Icon { get; set; }

        /// <summary>
        /// 进度条样式
        /// </summary>
        public string Progress_Style { get; set; }

        /// <summary>
        /// 进度条颜色
        /// </summary>
        public string Progress_Color { get; set; }
    }
}

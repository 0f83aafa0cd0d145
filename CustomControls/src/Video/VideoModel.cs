using CustomControls.Common;

namespace CustomControls.Video
{
    /// <summary>
    /// 视频组件模型。Local_File, Show_Panel and Full_Screen stay text, as VideoViewModel reads them.
    /// </summary>
    public class VideoModel : CommonBaseModel
    {
        /// <summary>
        /// 视频路径
        /// </summary>
        public string Video_Path { get; set; }

        /// <summary>
        /// 封面图片
        /// </summary>
        public string FPO_Content_Image { get; set; }

        /// <summary>
        /// 本地文件："FALSE" 表示不是包内的文件
        /// </summary>
        public string Local_File { get; set; }

        public bool Auto_Play { get; set; }

        public bool Play_Loop { get; set; }

        /// <summary>
        /// 延迟播放时间（秒）
        /// </summary>
        public double Delay_Time { get; set; }

        /// <summary>
        /// 是否显示播放面板
        /// </summary>
        public string Show_Panel { get; set; }

        /// <summary>
        /// 是否全屏播放
        /// </summary>
        public string Full_Screen { get; set; }
    }
}

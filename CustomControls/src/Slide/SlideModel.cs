#region namespace

using System.Collections.Generic;
using CustomControls.Core;
using CustomControls.Common;

#endregion namespace

namespace CustomControls.Slide
{
    #region class


    /// <summary>
    /// Settings for a slideshow. Interval_Time and Delay_Time are kept as text, and Full_Screen is
    /// a bool, unlike the video model's string Full_Screen and double Delay_Time.
    /// </summary>
    public class SlideModel : CommonBaseModel
    {
        /// <summary>
        /// 是否全屏。
        /// </summary>
        public bool Full_Screen { get; set; }
        /// <summary>
        /// 是否平滑幻灯片
        /// </summary>
        public bool Slide_Smooth { get; set; }
        /// <summary>
        /// 幻灯片滚动方向
        /// </summary>
        public enumSlideDirection Slide_Direction { get; set; }
        public string Touch_To_Slide { get; set; }
        /// <summary>
        /// 是否自动播放
        /// </summary>
        public bool Auto_Play { get; set; }
        /// <summary>
        /// 幻灯片播放间隔时间
        /// </summary>
        public string Interval_Time { get; set; }
        /// <summary>
        /// 每次滚动的数量，速度
        /// </summary>
        public enumScrollSpeed Scroll_Speed { get; set; }
        /// <summary>
        /// 切换间隔时间
        /// </summary>
        public string Delay_Time { get; set; }
        /// <summary>
        /// 幻灯片播放数组
        /// </summary>
        public List<ImageModel> Img_Obj_Array { get; set; }

        /// <summary>
        /// 音频播放数组
        /// </summary>
        public string Audio_Loc_Array { get; set; }

    }

    #endregion class
}

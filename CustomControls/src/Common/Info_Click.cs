using System;
using System.Windows;

namespace CustomControls.Common
{
    /// <summary>
    /// 点读文件（LRC）中的一个点击区域。A struct with fields: LRC copies it by value, and writes
    /// into rect and start_pos directly.
    /// </summary>
    public struct Info_Click
    {
        /// <summary>区域序号</summary>
        public int ID;
        /// <summary>本区域开始的时间</summary>
        public TimeSpan ts;
        /// <summary>下一区域开始的时间</summary>
        public TimeSpan next_ts;
        /// <summary>本区域持续的时间</summary>
        public TimeSpan timer;
        /// <summary>图标移动速度（像素/毫秒）</summary>
        public double speed;
        /// <summary>区域在图片上的位置</summary>
        public Rect rect;
        /// <summary>图标的起始位置</summary>
        public Point start_pos;
        /// <summary>是否为跟读部分（与前一区域同一时间）</summary>
        public bool is_following;
    }
}

using System;
using CustomControls.Common;

namespace CustomControls.Repeater
{
    /// <summary>
    /// 进度条上的书签标记；点击时 RepeaterView 跳到 markTime
    /// </summary>
    public partial class RepMarkView : CommonBaseView
    {
        /// <summary>
        /// 书签所在的播放位置
        /// </summary>
        public TimeSpan markTime;

        public RepMarkView()
        {
            InitializeComponent();
        }
    }
}

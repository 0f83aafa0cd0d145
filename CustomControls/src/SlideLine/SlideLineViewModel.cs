using System;
using System.Collections.Generic;
using CustomControls.Common;
using CustomControls.Common.CustomEventArgs;
using CustomControls.Core;

namespace CustomControls.SlideLine
{
    /// <summary>
    /// 图片时间轴的视图模型。SlideLineView drives playback; this holds the paths it shows and
    /// plays, and the two values its XAML binds (ImageSource, MediaPlayerSource).
    /// </summary>
    public class SlideLineViewModel : CommonBaseViewModel
    {
        #region 构造函数
        public SlideLineViewModel(SlideLineModel model)
            : base(model)
        {
            Model = model;
        }
        #endregion

        #region 字段
        /// <summary>
        /// Set by the host (or a Panim page) to pause (true) or resume (false) the page's
        /// background music while a node's narration plays.
        /// </summary>
        public EventHandler<ControlBGMusicEventArgs> controlBGMusicEvent;

        /// <summary>
        /// 滑块图标：the package's Slider_Icon_Path, or the default icon when that cannot load.
        /// </summary>
        public string iconPath;

        public SlideLineView slideLineView;
        #endregion

        #region 属性
        public SlideLineModel Model { get; set; }

        public string JournalDataPath { get; set; }

        /// <summary>
        /// Every frame of every node, in node order, as full paths (filled by GetAllImages).
        /// </summary>
        public List<string> Image_Names { get; set; } = new List<string>();

        /// <summary>
        /// Image_Names with the error image in place of any frame that does not load.
        /// </summary>
        public List<string> BmpList { get; set; } = new List<string>();

        /// <summary>
        /// Each node's narration as a full path, null for a node without audio (filled by
        /// InitNodeAudioArray).
        /// </summary>
        public List<string> NodeAudioArray { get; set; } = new List<string>();

        public List<ImageModel> Node_List
        {
            get { return Model.Node_List; }
        }

        /// <summary>
        /// 延迟播放时间（秒）
        /// </summary>
        public double Delay_Time
        {
            get { return Model.Delay_Time; }
        }

        public bool Auto_Play
        {
            get { return Model.Auto_Play; }
        }

        public bool Show_Slider_Line
        {
            get { return Model.Show_Slider_Line; }
        }

        private string _ImageSource;
        /// <summary>
        /// 当前显示的图片
        /// </summary>
        public string ImageSource
        {
            get { return _ImageSource; }
            set
            {
                _ImageSource = value;
                RaisePropertyChanged("ImageSource");
            }
        }

        private string _MediaPlayerSource;
        /// <summary>
        /// 当前节点的音频
        /// </summary>
        public string MediaPlayerSource
        {
            get { return _MediaPlayerSource; }
            set
            {
                _MediaPlayerSource = value;
                RaisePropertyChanged("MediaPlayerSource");
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// Fills Image_Names from each node's Image_Directory and comma list of Image_Name, in
        /// the same form the view gives each node's frames: JournalDataPath + directory + "/" +
        /// name.
        /// </summary>
        public void GetAllImages()
        {
            Image_Names = new List<string>();
            foreach (ImageModel node in Model.Node_List)
            {
                foreach (string name in node.Image_Name.Split(','))
                {
                    Image_Names.Add(JournalDataPath + node.Image_Directory + "/" + name);
                }
            }
        }

        public void InitNodeAudioArray()
        {
            NodeAudioArray = new List<string>();
            foreach (ImageModel node in Model.Node_List)
            {
                NodeAudioArray.Add(node.Audio_Path == null ? null : JournalDataPath + node.Audio_Path);
            }
        }
        #endregion
    }
}

using System;
using System.Collections.Generic;
using CustomControls.Common;

namespace CustomControls.ELF
{
    /// <summary>
    /// 精灵动画的视图模型。ControlHelper reads Image_Names and Audio_Loc before it sets
    /// JournalDataPath (and prefixes the package folder itself), the view after; so both are
    /// worked out from JournalDataPath on every read.
    /// </summary>
    public class ELFViewModel : CommonBaseViewModel
    {
        #region 构造函数
        public ELFViewModel(ELFModel model)
            : base(model)
        {
            Model = model;
        }
        #endregion

        #region 字段
        public ELFView ELFview;
        #endregion

        #region 属性
        public ELFModel Model { get; set; }

        public string JournalDataPath { get; set; }

        /// <summary>
        /// One path per comma-separated Image_Name: JournalDataPath + Image_Directory + "\" +
        /// name.
        /// </summary>
        public List<string> Image_Names
        {
            get
            {
                List<string> names = new List<string>();
                foreach (string name in Model.Image_Name.Split(','))
                {
                    names.Add(JournalDataPath + Model.Image_Directory + "\\" + name);
                }
                return names;
            }
        }

        /// <summary>
        /// 音频：JournalDataPath + Audio_Loc, or null when the widget has no audio.
        /// </summary>
        public string Audio_Loc
        {
            get { return Model.Audio_Loc == null ? null : JournalDataPath + Model.Audio_Loc; }
        }

        /// <summary>
        /// Image_Names with the error image in place of any picture that does not load.
        /// </summary>
        public List<string> BmpList { get; set; } = new List<string>();

        public bool Auto_Play
        {
            get { return Model.Auto_Play; }
        }

        public double Delay_Time
        {
            get { return Model.Delay_Time; }
        }

        /// <summary>
        /// 每秒帧数
        /// </summary>
        public int Speed
        {
            get { return Convert.ToInt32(Model.Speed); }
        }

        public bool IsPlaying { get; set; }

        private int _curPicIndex = 1;
        /// <summary>
        /// The picture shown, counted from 1; setting it shows that picture of BmpList.
        /// </summary>
        public int curPicIndex
        {
            get { return _curPicIndex; }
            set
            {
                _curPicIndex = value;
                ImageSource = BmpList[value - 1];
            }
        }

        private string _ImageSource;
        public string ImageSource
        {
            get { return _ImageSource; }
            set
            {
                _ImageSource = value;
                RaisePropertyChanged("ImageSource");
            }
        }

        private string _MPlayerSource;
        public string MPlayerSource
        {
            get { return _MPlayerSource; }
            set
            {
                _MPlayerSource = value;
                RaisePropertyChanged("MPlayerSource");
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// 下一帧：shows the next picture, and after the last one the first again.
        /// </summary>
        public void ShowNextFrame()
        {
            curPicIndex = curPicIndex % BmpList.Count + 1;
        }
        #endregion
    }
}

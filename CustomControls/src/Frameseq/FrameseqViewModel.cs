using System;
using System.Collections.Generic;
using System.Windows.Input;
using CustomControls.Common;

namespace CustomControls.Frameseq
{
    /// <summary>
    /// 序列帧的视图模型。ControlHelper reads Image_Names before it sets JournalDataPath (and
    /// prefixes the package folder itself), the view after; so the paths are worked out from
    /// JournalDataPath on every read.
    /// </summary>
    public class FrameseqViewModel : CommonBaseViewModel
    {
        #region 构造函数
        public FrameseqViewModel(FrameseqModel model)
            : base(model)
        {
            Model = model;
        }
        #endregion

        #region 字段
        public FrameseqView fraview;

        /// <summary>
        /// The BmpList entry shown.
        /// </summary>
        private int curIndex = 0;

        /// <summary>
        /// Where, across the view, the last swipe step was taken.
        /// </summary>
        private double swipeX;
        #endregion

        #region 属性
        public FrameseqModel Model { get; set; }

        public string JournalDataPath { get; set; }

        /// <summary>
        /// One path per comma-separated Image_Name, JournalDataPath + Image_Directory + "\" +
        /// name, last first when Reverse_Image_Order is set.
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
                if (Model.Reverse_Image_Order)
                {
                    names.Reverse();
                }
                return names;
            }
        }

        /// <summary>
        /// Image_Names with the error image in place of any frame that does not load.
        /// </summary>
        public List<string> BmpList { get; set; } = new List<string>();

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

        /// <summary>
        /// 每秒帧数；0 不播放
        /// </summary>
        public int Speed
        {
            get { return Convert.ToInt32(Model.Speed); }
        }

        /// <summary>
        /// Only a set value other than "false" (any letter case) lets a drag turn the frames.
        /// </summary>
        public bool Allow_Swipe
        {
            get { return Model.Allow_Swipe != null && Model.Allow_Swipe.ToLower() != "false"; }
        }
        #endregion

        #region 方法
        /// <summary>
        /// 下一帧：after the last frame the first comes again.
        /// </summary>
        public void ShowNextFrame()
        {
            ShowFrame(curIndex + 1);
        }

        /// <summary>
        /// 点击：marks where a swipe starts; with Allow_Tap it also plays the frames again from
        /// the first, after Delay_Time.
        /// </summary>
        public void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            swipeX = e.GetPosition(fraview).X;
            if (Model.Allow_Tap)
            {
                ShowFrame(0);
                fraview.FrameseqPLAY();
            }
        }

        /// <summary>
        /// 滑动：with Allow_Swipe, a drag steps one frame for each view width / frame count it
        /// covers, forward to the right and back to the left, so one full width turns through
        /// every frame once.
        /// </summary>
        public void OnMouseMove(MouseEventArgs e)
        {
            if (!Allow_Swipe || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            double step = fraview.ActualWidth / BmpList.Count;
            int frames = (int)((e.GetPosition(fraview).X - swipeX) / step);
            if (frames != 0)
            {
                swipeX += frames * step;
                ShowFrame(curIndex + frames);
            }
        }

        private void ShowFrame(int index)
        {
            curIndex = (index % BmpList.Count + BmpList.Count) % BmpList.Count;
            ImageSource = BmpList[curIndex];
        }
        #endregion
    }
}

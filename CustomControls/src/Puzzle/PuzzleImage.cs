/*
 * Holds one puzzle fragment as observable properties. Each setter stores its value and then raises
 * PropertyChanged with the property's name, so bindings refresh on every assignment, even when the
 * new value equals the old one.
 */
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using GalaSoft.MvvmLight;

namespace CustomControls.Puzzle
{
    /// <summary>
    /// 拼图碎片。ImageNo 是碎片的正确位置，ListNo 是它在 FragImageList 中的当前位置；
    /// 模板把 Border 的 Tag 绑定到 ListNo，交换和完成时各属性都会通知界面。
    /// </summary>
    public class PuzzleImage : ObservableObject
    {
        /// <summary>
        /// Backing fields are written only through their property setters; writing a field directly
        /// would skip the change notification and leave the bound view stale.
        /// </summary>
        private BitmapSource _ImageSource;
        private Border _ImageBorder;
        private int _ImageNo;
        private int _ListNo;
        private bool _IsEnable;
        private bool _IsSelected;

        /// <summary>
        /// 碎片图片
        /// </summary>
        public BitmapSource ImageSource
        {
            get { return _ImageSource; }
            set
            {
                _ImageSource = value;
                // The name string must match the property exactly, or bindings on ImageSource
                // never see the update.
                RaisePropertyChanged("ImageSource");
            }
        }

        /// <summary>
        /// 碎片边框的尺寸与样式（完成时整块替换）
        /// </summary>
        public Border ImageBorder
        {
            get { return _ImageBorder; }
            set
            {
                _ImageBorder = value;
                RaisePropertyChanged("ImageBorder");
            }
        }

        /// <summary>
        /// 碎片索引（正确位置）
        /// </summary>
        public int ImageNo
        {
            get { return _ImageNo; }
            set
            {
                _ImageNo = value;
                RaisePropertyChanged("ImageNo");
            }
        }

        /// <summary>
        /// 碎片当前位置
        /// </summary>
        public int ListNo
        {
            get { return _ListNo; }
            set
            {
                // Without this notification a swap would move the fragment in the list while the
                // Border's Tag kept the old position.
                _ListNo = value;
                RaisePropertyChanged("ListNo");
            }
        }

        /// <summary>
        /// true：碎片未完成，可以选择
        /// </summary>
        public bool IsEnable
        {
            get { return _IsEnable; }
            set
            {
                _IsEnable = value;
                RaisePropertyChanged("IsEnable");
            }
        }

        /// <summary>
        /// 碎片被第一次选中
        /// </summary>
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                _IsSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }
    }
}

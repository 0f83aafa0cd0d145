/*
 * Holds the bindable state for a logo image: the bitmap, its margin and its visibility. Each
 * setter stores the value and raises a change notification under the property's own name, so bound
 * views update whenever any of the three is replaced.
 */
using System.Windows;
using System.Windows.Media.Imaging;
using GalaSoft.MvvmLight.Command;

namespace CustomControls.Common.Theme
{
    public class LogoViewModel : CommonBaseViewModel
    {
     
        /// <summary>
        /// 用于在主界面左上角显示的Logo图片
        /// </summary>
        private BitmapImage _Logo_Image;

        public BitmapImage Logo_Image
        {
            get { return _Logo_Image; }
            set { _Logo_Image = value; RaisePropertyChanged("Logo_Image"); }
        }

        /// <summary>
        /// Logo图片显示的位置
        /// </summary>
        private Thickness _Logo_Margin;

        public Thickness Logo_Margin
        {
            get { return _Logo_Margin; }
            set { _Logo_Margin = value; RaisePropertyChanged("Logo_Margin"); }
        }
        /// <summary>
        /// Logo图片显示与否
        /// </summary>
        private Visibility _Logo_Visibility;

        public Visibility Logo_Visibility
        {
            get { return _Logo_Visibility; }
            set { _Logo_Visibility = value; RaisePropertyChanged("Logo_Visibility"); }
        }
        
    }
}

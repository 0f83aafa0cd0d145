/*
 * Code-behind for the text-and-image slide view. Its Loaded handler forwards to LoadControl, whose
 * override here adds nothing beyond calling the base implementation.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using CustomControls.Common;
using System.Windows.Media.Media3D;

namespace CustomControls.Slide
{
    /// <summary>
    /// 文本图片控件
    /// </summary>
    public partial class TxtImageView : CommonBaseView
    {
        #region 构造函数
        public TxtImageView()
        {
            this.InitializeComponent();
        }
        #endregion

        #region CommonBaseView 基类的方法

        /// <summary>
        /// Passes the original sender and event arguments through unchanged, so the base
        /// LoadControl sees the real Loaded event.
        /// </summary>
        private void CommonBaseView_Loaded(object sender, RoutedEventArgs e)
        {
            this.LoadControl(sender, e);
        }

        #region 因为事件绑定的问题 把事件转换到基类 这里进行转发
        public override void LoadControl(object sender,RoutedEventArgs e)
        {
            base.LoadControl(sender, e);

        }
        #endregion

       
        #endregion

    }
}

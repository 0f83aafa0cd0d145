/*
 * Hides a logo: each handler sets Logo_Visibility to Collapsed on the LogoViewModel taken from
 * DataContext with "as", so the DataContext needs to be of that type or the call throws. A
 * mouse-down or wheel hides it at once, RemoveLogo does so from code, and a move does so only
 * after a press.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;


namespace CustomControls.Common.Theme
{
    /// <summary>
    /// LogoView.xaml 的交互逻辑
    /// </summary>
    public partial class LogoView : UserControl
    {
        bool IsMousedown=false;

        CommonBaseViewModel vm = new CommonBaseViewModel();
        public LogoView()
        {
            InitializeComponent();
        }


        public void RemoveLogo()
        {
            (this.DataContext as LogoViewModel).Logo_Visibility = Visibility.Collapsed;
        }


        #region 移除logo控件
        public void vb_MouseDown(object sender, EventArgs e)
        {
            IsMousedown = true;
            (this.DataContext as LogoViewModel).Logo_Visibility = Visibility.Collapsed;
        }
        public void vb_MouseWheel(object sender, EventArgs e)
        {


            (this.DataContext as LogoViewModel).Logo_Visibility = Visibility.Collapsed;
        }

        public void vb_MouseMove(object sender, EventArgs e)
        {
            // IsMousedown is set by vb_MouseDown and never cleared here, so every move after the
            // first press passes this test.
            if (IsMousedown)
            {
                (this.DataContext as LogoViewModel).Logo_Visibility = Visibility.Collapsed;
            }
        }

        #endregion



    }
}

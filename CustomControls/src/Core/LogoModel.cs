/*
 * Places a logo image over a view. SetLogoPos reads the logo path, position and scale from the
 * view's CommonBaseViewModel, checks that the file is an image, and puts the Image at the top left
 * with a margin that centres it on a corner anchor or on the middle of the view's bounding box. It
 * returns 0 when done or when no logo path is set, and -1 after showing an error box when the file
 * is not an image.
 */
using CustomControls.Common;
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

using System.Drawing;
namespace CustomControls.Core
{
    public static class LogoModel
    {
        static bool IsMousedown = false;
        static Grid vb = new Grid();

       
        /// <summary>
        /// 设置logo位置
        /// </summary>
        public static int SetLogoPos(string journalDataPath, CommonBaseView view, System.Windows.Controls.Image logoimg)
        {          
            int result = 0;
            int width, height, logowidth = 0, logoheight = 0;
            int left = 0, top = 0;
            string logoimgstr = string.Empty;
            LogoPos logopos = LogoPos.LEFT_UPPER;
            double widthalpha = 0, heightalpha = 0, scale = 0.3;

        
            var dc = view.DataContext as CommonBaseViewModel;
            if (dc.BaseModel.Logo_Loc == null)
            {
                return 0;
            }

            width = (int)dc.Bound_Box.Width;
            height = (int)dc.Bound_Box.Height;
            // A PanimView parent at a main dpi of 144 halves both sizes, for example a 1200 by 800
            // box becomes 600 by 400.
            if ((view.ParentControl is Panim.PanimView) && MainMsg.maindpi==144)
            {
                width /= 2;
                height /= 2;
            }  

            // The logo location is appended straight onto journalDataPath with no separator added
            // between them.
            logoimgstr = journalDataPath + dc.BaseModel.Logo_Loc;
            logopos = dc.BaseModel.Logo_Pos;
            if (dc.BaseModel.Logo_Scale != 0) scale = dc.BaseModel.Logo_Scale;

            //检验图片
            if (!GetImageMsg.IsImageFile(logoimgstr))
            {
                result = -1;
                System.Windows.Forms.MessageBox.Show("Logo图片与exfc中路径描述不符或图片文件格式有误!", "错误信息", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                 
            }

            //取得logo图长宽
            if (result == 0)
            { 
                GetImageMsg.GetImageWidthHeight(logoimgstr, out logowidth, out logoheight);
            }
            // Each anchor sits at a sixth or five sixths of the box, and any other position uses
            // the centre; half the logo size is then subtracted so the logo centres on it. Width
            // 600 and logowidth 100 give left 600/6 - 100/2 = 50 for LEFT_UPPER. Integer division
            // truncates each term.
            if (result == 0)
            {
                if (logopos == LogoPos.LEFT_UPPER)
                {
                    left = width / 6 - logowidth / 2;
                    top = height / 6 - logoheight / 2;
                }
                else if (logopos == LogoPos.LEFT_DOWN)
                {
                    left = width / 6 - logowidth / 2;
                    top = height * 5 / 6 - logoheight / 2;
                }
                else if (logopos == LogoPos.RIGHT_UPPER)
                {
                    left = width * 5 / 6 - logowidth / 2;
                    top = height / 6 - logoheight / 2;
                }
                else if (logopos == LogoPos.RIGHT_DOWN)
                {
                    left = width * 5 / 6 - logowidth / 2;
                    top = height * 5 / 6 - logoheight / 2;
                }
                else
                {
                    left = width / 2 - logowidth / 2;
                    top = height / 2 - logoheight / 2;
                }

                // Stretch.None with left and top alignment keeps the image at its pixel size, so
                // the margin computed above is its real top-left corner.
                logoimg.Source = new BitmapImage(new Uri(logoimgstr));
                logoimg.Margin = new Thickness(left, top, 0, 0);
                logoimg.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                logoimg.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                logoimg.Stretch = Stretch.None;
            }

             
            return result;
        }
    }



}

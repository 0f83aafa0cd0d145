/*
 * Declares entry points into the native CebxtoPngDll.dll library and wraps one of them.
 * CebxUnit2Pixel turns a unit string into a double and passes it to the native CebxDocUnit2Pixel
 * with a fixed scale of 1. The native call writes the pixel value as text into a StringBuilder,
 * which the method then parses back to an int. The initial and destroy calls are only declared in
 * this file and nothing here calls them.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace CustomControls.Core
{
    public static class CebxUnitConvert
    {

        [DllImportAttribute("CebxtoPngDll.dll", EntryPoint = "_CebxInitial1@0", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern int CebxInitial1();

        [DllImport("CebxtoPngDll.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall,EntryPoint = "CebxInitial")]
        public static extern int CebxInitial(string inFilename);

        [DllImport("CebxtoPngDll.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall, EntryPoint = "CebxDocUnit2Pixel")]
        public static extern int CebxDocUnit2Pixel(double sizein, int dpi, double scale, StringBuilder sizeout);

        [DllImport("CebxtoPngDll.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall, EntryPoint = "CebxDestroy")]
        public static extern int CebxDestroy();

        #region Export-组件导出方法
        /******************************************************************************
        *Method: CebxUnit2Pixel(string CebxUnit, int CebxDpi)       
        *Params:  	
        *	CebxUnit - cebx单位坐标
        *	CebxDpi - 1000/1024
        *Returns:
        *	页面像素大小
        *Describe: CEBX坐标或长度转换为页面有效像素值->int类型
        ******************************************************************************/
        public static int CebxUnit2Pixel(string CebxUnit, int CebxDpi)
        {
            int iRet = 0;//长度或坐标值
            double dCebxUnit = Convert.ToDouble(CebxUnit);
            // Buffer the native side writes its text result into, with room for 256 characters.
            StringBuilder cSize = new StringBuilder(256);
            double dUnitConvertScale = 1;//拉伸比例
            CebxDocUnit2Pixel(dCebxUnit, CebxDpi, dUnitConvertScale, cSize);
            // The buffer text must be an integer: "12" gives 12, while "12.5" or an empty buffer
            // throws FormatException.
            iRet = Convert.ToInt32(cSize.ToString());

            return iRet;
        }
        #endregion
    }
}

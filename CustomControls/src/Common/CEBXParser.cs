/*
 * Wraps a native CEBX library through P/Invoke and turns the text it writes into .NET values. The
 * library keeps its own state, so calls must run in order: CEBXEnvInitial, then CreateCEBXFile,
 * then the query methods, then DestroyCEBXFile or CEBXEnvDestroy. The query methods act on the
 * file currently open and take no handle. They pass a StringBuilder with its capacity, and the
 * path queries retry with a doubled buffer while the library answers -2 (buffer too small). Comma-
 * or space-separated replies are split into names, and where filePath is used it only supplies the
 * folder that those names are joined to.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Text;
using System.Linq;

namespace CustomControls.Common
{
    /// <summary>
    /// CEBX解析动态库调用
    /// </summary>
    public class CEBXParser
    {
        /// <summary>
        /// Every import targets the same DLL with Unicode strings and StdCall; for the
        /// StringBuilder imports the native side writes into the buffer, and nLength tells it how
        /// many characters the buffer holds.
        /// </summary>
        [DllImport("CebxtoPngDll.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern int CebxInitial();//初始化动态库文件对象

        [DllImport("CebxtoPngDll.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern int CebxDestroy();//25.	Destroy动态库文件对象

        [DllImport("CebxtoPngDll.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern int CebxCreateFile(string inFilename);//Create文件，返回打开结果：0表示成功打开，-1表示创建失败

        [DllImport("CebxtoPngDll.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern int CebxDestroyFile();//24.	Destroy当前打开的所有文件

        /// <summary>
        /// EntryPoint gives the native export name, which differs from the managed method name here
        /// and in the imports below.
        /// </summary>
        [DllImport("CebxtoPngDll.dll", EntryPoint = "CebxGetExfc", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern int CebxGetPageExFuncOptionsURI(StringBuilder exfcFiles, int nLength);//9.	获取当前打开文件中页面功能配置文件的路径

        [DllImport("CebxtoPngDll.dll", EntryPoint = "GetCebxSize", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern int CebxGetCebxSize(StringBuilder size, int nLength);//12.	获取CEBX文档的页面大小(单位 : mm)

        [DllImport("CebxtoPngDll.dll", EntryPoint = "GetAudioResourcePath", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern int CebxGetAudioResourcePath(StringBuilder exfcFile, int nLength, double x, double y);//10.	获取页面指定位置音频资源标引文件路径(0为成功，-1为失败，-2为缓冲区不足)

        [DllImport("CebxtoPngDll.dll", EntryPoint = "GetVideoResourcePath", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern int CebxGetVideoResourcePath(StringBuilder exfcFile, int nLength, double x, double y);//11.	获取页面指定位置视频资源标引文件路径(0为成功，-1为失败，-2为缓冲区不足)

        [DllImport("CebxtoPngDll.dll", EntryPoint = "GetGoToPageID", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern int CebxGetGoToPageID(double x, double y, StringBuilder id, int nLength);//13.	获取页面指定位置GoToPage目的页ID号

        [DllImport("CebxtoPngDll.dll", EntryPoint = "GetObjExFuncOptionURI", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern int CebxGetObjExFuncOptionURI(StringBuilder exfcFiles, int nLength, double x, double y);//8.	获取页面某位置的图形对象功能配置文件的路径

        /// <summary>
        /// CEBX解析动态库调用 初始化
        /// </summary>
        /// <returns></returns>
        public static int CEBXEnvInitial()
        {
            return CebxInitial();
        }

        /// <summary>
        /// CEBX解析动态库调用 销毁
        /// </summary>
        /// <returns></returns>
        public static int CEBXEnvDestroy()
        {
            int ret = 0;
            // Open files are closed before the library object is destroyed; this result is then
            // overwritten, so the value returned is CebxDestroy's alone.
            ret = DestroyCEBXFile();
            ret= CebxDestroy();

            return ret;
        }

        /// <summary>
        /// 创建文档
        /// </summary>
        /// <param name="inFilename"></param>
        /// <returns></returns>
        public static int CreateCEBXFile(string inFilename)
        {
            return CebxCreateFile(inFilename);
        }

        /// <summary>
        /// 关闭文档
        /// </summary>
        /// <returns></returns>
        public static int DestroyCEBXFile()
        {
            return CebxDestroyFile();
        }

        /// <summary>
        /// 获取页面功能配置文件的路径
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static List<string> GetPageExFuncOptionsURI(string filePath)
        {
            // The buffer starts at 256 characters; each -2 reply doubles it (256, 512, 1024, ...)
            // and calls again with a fresh buffer, so the loop ends only when another code comes
            // back.
            int bufferSize = 256;
            StringBuilder options = new StringBuilder(bufferSize);
            List<string> result = new List<string>();

            int ret = CebxGetPageExFuncOptionsURI(options, options.Capacity);

            while (ret == -2)
            {
                bufferSize = bufferSize * 2;
                options = new StringBuilder(bufferSize);
                ret = CebxGetPageExFuncOptionsURI(options, options.Capacity);
            }

            // Any code other than 0 after the loop yields an empty list.
            if (ret == 0)
            {
                string[] opts = options.ToString().Split(new char[] { ',', ' ' });
                // Keeps everything up to and including the last backslash, so "D:\books\a.cebx"
                // gives "D:\books\"; with no backslash, -1 + 1 = 0 gives an empty prefix.
                string folder = filePath.Substring(0, filePath.LastIndexOf('\\') + 1);

                // Stops one short of the end, so the last token is never added: "p1.xml,p2.xml,"
                // splits into "p1.xml", "p2.xml" and "", and two paths are returned; an empty
                // reply splits into one empty token and adds nothing.
                for (int i = 0; i < opts.Count() - 1; i++)
                {
                    result.Add(folder + opts[i]);
                }

            }

            return result;
        }

        /// <summary>
        /// 获取某位置的图形对象功能配置文件的路径
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        public static List<string> GetObjExFuncOptionURI(string filePath,System.Windows.Point pos)
        {
            // Forward slashes become backslashes first, so the folder cut below also works for
            // paths written with '/'.
            filePath = filePath.Replace('/', '\\');
            int bufferSize = 256;
            StringBuilder options = new StringBuilder(bufferSize);
            List<string> result = new List<string>();

            int ret = CebxGetObjExFuncOptionURI(options, options.Capacity, pos.X, pos.Y);

            while (ret == -2)
            {
                bufferSize = bufferSize * 2;
                options = new StringBuilder(bufferSize);

                ret = CebxGetObjExFuncOptionURI(options, options.Capacity, pos.X, pos.Y);
            }

            if (ret == 0)
            {
                string optionsText = options.ToString().Trim();
                // A blank or whitespace-only reply returns an empty list.
                if (!string.IsNullOrEmpty(optionsText))
                {
                    string[] opts = optionsText.Split(new char[] { ',', ' ' });
                    string folder = filePath.Substring(0, filePath.LastIndexOf('\\') + 1);

                    // Unlike the page query, every token is added; a ", " between two names leaves
                    // an empty token, which adds the bare folder as a path.
                    for (int i = 0; i < opts.Count(); i++)
                    {
                        result.Add(folder + opts[i]);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 获取页面指定位置音频资源标引文件路径
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        public static List<string> GetAudioResourcePath(string filePath, System.Windows.Point pos)
        {
            int bufferSize = 256;
            StringBuilder options = new StringBuilder(bufferSize);
            List<string> result = new List<string>();

            int ret = CebxGetAudioResourcePath(options, options.Capacity, pos.X, pos.Y);

            while (ret == -2)
            {
                bufferSize = bufferSize * 2;
                options = new StringBuilder(bufferSize);
                ret = CebxGetAudioResourcePath(options, options.Capacity, pos.X, pos.Y);
            }

            // -1 returns an empty list at once; other nonzero codes or an empty buffer reach the
            // same empty result below.
            if (ret == -1)
            {
                return result;
            }

            if (ret == 0&&options.Length!=0)
            {
                string[] opts = options.ToString().Split(new char[] { ',', ' ' });
                // With no backslash (e.g. forward slashes) both prefixes are empty.
                string folder = filePath.Substring(0, Math.Max(0, filePath.LastIndexOf('\\')));

                string parentFolder=folder.Substring(0, folder.LastIndexOf('\\')+1);

                // Tokens are returned exactly as the library wrote them, with no folder prefix.
                for (int i = 0; i < opts.Count(); i++)
                {
                    result.Add(opts[i]);
                }
            }

            return result;
        }

        /// <summary>
        /// 获取页面指定位置视频资源标引文件路径
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        public static string GetVideoResourcePath(string filePath, System.Windows.Point pos)
        {
            int bufferSize = 256;
            StringBuilder options = new StringBuilder(bufferSize);
            string result = string.Empty;

            int ret = CebxGetVideoResourcePath(options, options.Capacity, pos.X, pos.Y);

            while (ret == -2)
            {
                bufferSize = bufferSize * 2;
                options = new StringBuilder(bufferSize);
                ret = CebxGetVideoResourcePath(options, options.Capacity, pos.X, pos.Y);
            }

            if (ret == -1)
            {
                return result;
            }

            // The whole buffer is returned as one path with no splitting or prefix; failure codes
            // and an empty buffer give an empty string.
            if (ret == 0 && options.Length != 0)
            {
                result = options.ToString();
            }

            return result;
        }

        /// <summary>
        /// 获取页面指定位置GoToPage目的页ID号
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        public static int GetGoToPageID(string filePath, System.Windows.Point pos)
        {
            int result = -1;
            int bufferSize = 256;
            StringBuilder pageID = new StringBuilder(bufferSize);
            // The buffer is a fixed 256 characters with no retry, and result first holds the
            // native return code.
            result = CebxGetGoToPageID(pos.X, pos.Y, pageID, pageID.Capacity);

            // Text in the buffer is parsed as the page ID and replaces the code; Convert.ToInt32
            // throws FormatException on non-numeric text. With an empty buffer the native return
            // code itself is returned.
            if (!string.IsNullOrEmpty(pageID.ToString()))
            {
                result = Convert.ToInt32(pageID.ToString());
            }

            if (result == -1)
            {
                return -1;
            }

            return result;
        }

        /// <summary>
        /// 获取CEBX文档的页面大小(单位 : mm)
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static System.Windows.Size GetCEBXSize(string filePath)
        {
            int bufferSize = 256;
            StringBuilder size = new StringBuilder(bufferSize);
            System.Windows.Size resultSize = new System.Windows.Size(0, 0);

            // No -2 retry here; the 256-character buffer is used once.
            int ret = CebxGetCebxSize(size, size.Capacity);

            if (ret == -1)
            {
                // On -1 the open file is closed, the library object stays for later calls and
                // CEBXEnvDestroy, and 0×0 is returned.
                DestroyCEBXFile();
                return resultSize;
            }

            if (ret == 0)
            {
                string[] sizeStr = size.ToString().Split(new char[] { ',', ' ' });
                resultSize.Width = Convert.ToDouble(sizeStr[0]);
                resultSize.Height = Convert.ToDouble(sizeStr[1]);
            }

            return resultSize;
        }

    }

}

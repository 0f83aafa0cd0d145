/*
 * Wraps two Windows network-status calls and two plain text-file helpers. IsInternetConnect asks
 * sensapi's IsNetworkAlive and, when it reports no connection, shows a WinForms warning box before
 * returning false. WriteFile and ReadFile do not depend on each other: one writes a single line by
 * truncating or appending, the other rebuilds a file's text line by line.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace CustomControls.Core
{
    public static class Service
    {
        /// <summary>
        /// 获取系统互联网连接状态
        /// </summary>
        /// <param name="lpdwFlags"></param>
        /// <param name="dwReserved"></param>
        /// <returns></returns>
        [DllImport("wininet.dll")]
        public static extern bool InternetGetConnectedState(out    Int64 lpdwFlags, Int64 dwReserved);

        /// <summary>
        /// IsNetworkAlive returns true when a network connection is present; its out value is read
        /// by no code here.
        /// </summary>
        [DllImport("sensapi.dll")]
        private static extern bool IsNetworkAlive(out Int32 connectionDescription);

        /// <summary>
        /// 网络可用判断
        /// </summary>
        /// <returns></returns>
        public static bool IsInternetConnect()
        {
            bool result = true;
            int connectionDescription = 0;
            // The initial true is always overwritten here, so the result is exactly what
            // IsNetworkAlive reports.
            result = IsNetworkAlive(out connectionDescription);

            if (!result)
            {
                // The warning box is modal, so the caller only gets false back after the user
                // dismisses it.
                System.Windows.Forms.MessageBox.Show("网络环境异常!",
                   "错误信息",
                   System.Windows.Forms.MessageBoxButtons.OK,
                   System.Windows.Forms.MessageBoxIcon.Warning);
            }


            return result;

        }

        /// <summary>
        /// createMode true truncates an existing file; false appends and creates it if absent. A
        /// CRLF is always written after txt.
        /// </summary>
        public static void WriteFile(string filePath, string txt, bool createMode)
        {
            FileStream fs = null;
            StreamWriter sw = null;

            if (createMode)
            {
                // 文件不存在，则创建文件(已存在的文件将覆盖!)
                fs = new FileStream(filePath, FileMode.Create);
            }
            else
            {
                // 文件不存在，则创建文件
                fs = new FileStream(filePath, FileMode.Append);
            }

            sw = new StreamWriter(fs);
            // StreamWriter over a stream writes UTF-8 without a byte order mark by default.
            sw.Write(txt + "\r\n");

            // Flush pushes the buffered text into fs before closing; closing the writer also
            // closes the stream it wraps.
            sw.Flush();
            sw.Close();
            fs.Close();
        }

        /// <summary>
        /// 读取文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="filetxt"></param>
        public static void ReadFile(string filePath, out string filetxt)
        {
            // filetxt is empty both when the file is absent and when it has no lines, so callers
            // cannot tell the two apart.
            filetxt = string.Empty;

            if (!File.Exists(filePath))
            {
                return;
            }
            // StreamReader对象
            StreamReader sr = new StreamReader(filePath, System.Text.Encoding.Default);
            string line = string.Empty;

            // ReadLine strips line terminators and the loop adds none back, so a file holding "a",
            // CRLF, "b" yields "ab".
            while ((line = sr.ReadLine()) != null)
            {
                filetxt += line.ToString();
            }
            sr.Dispose();
            sr.Close();
            return;
        }
    }
}

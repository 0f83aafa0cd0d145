/*
 * Exposes user32 functions through P/Invoke: FindWindow returns a window handle by class or title,
 * or IntPtr.Zero if none matches; IsWindow checks a handle still exists; SendMessage with WM_CLOSE
 * asks it to close.
 */
using System;
using System.Runtime.InteropServices;

namespace CustomControls.Hylnk
{
    /// <summary>
    /// To find and handle external window
    /// </summary>
    public static class WindowUtility
    {
        public const int WM_CLOSE = 0x0010;
        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("User32.dll",EntryPoint="SendMessage")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        [DllImport("user32.dll", EntryPoint = "IsWindow")]
        public static extern bool IsWindow(IntPtr hWnd);
    }
}

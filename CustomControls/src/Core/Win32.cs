/*
 * Declares user32 calls that turn client coordinates into screen coordinates and that move or
 * reposition native windows. It also declares the POINT struct that those calls take.
 */
using System;
using System.Windows;
using System.Runtime.InteropServices;

namespace CustomControls.Core
{
    public static class Win32
    {
        [DllImport("user32.dll")]
        internal static extern bool ClientToScreen(IntPtr hWnd, ref POINT lpPoint);
        [DllImport("user32.dll")]
        internal static extern bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);
        public struct POINT
        {
            public int X;
            public int Y;
            public POINT(int x, int y)
            {
                this.X = x;
                this.Y = y;
            }
            /// <summary>
            /// Convert.ToInt32 rounds to the nearest integer and sends halves to the even one, so
            /// 2.5 becomes 2 and 3.5 becomes 4.
            /// </summary>
            public POINT(Point pt)
            {
                X = Convert.ToInt32(pt.X);
                Y = Convert.ToInt32(pt.Y);
            }
        }
        [DllImport("user32.dll")]
        public static extern IntPtr SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int Y, int cx, int cy, int wFlags);
    }
}

/*
 * Declares one user32 import, MapWindowPoints, which converts points between two windows'
 * coordinate spaces. The POINT class it takes is filled in place through [In, Out].
 */
using System;
using System.Runtime.InteropServices;

namespace MiriDor.Calendar.Controls
{
    /// <summary>
    /// Функции на user32, които MonthNavigator извиква
    /// </summary>
    internal static class NativeMethods
    {
        [StructLayout(LayoutKind.Sequential)]
        public class POINT
        {
            public int x;
            public int y;

            public POINT(int x, int y)
            {
                this.x = x;
                this.y = y;
            }
        }

        [DllImport("user32.dll")]
        public static extern int MapWindowPoints(HandleRef hWndFrom, HandleRef hWndTo, [In, Out] POINT pt, int cPoints);
    }
}

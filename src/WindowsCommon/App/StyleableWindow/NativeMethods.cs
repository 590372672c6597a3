/*
 * P/Invoke declarations for four user32 functions. They fetch a window's system menu, show a menu
 * as a popup at screen coordinates, post a message to a window, and enable or grey out menu items.
 */
using System;
using System.Runtime.InteropServices;

namespace MainApplication.WindowsCommon.App.StyleableWindow
{
    internal static class NativeMethods
    {
        /// <summary>
        /// Only this import sets SetLastError, so Marshal.GetLastWin32Error is meaningful after
        /// this call alone.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll")]
        internal static extern int TrackPopupMenuEx(IntPtr hmenu, UInt32 fuFlags, int x, int y, IntPtr hwnd, IntPtr lptpm);

        [DllImport("user32.dll")]
        internal static extern IntPtr PostMessage(IntPtr hWnd, UInt32 Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        internal static extern bool EnableMenuItem(IntPtr hMenu, uint uIDEnableItem, uint uEnable);
    }
}

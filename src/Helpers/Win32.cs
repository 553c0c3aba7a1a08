/*
 * Declares the user32 functions and message numbers a window needs to join the clipboard viewer
 * chain, hear of clipboard changes and pass messages on to the next viewer.
 */
using System;
using System.Runtime.InteropServices;

namespace Torvitor.Helpers
{
    /// <summary>
    /// The user32 calls and messages of the clipboard viewer chain.
    /// </summary>
    public static class Win32
    {
        public const int WM_DRAWCLIPBOARD = 0x0308;
        public const int WM_CHANGECBCHAIN = 0x030D;

        [DllImport("user32.dll")]
        public static extern IntPtr SetClipboardViewer(IntPtr hWndNewViewer);

        [DllImport("user32.dll")]
        public static extern bool ChangeClipboardChain(IntPtr hWndRemove, IntPtr hWndNewNext);

        /// <summary>
        /// Viewers in the chain forward received chain messages to the next window with this call.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
    }
}

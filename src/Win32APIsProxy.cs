/*
 * Static helpers over native window calls: one sets or clears extended window style bits, the
 * other queues Escape keystrokes to the calling thread.
 */
using System;
using System.Windows.Interop;
using System.Windows;


namespace Diagrammer
{
    public partial class Win32APIsProxy
    {
        public static int CONTROLPARENT = 0x00010000;
        
        public static unsafe void SetWindowStyleEx(IntPtr hwnd, int style, bool bAdd)
        {
            if (bAdd)
            {
                // When adding, the style goes in the add argument; the else branch passes it in
                // the remove argument.
                ModifyStyleEx(hwnd.ToPointer(), 0, (uint)style, 0);
            }
            else
            {
                ModifyStyleEx(hwnd.ToPointer(), (uint)style, 0, 0);
            }
        }

        public static bool PressESCKey()
        {
            // Five passes of key-down, character and key-up queue fifteen messages, and true is
            // returned regardless.
            for (int i = 0; i < 5; i++)
            {
                PostThreadMessage(GetCurrentThreadId(), 0x100/*WM_KEYDOWN*/, 0x1b/*VK_ESCAPE*/, 0x0);
                PostThreadMessage(GetCurrentThreadId(), 0x102/*WM_CHAR*/, 0x1b/*VK_ESCAPE*/, 0x0);
                PostThreadMessage(GetCurrentThreadId(), 0x101/*WM_KEYUP*/, 0x1b/*VK_ESCAPE*/, 0x0);
            }

            return true;
        }
    }
}

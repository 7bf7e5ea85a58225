/*
 * Changes a window's extended style through the user32 window-long calls, and subclasses one child
 * window so that it receives every keystroke. ConstructDiagrammerHook installs HookWndProc and
 * saves the previous procedure in shared static fields. DestructDiagrammerHook puts that procedure
 * back, so calls must pair in that order for one window at a time.
 */
using System;
using System.Runtime.InteropServices;
using static Diagrammer.Win32APIsProxy;

namespace Diagrammer
{
    public partial class Win32APIsProxy
    {
        [DllImport("user32.dll")]
        internal static extern IntPtr GetWindowLongPtr(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        internal static extern IntPtr SetWindowLongPtr(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

        [DllImport("user32.dll")]
        internal static extern IntPtr CallWindowProc(IntPtr lpPrevWndFunc, IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        static extern bool PostThreadMessage(uint idThread, uint Msg, nint wParam, nint lParam);

        [DllImport("kernel32.dll")]
        static extern uint GetCurrentThreadId();

        /// <summary>
        /// Returns false without writing when the masks change nothing; style 0x8 with dwAdd
        /// 0x10000 becomes 0x10008 and is written back.
        /// </summary>
        static unsafe bool ModifyStyleEx(void* hWnd, uint dwRemove, uint dwAdd, uint nFlags)
        {
            uint style = (uint)GetWindowLongPtr((IntPtr)hWnd, -20/*GWL_EXSTYLE*/);
            uint newStyle = (style & ~dwRemove) | dwAdd;
            if (newStyle == style)
            {
                return false;
            }
            SetWindowLongPtr((IntPtr)hWnd, -20, (IntPtr)newStyle);
            return true;
        }
    }

    struct HWND__
    {
    }

    struct CDiagrammerHook
    {
    }

    static unsafe class NativeHook
    {
        delegate IntPtr WndProc(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Keeping the delegate in a static field stops it being collected while the window still
        /// calls its function pointer.
        /// </summary>
        static readonly WndProc m_pHookWndProc = HookWndProc;
        static IntPtr m_hWndChild, m_pOldWndProc;

        /// <summary>
        /// Memory comes from AllocHGlobal and must be released with delete.
        /// </summary>
        internal static void* @new(uint size)
        {
            return (void*)Marshal.AllocHGlobal((int)size);
        }

        internal static void delete(void* pMemory)
        {
            Marshal.FreeHGlobal((IntPtr)pMemory);
        }

        internal static CDiagrammerHook* ConstructDiagrammerHook(CDiagrammerHook* pThis, HWND__* hWndChild)
        {
            m_hWndChild = (IntPtr)hWndChild;
            // The saved procedure receives forwarded messages and is restored later, and hooking a
            // second window overwrites it.
            m_pOldWndProc = SetWindowLongPtr(m_hWndChild, -4/*GWLP_WNDPROC*/, Marshal.GetFunctionPointerForDelegate(m_pHookWndProc));
            return pThis;
        }

        internal static void DestructDiagrammerHook(CDiagrammerHook* pThis)
        {
            SetWindowLongPtr(m_hWndChild, -4, m_pOldWndProc);
        }

        static IntPtr HookWndProc(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
        {
            // Answering DLGC_WANTALLKEYS stops dialog navigation from taking keys such as Tab,
            // Enter and Escape.
            if (msg == 0x87/*WM_GETDLGCODE*/)
            {
                return (IntPtr)4/*DLGC_WANTALLKEYS*/;
            }
            return CallWindowProc(m_pOldWndProc, hWnd, msg, wParam, lParam);
        }
    }
}

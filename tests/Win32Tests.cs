/*
 * Checks that toggling an extended style keeps the other bits, that PressESCKey posts exactly five
 * Escape keystrokes, and that the hook claims all keys until disposed.
 */
using System;
using System.Runtime.InteropServices;
using Diagrammer;
using Xunit;
using static Diagrammer.Win32APIsProxy;

public class Win32Tests
{
    struct MSG
    {
        public IntPtr hwnd;
        public uint message;
        public IntPtr wParam, lParam;
    }

    [DllImport("user32.dll")]
    static extern bool PeekMessage(out MSG msg, IntPtr hWnd, uint min, uint max, uint remove);

    [Fact]
    public void SetWindowStyleExChangesOnlyItsBit()
    {
        IntPtr hwnd = (IntPtr)1;
        SetWindowLongPtr(hwnd, -20, (IntPtr)8);
        SetWindowStyleEx(hwnd, CONTROLPARENT, true);
        // The 0x8 bit must survive both the add and the remove.
        Assert.Equal((IntPtr)0x10008, GetWindowLongPtr(hwnd, -20));
        SetWindowStyleEx(hwnd, CONTROLPARENT, false);
        Assert.Equal((IntPtr)8, GetWindowLongPtr(hwnd, -20));
    }

    [Fact]
    public void PressESCKeyPostsFiveEscPresses()
    {
        Assert.True(PressESCKey());
        for (int i = 0; i < 15; i++)
        {
            // A null handle with PM_REMOVE (1) drains this thread's posted messages, and 15
            // messages form five WM_KEYDOWN, WM_CHAR, WM_KEYUP presses.
            Assert.True(PeekMessage(out MSG msg, default, 0, 0, 1));
            Assert.Equal(new uint[] { 0x100, 0x102, 0x101 }[i % 3], msg.message);
            Assert.Equal((IntPtr)0x1b, msg.wParam);
        }
        Assert.False(PeekMessage(out _, default, 0, 0, 1));
    }

    [Fact]
    public void HookWantsAllKeysUntilDisposed()
    {
        IntPtr hwnd = (IntPtr)2;
        SetWindowLongPtr(hwnd, -4, (IntPtr)0x1234);
        using (var hook = new DiagrammerHook(hwnd))
        {
            IntPtr proc = GetWindowLongPtr(hwnd, -4);
            Assert.Equal((IntPtr)4, CallWindowProc(proc, hwnd, 0x87, default, default));
            // The using block disposes again, and the original procedure must still be restored.
            hook.Dispose();
        }
        Assert.Equal((IntPtr)0x1234, GetWindowLongPtr(hwnd, -4));
    }
}

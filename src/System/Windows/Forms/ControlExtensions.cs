/*
 * Stops and restarts painting of a control's window through the Win32 LockWindowUpdate call;
 * Resume passes a zero handle, which releases the lock whichever control it is called on.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace System.Windows.Forms
{
    public static class ControlExtensions
    {
        [DllImport("user32.dll")]
        public static extern bool LockWindowUpdate(IntPtr hWndLock);

        public static void Suspend(this Control control)
        {
            LockWindowUpdate(control.Handle);
        }

        public static void Resume(this Control control)
        {
            LockWindowUpdate(IntPtr.Zero);
        }
    }
}

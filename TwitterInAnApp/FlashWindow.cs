/*
 * Asks Windows to flash a form's caption and taskbar button until the form comes to the
 * foreground, through a single FlashWindowEx call. If user32 or that function can't be found,
 * Flash returns false instead of throwing.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace TwitterInAnApp
{
    /// <summary>
    /// Flashes the taskbar button of a form until it is brought to the front. Where the native
    /// call does not exist, nothing happens.
    /// </summary>
    public static class FlashWindow
    {
        /// <summary>
        /// Win32 flag that flashes both the caption and the taskbar button.
        /// </summary>
        private const uint FLASHW_ALL = 3;
        /// <summary>
        /// Win32 flag that keeps flashing until the window comes to the foreground.
        /// </summary>
        private const uint FLASHW_TIMERNOFG = 12;

        [StructLayout(LayoutKind.Sequential)]
        private struct FLASHWINFO
        {
            public uint cbSize;
            public IntPtr hwnd;
            public uint dwFlags;
            public uint uCount;
            public uint dwTimeout;
        }

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool FlashWindowEx(ref FLASHWINFO pwfi);

        public static bool Flash(Form form)
        {
            // An unlimited count with FLASHW_TIMERNOFG leaves the foreground change as the only
            // end, and a timeout of 0 uses the cursor blink rate.
            var info = new FLASHWINFO
            {
                cbSize = (uint)Marshal.SizeOf(typeof(FLASHWINFO)),
                hwnd = form.Handle,
                dwFlags = FLASHW_ALL | FLASHW_TIMERNOFG,
                uCount = uint.MaxValue,
                dwTimeout = 0
            };

            try
            {
                // FlashWindowEx reports whether the window was active before the call, not whether
                // flashing started.
                return FlashWindowEx(ref info);
            }
            catch (DllNotFoundException)
            {
                return false;
            }
            catch (EntryPointNotFoundException)
            {
                return false;
            }
        }
    }
}

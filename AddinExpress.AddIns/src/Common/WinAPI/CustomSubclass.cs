/*
 * Subclasses one window at a time by swapping its window procedure for a delegate that raises
 * OnCallWndProc and forwards unhandled messages to the saved previous procedure. Assigning Handle
 * first restores the previous window's procedure and then subclasses the new one; assigning zero,
 * as Dispose does, only restores. The delegate and the saved procedure are held by the instance,
 * so it must stay reachable while a window uses them.
 */
using System;

namespace AddinExpress.AddIns.Common.WinAPI
{
    /// <summary>
    /// this class dispatch all message of window
    /// </summary>
    internal class CustomSubclass
    {
        private const int GWL_WNDPROC = (int)WinAPI.GWL.WNDPROC;

        /// <summary>
        /// default constructor
        /// </summary>
        internal CustomSubclass()
        {
            handle = IntPtr.Zero;
            CallbackDelegate = new WinAPI.WndProc(WndProc);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        internal virtual void Dispose()
        {
            // Goes through the property, so the current window gets its original procedure back
            // and no new window is subclassed.
            Handle = IntPtr.Zero;
        }
        /// <summary>
        /// WndProc call
        /// </summary>
        public event WinAPI.CustomWndProc OnCallWndProc;

        public virtual IntPtr Handle
        {
            get
            {
                return handle;
            }
            set
            {
                if (value != handle)
                {
                    // A handle that is neither a live window nor zero is ignored, and the instance
                    // keeps its current window.
                    if (WinAPI.IsWindow(value) || value == IntPtr.Zero)
                    {
                        // Must run before handle is updated, because SetProcCheckUnicode uses the
                        // old handle to find the window to restore.
                        SetProcCheckUnicode(value);
                        handle = value;
                    }
                }
            }
        }


        /// <summary>
        /// MainWindowHandle
        /// </summary>
        protected IntPtr handle = IntPtr.Zero;

        internal IntPtr DefaultWndProc(IntPtr hwnd, int uMsg, IntPtr wParam, IntPtr lParam)
        {
            return WinAPI.CallWindowProc(oldWindowProc, hwnd, uMsg, wParam, lParam);
        }

        /// <summary>
        /// SetWindowProc
        /// </summary>
        protected void SetProcCheckUnicode(IntPtr AHandle)
        {
            // restore old windowproc if there is one
            if (handle != IntPtr.Zero && oldWindowProc != IntPtr.Zero)
            {
                WinAPI.SetWindowLongCheckUnicode(handle, GWL_WNDPROC, oldWindowProc);
            }

            if ((Int32)AHandle > 0)
            {
                // The current procedure is read before it is replaced, so WndProc and
                // DefaultWndProc can forward to it.
                oldWindowProc = WinAPI.GetWindowLongCheckUnicode(AHandle, GWL_WNDPROC);
                WinAPI.SetWindowProcCheckUnicode(AHandle, GWL_WNDPROC, CallbackDelegate);
            }
        }

        /// <summary>
        /// Same as SetProcCheckUnicode except that on 32-bit it restores through the ANSI
        /// SetWindowLong whatever the window's character set; the Handle setter uses
        /// SetProcCheckUnicode.
        /// </summary>
        protected void SetProc(IntPtr AHandle)
        {
            // restore old windowproc if there is one
            if (handle != IntPtr.Zero && oldWindowProc != IntPtr.Zero)
            {
                if (!WinAPI.x64){
                    WinAPI.SetWindowLong(handle, GWL_WNDPROC, (uint)(int)oldWindowProc);
                }else{
                    WinAPI.SetWindowLongCheckUnicode(handle, GWL_WNDPROC, oldWindowProc);
                }
            }

            if ((Int32)AHandle > 0)
            {
                oldWindowProc = WinAPI.GetWindowLongCheckUnicode(AHandle, GWL_WNDPROC);
                WinAPI.SetWindowProcCheckUnicode(AHandle, GWL_WNDPROC, CallbackDelegate);
            }
        }

        private int WndProc(IntPtr hwnd, int uMsg, IntPtr wParam, IntPtr lParam)
        {
            bool handled = false;
            if (OnCallWndProc != null)
            {
                // With several subscribers, the handled flag flows through all of them and the
                // last return value wins; a message nobody handles goes to the previous procedure.
                int result = OnCallWndProc(hwnd, uMsg, wParam, lParam, ref handled);
                if (!handled)
                {
                    return (Int32)WinAPI.CallWindowProc(oldWindowProc, hwnd, uMsg, wParam, lParam);
                }
                else {
                    return result;
                }
            }
            return (Int32)WinAPI.CallWindowProc(oldWindowProc, hwnd, uMsg, wParam, lParam);
            
        }
        // Saved reference to the windowproc we replaced

        //Original WindowProc Handler
        private IntPtr oldWindowProc;
   
        //WndProc replacement kept to avoid GC
        private WinAPI.WndProc CallbackDelegate;
    }
}

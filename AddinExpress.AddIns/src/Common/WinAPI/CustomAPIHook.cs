/*
 * Installs a thread-local Windows hook at construction and turns each HC_ACTION callback into an
 * OnCallHook event, passing other codes and unhandled calls on with CallNextHookEx. One
 * constructor hooks the calling thread with a chosen hook kind; the other installs a
 * WH_CALLWNDPROC hook on the thread that owns a given window. The instance must stay alive until
 * Dispose removes the hook, because the native side calls back through the delegate it holds.
 */
using System;
using System.Windows.Forms;

namespace AddinExpress.AddIns.Common.WinAPI
{
    /// <summary>
    /// Hook's basic class
    /// </summary>
    internal class CustomAPIHook
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="hookType">Spec Hook Type</param>
        public CustomAPIHook(WinAPI.HookType hookType)
        {
            CallbackDelegate = new WinAPI.HookProc(CallbackFunction);
            // A zero module handle with a specific thread ID gives a hook local to the calling
            // thread, so callbacks arrive on that thread.
            HookHandle = WinAPI.SetWindowsHookEx(hookType, CallbackDelegate, IntPtr.Zero, (int)WinAPI.GetCurrentThreadId());
        }

        /// <summary>
        /// CreateHook
        /// </summary>
        public CustomAPIHook(IntPtr HandleWindowOfThread)
        {
            uint processId;
            // The return value is the thread that created the window; it becomes the hook's target
            // thread, so only messages sent to that thread's windows are seen.
            int threadId = (int)WinAPI.GetWindowThreadProcessId(HandleWindowOfThread,out processId);
            
            CallbackDelegate = new WinAPI.HookProc(CallbackFunction);
            HookHandle = WinAPI.SetWindowsHookEx(WinAPI.HookType.WH_CALLWNDPROC, CallbackDelegate, IntPtr.Zero, threadId);
        }


        /// <summary>
        /// Removes the hook only if installation produced a handle; a failed SetWindowsHookEx
        /// leaves zero and nothing to undo.
        /// </summary>
        public virtual void Dispose()
        {
            if (HookHandle != IntPtr.Zero)
            {
                WinAPI.UnhookWindowsHookEx(HookHandle);
            }
        }

        /// <summary>
        /// this code for the callback calling
        /// </summary>
        protected virtual int CallbackFunction(int code, IntPtr wParam, IntPtr lParam)
        {
            // Negative codes have to be passed straight on, so only HC_ACTION reaches subscribers.
            if (code == HC_ACTION)
            {

                bool handled = false;
                if (OnCallHook != null)
                {
                    int result = OnCallHook(wParam, lParam, ref handled);
                    // When a subscriber sets handled, its result is returned and later hooks in
                    // the chain never see the call.
                    if (handled) return result;
                }
            }
            return WinAPI.CallNextHookEx(HookHandle, code, wParam, lParam);
        }


        /// <summary>
        /// With several subscribers, all share one handled flag through ref, and the last
        /// subscriber's return value is the one used.
        /// </summary>
        public event WinAPI.CustomHookProc OnCallHook;

        //Specifies zero to process the message.
        private const int HC_ACTION = 0;

        //Callback delegate kept to avoid GC
        protected WinAPI.HookProc CallbackDelegate;

        //HookHandle
        protected IntPtr HookHandle = IntPtr.Zero;
    }
}

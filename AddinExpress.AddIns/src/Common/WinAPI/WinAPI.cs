/*
 * Declares Win32 and GDI entry points, constants and structure layouts for window messages, hooks
 * and device capabilities, plus helpers that pick the right native variant at run time.
 * Window-long calls are routed by the x64 property and by IsWindowUnicode, so callers such as
 * CustomSubclass can read and replace a window procedure with one call on either bitness and
 * either character set. SendMessageCheckUnicode and PostMessageCheckUnicode make the same choice
 * for message delivery and back CustomAPIMessage. GetRect converts between the native RECT and
 * System.Drawing rectangles, and the string helpers read class names and captions into fixed
 * buffers.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Text;
using System.Runtime.InteropServices;

namespace AddinExpress.AddIns.Common.WinAPI
{
    public class WinAPI
    {
        /// <summary>
        /// Standard Win32 mouse and keyboard message IDs, so hook and subclass handlers can compare
        /// an incoming message number against named values; the NC entries are the non-client
        /// (title bar and border) variants.
        /// </summary>
        public enum Messages
        {
            WM_LBUTTONUP = 0x0202,
            WM_LBUTTONDOWN = 0x0201,
            WM_LBUTTONDBLCLK = 0x0203,
            WM_NCLBUTTONDOWN = 0x00A1,
            WM_NCLBUTTONDBLCLK = 0x00A3,
            WM_RBUTTONDOWN = 0x0204,
            WM_RBUTTONUP = 0x0205,
            WM_RBUTTONDBLCLK = 0x0206,
            WM_NCRBUTTONDOWN = 0x00A4,
            WM_NCRBUTTONDBLCLK = 0x00A6,
            WM_MBUTTONDOWN = 0x0207,
            WM_MBUTTONUP = 0x0208,
            WM_MBUTTONDBLCLK = 0x0209,
            WM_NCMBUTTONDBLCLK = 0x00A9,
            WM_NCMBUTTONDOWN = 0x00A7,
            WM_MOUSEWHEEL = 0x020A,
            WM_MOUSEHWHEEL = 0x020e,
            WM_MOUSEMOVE = 0x200,
            WM_KEYDOWN = 0x100,
            WM_KEYUP = 0x101,
            WM_CHAR = 0x102,
            WM_DEADCHAR = 0x103
        }

        /// <summary>
        /// Matches the native POINT of two 32-bit coordinates, because it is embedded in MSG and
        /// MOUSEHOOKSTRUCT and must have the same size there.
        /// </summary>
        public struct POINT
        {
            public Int32 X;
            public Int32 Y;
        }

        /// <summary>
        /// Native rectangle given by its edges rather than by its size; Right and Bottom are
        /// exclusive edges, which is why GetRect turns them into width and height by subtraction.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Pack = 4)]public struct RECT 
        {
	        public int Left;
	        public int Top;
	        public int Right;
	        public int Bottom;
        }

        /// <summary>
        /// Mirrors the native message record; the fields must stay in this order, since a C# struct
        /// is laid out sequentially by default and the marshaler copies it field by field.
        /// </summary>
        public struct MSG
        {
            public IntPtr hwnd;
            public uint message;
            public IntPtr wParam;
            public IntPtr lParam;
            public uint time;
            public POINT pt;
        }

        /// <summary>
        /// System DeviceCapabilities.
        /// </summary>
        public enum DeviceCap
        {
            /// <summary>
            /// Device driver version
            /// </summary>
            DRIVERVERSION = 0,

            /// <summary>
            /// Device classification
            /// </summary>
            TECHNOLOGY = 2,

            /// <summary>
            /// Horizontal size in millimeters
            /// </summary>
            HORZSIZE = 4,

            /// <summary>
            /// Vertical size in millimeters
            /// </summary>
            VERTSIZE = 6,

            /// <summary>
            /// Horizontal width in pixels
            /// </summary>
            HORZRES = 8,

            /// <summary>
            /// Vertical height in pixels
            /// </summary>
            VERTRES = 10,

            /// <summary>
            /// Number of bits per pixel
            /// </summary>
            BITSPIXEL = 12,

            /// <summary>
            /// Number of color planes
            /// </summary>
            PLANES = 14,

            /// <summary>
            /// Number of brushes the device has
            /// </summary>
            NUMBRUSHES = 16,

            /// <summary>
            /// Number of pens the device has
            /// </summary>
            NUMPENS = 18,

            /// <summary>
            /// Number of markers the device has
            /// </summary>
            NUMMARKERS = 20,

            /// <summary>
            /// Number of fonts the device has
            /// </summary>
            NUMFONTS = 22,

            /// <summary>
            /// Number of colors the device supports
            /// </summary>
            NUMCOLORS = 24,

            /// <summary>
            /// Size required for device descriptor
            /// </summary>
            PDEVICESIZE = 26,

            /// <summary>
            /// Curve capabilities
            /// </summary>
            CURVECAPS = 28,

            /// <summary>
            /// Line capabilities
            /// </summary>
            LINECAPS = 30,

            /// <summary>
            /// Polygonal capabilities
            /// </summary>
            POLYGONALCAPS = 32,

            /// <summary>
            /// Text capabilities
            /// </summary>
            TEXTCAPS = 34,

            /// <summary>
            /// Clipping capabilities
            /// </summary>
            CLIPCAPS = 36,

            /// <summary>
            /// Bitblt capabilities
            /// </summary>
            RASTERCAPS = 38,

            /// <summary>
            /// Length of the X leg
            /// </summary>
            ASPECTX = 40,

            /// <summary>
            /// Length of the Y leg
            /// </summary>
            ASPECTY = 42,

            /// <summary>
            /// Length of the hypotenuse
            /// </summary>
            ASPECTXY = 44,

            /// <summary>
            /// Shading and Blending caps
            /// </summary>
            SHADEBLENDCAPS = 45,

            /// <summary>
            /// Logical pixels inch in X
            /// </summary>
            LOGPIXELSX = 88,

            /// <summary>
            /// Logical pixels inch in Y
            /// </summary>
            LOGPIXELSY = 90,

            /// <summary>
            /// Number of entries in physical palette
            /// </summary>
            SIZEPALETTE = 104,

            /// <summary>
            /// Number of reserved entries in palette
            /// </summary>
            NUMRESERVED = 106,

            /// <summary>
            /// Actual color resolution
            /// </summary>
            COLORRES = 108,

            // Printing related DeviceCaps. These replace the appropriate Escapes
            /// <summary>
            /// Physical Width in device units
            /// </summary>
            PHYSICALWIDTH = 110,
            /// <summary>
            /// Physical Height in device units
            /// </summary>
            PHYSICALHEIGHT = 111,
            /// <summary>
            /// Physical Printable Area x margin
            /// </summary>
            PHYSICALOFFSETX = 112,
            /// <summary>
            /// Physical Printable Area y margin
            /// </summary>
            PHYSICALOFFSETY = 113,
            /// <summary>
            /// Scaling factor x
            /// </summary>
            SCALINGFACTORX = 114,
            /// <summary>
            /// Scaling factor y
            /// </summary>
            SCALINGFACTORY = 115,

            /// <summary>
            /// Current vertical refresh rate of the display device (for displays only) in Hz
            /// </summary>
            VREFRESH = 116,

            /// <summary>
            /// Vertical height of entire desktop in pixels
            /// </summary>
            DESKTOPVERTRES = 117,

            /// <summary>
            /// Horizontal width of entire desktop in pixels
            /// </summary>
            DESKTOPHORZRES = 118,

            /// <summary>
            /// Preferred blt alignment
            /// </summary>
            BLTALIGNMENT = 119
        }

        /// <summary>
        /// Index values for the window-long calls; they are negative because they address system
        /// fields rather than extra bytes in the window's memory, and WNDPROC is the one
        /// CustomSubclass reads and replaces.
        /// </summary>
        public enum GWL
        {
            WNDPROC = -4,
            ID = -12,
            STYLE = -16,
            EXSTYLE = -20,
            USERDATA = -21
        }

        /// <summary>
        /// Hook kinds passed to SetWindowsHookEx; CustomAPIHook installs WH_CALLWNDPROC or
        /// whichever kind its caller names.
        /// </summary>
        public enum HookType
        {
            WH_JOURNALRECORD = 0,
            WH_JOURNALPLAYBACK = 1,
            WH_KEYBOARD = 2,
            WH_GETMESSAGE = 3,
            WH_CALLWNDPROC = 4,
            WH_CBT = 5,
            WH_SYSMSGFILTER = 6,
            WH_MOUSE = 7,
            WH_HARDWARE = 8,
            WH_DEBUG = 9,
            WH_SHELL = 10,
            WH_FOREGROUNDIDLE = 11,
            WH_CALLWNDPROCRET = 12,
            WH_KEYBOARD_LL = 13,
            WH_MOUSE_LL = 14
        }

        /// <summary>
        /// Layout of the data a WH_MOUSE hook receives through lParam: cursor point, window under
        /// it, hit-test code and extra info.
        /// </summary>
        public struct MOUSEHOOKSTRUCT
        {
            public POINT pt;
            public IntPtr hwnd;
            public uint wHitTestCode;
            public IntPtr dwExtraInfo;
        }

        /// <summary>
        /// These two match the native callback signatures, so delegates of these types can be
        /// handed to the system as function pointers.
        /// </summary>
        public delegate int HookProc(int code, IntPtr wParam, IntPtr lParam);
        public delegate int WndProc(IntPtr hwnd, int uMsg, IntPtr wParam, IntPtr lParam);
        /// <summary>
        /// The Custom variants add a ref handled flag: a subscriber that sets it returns its own
        /// result and keeps the message from reaching the next hook or the previous window
        /// procedure.
        /// </summary>
        public delegate int CustomHookProc(IntPtr wParam, IntPtr lParam, ref bool handled);
        public delegate int CustomWndProc(IntPtr hwnd, int uMsg, IntPtr wParam, IntPtr lParam, ref bool handled);

        /// <summary>
        /// Layout of the record a WH_CALLWNDPROC hook gets through lParam; the native order begins
        /// with lParam, so the fields run in the reverse order of MSG.
        /// </summary>
        public struct CWPSTRUCT
        {
            public IntPtr lParam;
            public IntPtr wParam;
            public int message;
            public IntPtr hWnd;
        }

        /// <summary>
        /// Same as CWPSTRUCT with the window procedure's result placed first, as delivered to
        /// WH_CALLWNDPROCRET hooks.
        /// </summary>
        public struct CWPRETSTRUCT
        {
            public int result;
            public IntPtr lParam;
            public IntPtr wParam;
            public int message;
            public IntPtr hWnd;
        }

        [DllImport("kernel32.dll")] public static extern uint GetCurrentThreadId();
        /// <summary>
        /// Returns the ID of the thread that created the window and writes the owning process ID to
        /// the out parameter; CustomAPIHook uses the return value to aim a hook at that thread.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)] public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId); 

        /// <summary>
        /// Retrieves the dimensions of a windows bounding rectangle.
        /// </summary>
        [DllImport("User32", SetLastError=true)] public static extern int GetWindowRect(IntPtr hWnd, out RECT lpRect);

        /// <summary>
        /// Reports key state as the calling thread's message queue has seen it, not the live
        /// hardware state; IsKeyPressed wraps it.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern short GetKeyState(
            int nVirtKey
        );

        /// <summary>
        /// The system returns the same ID in every process for the same string, so the ID can be
        /// agreed with windows in other modules; it returns zero on failure.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError=true)]
        public static extern uint RegisterWindowMessage(string lpString);

        /// <summary>
        /// No CharSet and no ExactSpelling, so the runtime resolves this name to the ANSI export;
        /// SendMessageW below binds to the Unicode one. Both block until the target window's
        /// procedure returns.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessageW(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Queues the message and returns at once without waiting for it to be processed; false
        /// means it could not be queued.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Ansi, SetLastError=true)]
        public static extern bool PostMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError=true)]
        public static extern bool PostMessageW(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Determines whether the specified window is a native Unicode window.
        /// </summary>
        /// <param name="window">A handle to the window to be tested.</param>
        /// <returns>If the window is a native Unicode window, the return value is nonzero.</returns>
        /// <remarks>Minimum supported client: Windows 2000 Professional [desktop apps only]</remarks>
        [DllImport("user32.dll", SetLastError=false)]
 	    public static extern bool IsWindowUnicode (IntPtr window); 

        /// <summary>
        /// Retrieves the user default Local Identifier (LCID).
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = false, ExactSpelling = true)]
        public static extern int GetUserDefaultLCID();

        /// <summary>
        /// Retrieves a handle to the foreground window
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// Two overloads so the title can be passed as a null pointer, which matches any title, or
        /// as a string; a zero parentHandle searches among top-level windows.
        /// </summary>
        [DllImport("user32.dll", SetLastError=true)]
        public static extern IntPtr FindWindowEx(IntPtr parentHandle, IntPtr childAfter, string className, IntPtr windowTitle);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr FindWindowEx(IntPtr parentHandle, IntPtr childAfter, string className, string windowTitle);

        /// <summary>
        /// Retrieves the device context (DC) handle for the entire window, including title bar, menus, and scroll bars.
        /// </summary>
        [DllImport("User32")] public static extern IntPtr GetDC(IntPtr hWnd);

        /// <summary>
        /// Every DC obtained with GetDC has to be released with this call once the caller is done
        /// with it, for example after reading GetDeviceCaps values.
        /// </summary>
        [DllImport("User32")] public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("user32.dll")] public static extern IntPtr GetFocus();

        /// <summary>
        /// Returns whether the window was disabled before the call, not whether the change
        /// succeeded.
        /// </summary>
        [DllImport("user32.dll")] public static extern bool EnableWindow(IntPtr hWnd, bool bEnable);

        /// <summary>
        /// CustomSubclass.Handle uses this to ignore handles that no longer name a window.
        /// </summary>
        [DllImport("user32.dll")] public static extern bool IsWindow(IntPtr hWnd);

        [DllImport("user32.dll")] public static extern IntPtr SetFocus(IntPtr hWnd);

        /// <summary>
        /// Retrieves device-specific information about a specified device.
        /// </summary>
        [DllImport("gdi32.dll")] public static extern int GetDeviceCaps(IntPtr hdc, DeviceCap nIndex);

        /// <summary>
        /// Installs an application-defined hook procedure into a hook chain.
        /// </summary>
        /// <param name="code">Specifies the type of hook procedure to be installed.</param>
        /// <param name="func">A pointer to the hook procedure.</param>
        /// <param name="hInstance">A handle to the module containing the hook procedure.</param>
        /// <param name="threadID">
        /// Specifies the identifier of the thread with which the hook procedure is to be associated. 
        /// If this parameter is zero, the hook procedure is associated with all existing threads.
        /// </param>
        [DllImport("User32")] public static extern IntPtr SetWindowsHookEx(HookType code, HookProc func, IntPtr hInstance, int threadID);

        /// <summary>
        /// Passes the hook information to the next hook procedure in the current hook chain.
        /// </summary>
        [DllImport("User32")] public static extern int CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Removes a hook procedure installed in a hook chain by the SetWindowsHookEx function.
        /// </summary>
        [DllImport("User32")] public static extern bool UnhookWindowsHookEx(IntPtr hhk);

        /// <summary>
        /// 32-bit user32 exports only SetWindowLong, while the Ptr entries below exist only in
        /// 64-bit user32 and take a pointer-sized value; the CheckUnicode helpers choose between
        /// them with x64.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        internal static extern IntPtr SetWindowLong(
			IntPtr hWnd, 
			int nIndex, 
			uint dwNewLong 
			);

        /// <summary>
        /// Unicode counterpart, private so callers go through SetWindowLongCheckUnicode.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowLongW")]
		private static extern IntPtr SetWindowLongW(
			IntPtr hWnd,
			int nIndex,
			uint dwNewLong
			);


        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
        static extern IntPtr SetWindowLongPtr(
           IntPtr hWnd,
           int nIndex,
           IntPtr dwNewLong);

        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtrW")]
        static extern IntPtr SetWindowLongPtrW(
           IntPtr hWnd,
           int nIndex,
           IntPtr dwNewLong);


        /// <summary>
        /// Same native setters declared with a WndProc delegate parameter, so the marshaler hands
        /// the system a callable function pointer; the delegate must stay referenced for as long as
        /// the window uses it.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        private static extern IntPtr SetWindowProc(
            IntPtr hWnd,
            int nIndex,
            WinAPI.WndProc dwNewLong);

        [DllImport("user32.dll", EntryPoint = "SetWindowLongW")]
        private static extern IntPtr SetWindowProcW(
            IntPtr hWnd,
            int nIndex,
            WinAPI.WndProc dwNewLong
            );

        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
        static extern IntPtr SetWindowProcPtr(
           IntPtr hWnd,
           int nIndex,
           WinAPI.WndProc dwNewLong);



        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtrW")]
        static extern IntPtr SetWindowProcPtrW(
           IntPtr hWnd,
           int nIndex,
           WinAPI.WndProc dwNewLong);


        /// <summary>
        /// Getter variants, split by bitness and character set the same way as the setters and
        /// reached only through GetWindowLongCheckUnicode.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        private static extern IntPtr GetWindowLong(
            IntPtr hWnd,
            int nIndex);

        [DllImport("user32.dll", EntryPoint = "GetWindowLongW")]
        private static extern IntPtr GetWindowLongW(
            IntPtr hWnd,
            int nIndex);


        [DllImport("user32.dll", EntryPoint = "GetWindowLongPtr")]
        private static extern IntPtr GetWindowLongPtr(
         IntPtr hWnd,
         int nIndex);

        [DllImport("user32.dll", EntryPoint = "GetWindowLongPtrW")]
        private static extern IntPtr GetWindowLongPtrW(
         IntPtr hWnd,
         int nIndex);

        /// <summary>
        /// Writes a window field through the entry that matches both the process bitness and the
        /// window's character set, and returns the previous value, so a replaced procedure keeps
        /// receiving text in the character set the window already uses.
        /// </summary>
        public static IntPtr SetWindowLongCheckUnicode(IntPtr hWnd,
			int nIndex,
			IntPtr dwNewLong)
        {
            if (x64)
            {
                if (IsWindowUnicode(hWnd))
                {
                    return SetWindowLongPtrW(hWnd, nIndex, dwNewLong);
                }
                else
                {
                    return SetWindowLongPtr(hWnd, nIndex, dwNewLong);
                }
            }
            else
            {
                if (IsWindowUnicode(hWnd))
                {
                    // On 32-bit the pointer fits in 32 bits, and the int-then-uint casts keep the
                    // same bit pattern, so a value such as 0x7FF00000 passes through unchanged.
                    return SetWindowLongW(hWnd, nIndex, (uint)(int)dwNewLong);
                }
                else
                {
                    return SetWindowLong(hWnd, nIndex, (uint)(int)dwNewLong);
                }
            }
        }

        /// <summary>
        /// Installs a delegate as the window procedure with the same bitness and character-set
        /// choice and returns the procedure it replaced; CustomSubclass reads the old one
        /// beforehand with GetWindowLongCheckUnicode.
        /// </summary>
        public static IntPtr SetWindowProcCheckUnicode(IntPtr hWnd,
            int nIndex,
            WinAPI.WndProc dwNewLong)
        {
            if (x64)
            {
                if (IsWindowUnicode(hWnd))
                {
                    return SetWindowProcPtrW(hWnd, nIndex, dwNewLong);
                }
                else
                {
                    return SetWindowProcPtr(hWnd, nIndex, dwNewLong);
                }
            }
            else
            {
                if (IsWindowUnicode(hWnd))
                {
                    return SetWindowProcW(hWnd, nIndex, dwNewLong);
                }
                else
                {
                    return SetWindowProc(hWnd, nIndex, dwNewLong);
                }
            }
        }

        /// <summary>
        /// Reads a window field, such as the current window procedure, with the entry that matches
        /// the bitness and the window's character set.
        /// </summary>
        public static IntPtr GetWindowLongCheckUnicode(IntPtr hWnd,
            int nIndex)
        {
            if (x64)
            {
                if (IsWindowUnicode(hWnd))
                {
                    return GetWindowLongPtrW(hWnd, nIndex);
                }else
                {
                    return GetWindowLongPtr(hWnd, nIndex);
                }
            }
            else
            {
                if (IsWindowUnicode(hWnd))
                {
                    return GetWindowLongW(hWnd, nIndex);
                }else
                {
                    return GetWindowLong(hWnd, nIndex);
                }
            }
        }


        [DllImport("user32.dll", CharSet=CharSet.Auto)]
        public extern static IntPtr CallWindowProc(IntPtr lpPrevWndFunc, IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
	    public static extern int GetClassName(IntPtr hwnd, [In][Out] StringBuilder lpClassName, int nMaxCount);

        [DllImport("user32.dll")]
        public static extern int GetWindowText(IntPtr hwnd, [In][Out] StringBuilder lpString, int nMaxCount);

        /// <summary>
        /// True in a 64-bit process, where IntPtr is 8 bytes; it decides whether the Ptr entry
        /// points are used.
        /// </summary>
        public static bool x64
        {
            get
            {
                return IntPtr.Size == 8;
            }
        }

        /// <summary>
        /// Example: a Rectangle at (10, 20) sized 30 by 40 gives Left 10, Top 20, Right 40, Bottom
        /// 60, because Rectangle.Right and Bottom are already X plus Width and Y plus Height.
        /// </summary>
        public static RECT GetRect(Rectangle fRect)
        {
            RECT f;
            f.Left = fRect.Left;
            f.Right = fRect.Right;
            f.Top = fRect.Top;
            f.Bottom = fRect.Bottom;
            return f;
        }

        /// <summary>
        /// Inverse of the overload above: width and height are recovered as Right minus Left and
        /// Bottom minus Top, so RECT 10, 20, 40, 60 becomes (10, 20, 30, 40).
        /// </summary>
        public static Rectangle GetRect(RECT fRect)
        {
            return new Rectangle(fRect.Left, fRect.Top, fRect.Right - fRect.Left, fRect.Bottom - fRect.Top);
        }

        /// <summary>
        /// Sends synchronously through the Unicode or ANSI export according to the target window
        /// and returns the target procedure's result; CustomAPIMessage routes its sends through
        /// here.
        /// </summary>
        internal static IntPtr SendMessageCheckUnicode(IntPtr hWnd,int Msg,IntPtr wParam, IntPtr lParam)
        {
            if (IsWindowUnicode(hWnd))
            {
                return SendMessageW(hWnd, Msg, wParam, lParam);
            }
            else
            {
                return SendMessage(hWnd, Msg, wParam, lParam);
            }
        }
        /// <summary>
        /// Posting counterpart; the bool from the native call is dropped, so the caller gets no
        /// report when a post could not be queued.
        /// </summary>
        internal static void PostMessageCheckUnicode(IntPtr hWnd,int Msg,IntPtr wParam, IntPtr lParam)
        {
            if (IsWindowUnicode(hWnd))
            {
                PostMessageW(hWnd, Msg, wParam, lParam);
            }
            else
            {
                PostMessage(hWnd, Msg, wParam, lParam);
            }
         }
        
        
        
        /// <summary>
        /// Returns the window's class name, or an empty string when the call yields no characters,
        /// as with an invalid handle; the 1024-character buffer is far above the 256-character
        /// limit on class names.
        /// </summary>
        internal static string GetWindowClassName(IntPtr hWindow)
        {

            StringBuilder _buff = new StringBuilder(1024);
            if (GetClassName(hWindow, _buff, 1024) > 0)
            {
                return _buff.ToString();
            }
            return string.Empty;
        }
        /// <summary>
        /// Same pattern for the caption: a window with no title and a failed call both give an
        /// empty string, and longer captions are cut to fit the buffer.
        /// </summary>
        internal static string GetWindowCaption(IntPtr hWindow)
        {

            StringBuilder _buff = new StringBuilder(1024);
            if (GetWindowText(hWindow, _buff, 1024) > 0)
            {
                return _buff.ToString();
            }
            return string.Empty;
        }
        /// <summary>
        /// Casts the Keys value to a virtual-key code and reports true when bit 0x80 of the
        /// returned state is set.
        /// </summary>
        internal static bool IsKeyPressed(System.Windows.Forms.Keys key)
        {
            short sh = GetKeyState((int)key);
            return (sh & 0x80) > 0;
        }
    }

}

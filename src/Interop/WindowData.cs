using System;
using System.Runtime.InteropServices;
using System.Windows;
using std;
using nviewLib;

namespace Interop
{
    public partial class WindowData
    {
        /// <summary>
        /// Flags for SetWindowPos; they are OR'ed so one call can change only the fields that
        /// matter, e.g. SWP_NOMOVE | SWP_NOSIZE changes z-order alone.
        /// </summary>
        private const uint SWP_NOSIZE = 0x0001;
        private const uint SWP_NOMOVE = 0x0002;
        private const uint SWP_NOZORDER = 0x0004;
        private const uint SWP_NOACTIVATE = 0x0010;
        /// <summary>
        /// Special insert-after handles, cast to HWND pointers; -1 places a window in the topmost
        /// band, -2 moves it just below that band.
        /// </summary>
        private const long HWND_TOPMOST = -1;
        private const long HWND_NOTOPMOST = -2;
        private const int SW_RESTORE = 9;
        private const int GWL_EXSTYLE = -20;
        private const int WS_EX_TOPMOST = 0x00000008;
        private const uint GW_HWNDNEXT = 2;
        private const uint GW_OWNER = 4;
        private const uint GA_ROOTOWNER = 3;
        private const uint WM_SYSCOMMAND = 0x0112;
        private const ulong SC_MAXIMIZE = 0xF030;

        public System.IntPtr hwnd;
        public bool m_bVisibleOnAll;
        public string m_strAppName;
        public uint m_dwDesktopMask;

        public WindowData()
        {
            hwnd = System.IntPtr.Zero;
            m_bVisibleOnAll = false;
            m_strAppName = "";
            m_dwDesktopMask = 0;
        }

        public Rect m_Rect { get; set; }

        /// <summary>
        /// Refreshes the cached rectangle from the live window, then the process data; hwnd must
        /// already be set or both read a null handle.
        /// </summary>
        public unsafe void update()
        {
	        Rect rect = getRect(hwnd);

	        m_Rect = rect;

	        HWND__* phwnd = (HWND__*)hwnd.ToPointer();
	        updateProcData(phwnd);
        }

        /// <summary>
        /// Rect is in doubles and is truncated to int, so 10.9 becomes 10; z-order and activation
        /// are left unchanged.
        /// </summary>
        public static unsafe void setWindowPos(System.IntPtr hwnd, Rect r)
        {
            NativeMethods.SetWindowPos((HWND__*)hwnd.ToPointer(), null, (int)r.X, (int)r.Y, (int)r.Width, (int)r.Height, SWP_NOACTIVATE | SWP_NOZORDER);
        }

        /// <summary>
        /// Resizing must happen before the max status is recorded, so the recorded state reflects
        /// the new size.
        /// </summary>
        public static unsafe void maxToGrid(System.IntPtr hwnd, System.Windows.Rect displayWorkAreaRect)
        {
	        void* pHwnd = hwnd.ToPointer();	// bkup

	        // resize the window to the grid size
	        maxToDisplay(hwnd, displayWorkAreaRect);

	        // register the window's last maximized position
	        NativeMethods.NVSetNVMaxStatus((HWND__*)pHwnd);
        }

        public static unsafe void nvMaxToGrid(System.IntPtr hwnd)
        {
	        NativeMethods.NVMaxToOverlapGrid((HWND__*)hwnd.ToPointer());	// nView maximizes
        }

        public static unsafe void nvMaxToDesktop(System.IntPtr hwnd)
        {
	        NativeMethods.NVMaxToDesktop((HWND__*)hwnd.ToPointer());	// nView maximizes
        }

        /// <summary>
        /// Uses the system-menu maximize command instead of ShowWindow, so the window handles it as
        /// if the user had clicked maximize.
        /// </summary>
        public static unsafe void maximize(System.IntPtr hwnd)
        {
	        NativeMethods.SendMessageW((HWND__*)hwnd.ToPointer(), WM_SYSCOMMAND, SC_MAXIMIZE, 0L);
        }

        /// <summary>
        /// Places hwnd directly behind hwndBefore without activating it, restoring it first if
        /// minimized, then raises hwndBefore.
        /// </summary>
        public static unsafe void moveWindowBehindWindow(System.IntPtr hwnd, System.IntPtr hwndBefore)
        {
	        HWND__* pHwnd = (HWND__*)hwnd.ToPointer();
	        HWND__* pHwndBefore = (HWND__*)hwndBefore.ToPointer();

	        // A minimized window is restored first so the z-order change applies to a visible
	        // window.
	        if (NativeMethods.IsIconic(pHwnd) != 0)
	        {
		        NativeMethods.ShowWindow(pHwnd, SW_RESTORE);
	        }

	        // A topmost window cannot be placed behind a non-topmost one without losing its
	        // topmost state, so it is only re-asserted in the topmost band.
	        if (((int)NativeMethods.GetWindowLongPtrW(pHwnd, GWL_EXSTYLE) & WS_EX_TOPMOST) != 0)
	        {
		        NativeMethods.SetWindowPos(pHwnd, (HWND__*)HWND_TOPMOST, 0, 0, 0, 0, SWP_NOACTIVATE | SWP_NOMOVE | SWP_NOSIZE);
	        }
	        else
	        {
		        NativeMethods.SetWindowPos(pHwnd, pHwndBefore, 0, 0, 0, 0, SWP_NOACTIVATE | SWP_NOMOVE | SWP_NOSIZE);
	        }

	        // Checks whether hwnd, or a window it owns, now sits right after hwndBefore; if not,
	        // it is made foreground by the native call.
	        HWND__* hwndNext = NativeMethods.GetWindow(pHwndBefore, GW_HWNDNEXT);
	        HWND__* hwndParent = NativeMethods.GetAncestor(hwndNext, GA_ROOTOWNER);
	        NativeMethods.GetForegroundWindow();

	        // If the window behind the window to be inserted after isn't the window to be moved and 
	        // its root owner isn't the window to be moved..
	        if(hwndNext != pHwnd && hwndParent != pHwnd)
	        {
		        NativeMethods.NVSetForegroundWindow(pHwnd);
	        }

	        // hwndBefore is raised last so it ends up in front of the window just moved.
	        forceBEVWindowToForeground(hwndBefore);
        }

        /// <summary>
        /// Raises a window even when the plain SetForegroundWindow call is refused, falling back to
        /// attaching thread input.
        /// </summary>
        public static unsafe void forceBEVWindowToForeground(System.IntPtr bevHwnd)
        {
            HWND__* pBevHwnd = (HWND__*)bevHwnd.ToPointer();
            HWND__* hwndFore = NativeMethods.GetForegroundWindow();
            // The owner of the foreground window counts as already in front, so a window showing
            // its own dialog is left alone.
            HWND__* hwndFore2Prev = NativeMethods.GetWindow(hwndFore, GW_OWNER);

            // If the window to be raised isn't currently in the foreground and doesn't own the foreground window....
            if ((hwndFore != pBevHwnd) && (hwndFore2Prev != pBevHwnd))
            {
                // Try to bring the window to the foreground
                NativeMethods.SetForegroundWindow(pBevHwnd);

                // If we failed....
                if (NativeMethods.GetForegroundWindow() != pBevHwnd)
                {
                    // Attempt to attach the input of the windows separately
                    uint idAttach = NativeMethods.GetWindowThreadProcessId(NativeMethods.GetForegroundWindow(), null);
                    // Attaching to the foreground thread lets this thread's SetForegroundWindow
                    // and SetFocus act as if they came from that thread.
                    uint idAttachTo = NativeMethods.GetCurrentThreadId();
                    // Every attach must be matched by the detach below, or the two threads keep
                    // sharing input state.
                    NativeMethods.AttachThreadInput(idAttach, idAttachTo, 1);
                    {
                        // Due to the attached inputs, the following statements will mimic input
                        // from the same thread....
                		NativeMethods.SetForegroundWindow(pBevHwnd);
			            NativeMethods.SetFocus(pBevHwnd);
                    }

                    // We're finished with the attach. Detach
                    NativeMethods.AttachThreadInput(idAttach, idAttachTo, 0);
                }

                // Make sure that it's really in the foreground.
                hwndFore = NativeMethods.GetForegroundWindow();
                // BringWindowToTop runs whether or not the earlier calls succeeded.
                NativeMethods.BringWindowToTop(pBevHwnd);
            }
        }

        /// <summary>
        /// Unlike the other z-order calls here, no SWP_NOACTIVATE is passed, so the window may be
        /// activated.
        /// </summary>
        public static unsafe void setTopMost(System.IntPtr bevHwnd, [MarshalAs(UnmanagedType.U1)] bool val)
        {
	        HWND__* pBevHwnd = (HWND__*)bevHwnd.ToPointer();

	        if (val) {
		        // set the window to be topmost
		        NativeMethods.SetWindowPos(pBevHwnd, (HWND__*)HWND_TOPMOST, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE);
	        }
	        else {
		        NativeMethods.SetWindowPos(pBevHwnd, (HWND__*)HWND_NOTOPMOST, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE);
	        }
        }
    }
}

using System;
using System.Diagnostics;
using System.Windows;

namespace Interop
{
    public partial class WindowData
    {
        private const uint PROCESS_QUERY_LIMITED_INFORMATION = 0x1000;
        private const int MAX_PATH = 260;

        /// <summary>
        /// The window's rectangle on screen; empty when the window is gone.
        /// </summary>
        public static unsafe Rect getRect(System.IntPtr hwnd)
        {
            tagRECT rc = new tagRECT();
            NativeMethods.GetWindowRect((HWND__*)hwnd.ToPointer(), &rc);
            return toRect(&rc);
        }

        internal static unsafe Rect toRect(tagRECT* prc)
        {
            return new Rect(prc->left, prc->top, prc->right - prc->left, prc->bottom - prc->top);
        }

        /// <summary>
        /// Sets m_strAppName to the image path of the process that owns the window.
        /// </summary>
        public unsafe void updateProcData(HWND__* phwnd)
        {
            uint dwProcessId = 0;
            NativeMethods.GetWindowThreadProcessId(phwnd, &dwProcessId);

            void* hProcess = NativeMethods.OpenProcess(PROCESS_QUERY_LIMITED_INFORMATION, 0, dwProcessId);
            if (hProcess != null)
            {
                char* szPath = stackalloc char[MAX_PATH];
                uint dwSize = MAX_PATH;
                if (NativeMethods.QueryFullProcessImageNameW(hProcess, 0, szPath, &dwSize) != 0)
                {
                    m_strAppName = new string(szPath, 0, (int)dwSize);
                }
                NativeMethods.CloseHandle(hProcess);
            }
        }

        /// <summary>
        /// Resizes the window to the given rect, e.g. a grid of its display's work area.
        /// </summary>
        public static void maxToDisplay(System.IntPtr hwnd, Rect displayWorkAreaRect)
        {
            setWindowPos(hwnd, displayWorkAreaRect);
        }

        public void dump()
        {
            Debug.WriteLine("\thwnd(0x{0}) app({1}) rect({2}) mask(0x{3}) visibleOnAll({4})",
                hwnd.ToString("x"), m_strAppName, m_Rect.ToString(), m_dwDesktopMask.ToString("x"),
                m_bVisibleOnAll);
        }
    }
}

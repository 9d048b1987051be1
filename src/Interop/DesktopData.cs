/*
 * Holds one desktop's state: its handle, name, wallpaper settings, the windows on it, its displays
 * and, when built from a profile, its saved applications. The static helpers pass a window or
 * desktop handle straight to the native desktop manager calls to move a window, switch to a
 * desktop or delete one. dump writes the desktop's own line and then delegates to the display list
 * and the window list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using std;
using nviewLib;

namespace Interop
{
    public class DesktopData
    {
        /// <summary>
        /// Desktop handles also serve as bits of a desktop mask in DesktopDataList.addWindowData.
        /// </summary>
        public uint m_hDesktop;
        public string strWallpaper;
        public uint dwWallpaperMode;
        public bool m_bPerMonWallpaper;
        public WindowDataList m_WindowDataVec;
        public ProfileAppDataList m_ProfileAppDataList;
        public DisplayDataList m_DisplayDataList;
        /// <summary>
        /// Filled only when m_bPerMonWallpaper is set, one entry per monitor in the order the
        /// native call returns them.
        /// </summary>
        public readonly List<string> m_strPerMonWallpaper = new List<string>();

        /// <summary>
        /// The window list is created before zero() because zero() clears it; the display list is
        /// created with it.
        /// </summary>
        public DesktopData()
        {
            this.m_WindowDataVec = new WindowDataList();
            this.m_DisplayDataList = new DisplayDataList();
            zero();
        }

        /// <summary>
        /// Resets the handle, mode and per-monitor flag and empties both the per-monitor wallpaper
        /// list and the window list; strWallpaper, strDesktopName and the display list keep their
        /// values, and m_WindowDataVec must already be non-null.
        /// </summary>
        public void zero()
        {
            this.m_hDesktop = 0;
            this.dwWallpaperMode = 0;
            this.m_bPerMonWallpaper = false;
            this.m_strPerMonWallpaper.Clear();
            this.m_WindowDataVec.Clear();
        }

        public void dump()
        {
            Debug.WriteLine(
                "handle(0x{0}) name({1}) wallpaper({2}) style({3}) dwPermonWallpaperEnabled({4})",
                m_hDesktop.ToString("x"), this.strDesktopName, this.strWallpaper, this.dwWallpaperMode,
                this.m_bPerMonWallpaper);

            this.m_DisplayDataList.dump();

            this.m_WindowDataVec.dump();
        }

        public string strDesktopName { get; set; }

        public static unsafe void moveWindowToDesktop(IntPtr hwnd, uint desktop)
        {
            NativeMethods.DMMoveToDesktop((HWND__*)hwnd.ToPointer(), desktop, DMAssocMode.DM_ASSOC_NONE);
        }

        public static void activateDesktop(uint hDesktop)
        {
            NativeMethods.DMSetCurrentDesktop(hDesktop);
        }

        public static void removeDesktop(uint hDesktop)
        {
            NativeMethods.DMRemoveDesktop(hDesktop);
        }
    }
}

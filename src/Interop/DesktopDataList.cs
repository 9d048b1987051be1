/*
 * Builds the list of desktops from the native desktop manager and records which entries are
 * current and default. The bool constructor enumerates desktops until the enumerator returns
 * nonzero, reads each desktop's wallpaper settings and attaches one DisplayData per display with
 * that desktop's grid rectangles. When windows are wanted, it then walks the top-level windows and
 * hands each to native code together with an enumerator holding a handle to this list. The
 * parameterless constructor yields an empty list that ProfileData fills with desktops rebuilt from
 * saved profile apps.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using std;
using System.Reflection;
using nviewLib;
using System.Diagnostics;

namespace Interop
{
    [DefaultMember("Item")]
    public class DesktopDataList : List<DesktopData>, IDisposable
    {
        /// <summary>
        /// Both indices stay 0 when no desktop matches the current or default handle, so 0 means
        /// either the first desktop or no match.
        /// </summary>
        int m_iCurrentDeskIdx;
        int m_iDefaultDeskIdx;

        public DesktopDataList()
        {
        }

        /// <summary>
        /// Builds the live list: each desktop with its wallpapers, displays and grids, the current
        /// and default desktop, and unless bDesktopsOnly, the top-level windows in z-order.
        /// </summary>
        public unsafe DesktopDataList([MarshalAs(UnmanagedType.U1)] bool bDesktopsOnly)
        {
            uint hDesktop = 0;
            // One 260-char buffer is reused for every name; the native enumerator overwrites it
            // each time and new string reads up to the first null.
            char* szName = stackalloc char[260];
            // The index counts up from 0 and stops at the first nonzero return, so a failing call
            // in the middle ends the list.
            for (uint i = 0; NativeMethods.DMEnumDesktops(i, &hDesktop, szName) == 0; i++)
            {
                DesktopData desktopData = new DesktopData();
                desktopData.m_hDesktop = hDesktop;
                desktopData.strDesktopName = new string(szName);

                DMDesktopInfo info;
                // If the info call fails, the wallpaper stays null, the mode 0 and per-monitor
                // off, so the per-monitor read below is skipped.
                if (NativeMethods.DMGetDesktopInfo(hDesktop, &info) == 0)
                {
                    desktopData.strWallpaper = new string(info.szWallpaper);
                    desktopData.dwWallpaperMode = info.dwWallpaperMode;
                    desktopData.m_bPerMonWallpaper = (info.bPerMonWallpaper != 0);
                }

                DMPerMonitorWallpaperData perMon;
                if (desktopData.m_bPerMonWallpaper && NativeMethods.DMGetPerMonWallpapers(hDesktop, &perMon) == 0)
                {
                    // Wallpaper paths sit in fixed 260-char slots, so slot n starts at szWallpaper
                    // + n*260 (the third monitor, n=2, starts at offset 520), and no more than
                    // MAX_DISPLAYS are read however large dwCount is.
                    for (uint n = 0; n < perMon.dwCount && n < DMPerMonitorWallpaperData.MAX_DISPLAYS; n++)
                    {
                        desktopData.m_strPerMonWallpaper.Add(new string(perMon.szWallpaper + n * 260));
                    }
                }

                // Every desktop gets its own DisplayData objects for the same physical displays,
                // each carrying that desktop's grids.
                addDisplayData(desktopData);
                this.Add(desktopData);
            }

            uint hCurrent = 0;
            uint hDefault = 0;
            NativeMethods.DMGetCurrentDesktop(&hCurrent);
            NativeMethods.DMGetDefaultDesktop(&hDefault);
            // Matching is by handle after enumeration; if several entries share a handle, the last
            // one wins.
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].m_hDesktop == hCurrent)
                    m_iCurrentDeskIdx = i;
                if (this[i].m_hDesktop == hDefault)
                    m_iDefaultDeskIdx = i;
            }

            // With bDesktopsOnly set, every m_WindowDataVec stays empty.
            if (!bDesktopsOnly)
            {
                // AddDesktopWindowData finds this list through the GCHandle in the enumerator.
                WinEnumerator winEnumerator;
                NativeMethods.AllocDesktopDataHandle((msclr.DesktopDataHandle*)&winEnumerator, this);
                try
                {
                    HWND__* hwnd = null;
                    // Each call passes the previous result as the window to start after, so the
                    // walk continues from the last window until FindWindowExW returns null.
                    while ((hwnd = NativeMethods.FindWindowExW(null, hwnd, null, null)) != null)
                    {
                        NativeMethods.AddDesktopWindowData(hwnd, (long)&winEnumerator);
                    }
                }
                finally
                {
                    // In the finally block, so the enumerator's handle is released even if a
                    // window callback throws.
                    NativeMethods.DestroyWindowEnumerator(&winEnumerator);
                }
            }
        }

        /// <summary>
        /// One DisplayData per display, with the named grid rects of this desktop on it.
        /// </summary>
        private static unsafe void addDisplayData(DesktopData desktopData)
        {
            // Displays whose rect query fails are skipped, so the list can be shorter than
            // nDisplays, and list index n need not equal display number n.
            uint nDisplays = NativeMethods.NVGetNumDisplays();
            for (int n = 0; n < nDisplays; n++)
            {
                DisplayRects rects;
                DisplayNames names;
                if (NativeMethods.NVGetDisplayRects(n, &rects, &names) != 0)
                    continue;

                DisplayData displayData = new DisplayData();
                // rc holds the display rect first and the work-area rect second, hence the +1
                // below.
                displayData.m_Rect = WindowData.toRect((tagRECT*)rects.rc);
                displayData.m_WorkAreaRect = WindowData.toRect((tagRECT*)rects.rc + 1);
                displayData.m_strMonitorName = new string(names.szName);
                // The names buffer holds the long name in its first NAME_LEN chars and the short
                // name in the next NAME_LEN chars.
                displayData.m_strShortMonName = new string(names.szName + DisplayNames.NAME_LEN);
                displayData.m_dwMonGridID = rects.dwMonGridID;
                displayData.m_GridData = new List<GridData>();

                // The same rects and names buffers are reused for the grid query, overwriting
                // display values that were already copied out; grid g's rect is at index g and its
                // name at offset g*NAME_LEN, and at most NVIEW_MAX_GRID_RECTS (9) are read.
                if (NativeMethods.DMGetGrids(desktopData.m_hDesktop, (uint)n, &rects, &names) == 0)
                {
                    for (uint g = 0; g < rects.dwCount && g < Nview.NVIEW_MAX_GRID_RECTS; g++)
                    {
                        GridData gridData = new GridData();
                        gridData.m_Rect = WindowData.toRect((tagRECT*)rects.rc + g);
                        gridData.m_strName = new string(names.szName + g * DisplayNames.NAME_LEN);
                        displayData.m_GridData.Add(gridData);
                    }
                }
                desktopData.m_DisplayDataList.Add(displayData);
            }
        }

        private void releaseResources()
        {
        }

        /// <summary>
        /// A mask of 0xFFFFFFFF adds a separate WindowData to every desktop; otherwise the window
        /// is added to each desktop whose handle bit is in the mask.
        /// </summary>
        public unsafe void addWindowData(HWND__* hwnd, uint desktopMask)
        {
	        // Each desktop gets its own WindowData object, updated separately, so the copies hold
	        // independent snapshots of the same window.
	        if (desktopMask == 0xFFFFFFFF) {	// visible on all
                {
                    var itr = this.GetEnumerator();
                    while(itr.MoveNext())
                    {
                        DesktopData desktopData = itr.Current;
                        WindowData ppWindowData = new WindowData();

                        ppWindowData.hwnd = (IntPtr)hwnd;
                        ppWindowData.m_bVisibleOnAll = true;
                        ppWindowData.update();
                        desktopData.m_WindowDataVec.Add(ppWindowData);
                    }
                }
            }
	        else
	        {
		        // The window is read once before any desktop is matched; with a mask of 0 it is
		        // read but added to no desktop.
		        WindowData ppWindowData = new WindowData();

		        ppWindowData.hwnd = (IntPtr)hwnd;
		        ppWindowData.update();

                {
                    // For example, mask 0x6 adds the window to the desktops whose handles are 0x2
                    // and 0x4.
                    var itr = this.GetEnumerator();
                    while (itr.MoveNext())
                    {
                        DesktopData desktopData = itr.Current;
                        // Desktop handles are single bits of the mask.
                        if ((desktopData.m_hDesktop & desktopMask) != 0)
                        {
                            // The desktops in the mask share this single instance.
                            desktopData.m_WindowDataVec.Add(ppWindowData);
                        }
                    }
                }
	        }
        }

        public void dump()
        {
            Debug.WriteLine("Dumping DesktopDataList:");
            var itr = this.GetEnumerator();
            while(itr.MoveNext())
            {
                itr.Current.dump();
            }
        }

        /// <summary>
        /// An index into this list, not a desktop handle.
        /// </summary>
        public int getCurrentDesktopIdx()
        {
	        return m_iCurrentDeskIdx;
        }

        /// <summary>
        /// releaseResources has an empty body, so disposing frees nothing held by this list.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                releaseResources();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}

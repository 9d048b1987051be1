/*
 * Checks the desktop side of the library against the shared state file: listing desktops with
 * wallpapers, displays, grids and windows, switching and removing desktops, moving windows,
 * reading one window, sorting windows onto desktops by mask, and the dump output. xUnit builds a
 * new instance for each test, so the constructor restores the base state before every test.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using Xunit;

namespace Interop.Tests
{
    public unsafe class DesktopTests
    {
        public DesktopTests()
        {
            HostState.Write(HostState.Base);
        }

        /// <summary>
        /// Window handles as lower-case hex without a prefix, in list order; for example, 0x400
        /// gives "400".
        /// </summary>
        static string[] Handles(DesktopData desktopData)
        {
            return desktopData.m_WindowDataVec.Select(w => w.hwnd.ToString("x")).ToArray();
        }

        [Fact]
        public void ListsDesktopsWithWallpapersDisplaysGridsAndWindows()
        {
            DesktopDataList desktops = Nview.getDesktopData();

            Assert.Equal(new[] { "Main", "Work", "Games" }, desktops.Select(d => d.strDesktopName));
            // Index 1 is Work, the current desktop in the base state; its handle is 2, not its
            // index.
            Assert.Equal(1, desktops.getCurrentDesktopIdx());
            DesktopData work = desktops[1];
            Assert.Equal(2u, work.m_hDesktop);
            Assert.Equal(@"C:\wall\work.jpg", work.strWallpaper);
            Assert.Equal(1u, work.dwWallpaperMode);
            Assert.Equal(new[] { "left.jpg", "right.jpg" }, work.m_strPerMonWallpaper);
            // A desktop without per-monitor wallpapers gives an empty array, not null.
            Assert.Empty(desktops[0].m_strPerMonWallpaper);

            Assert.Equal(2, work.m_DisplayDataList.Count);
            DisplayData second = work.m_DisplayDataList[1];
            // Rects are left, top, width, height: the second display starts at x 1920, and its
            // work area is 40 pixels shorter than the display.
            Assert.Equal(new Rect(1920, 0, 1920, 1080), second.m_Rect);
            Assert.Equal(new Rect(1920, 0, 1920, 1040), second.m_WorkAreaRect);
            Assert.Equal("LG 27UL", second.m_strMonitorName);
            Assert.Equal("LG", second.m_strShortMonName);
            Assert.Equal(2u, second.m_dwMonGridID);
            Assert.Equal(new[] { "Left", "Right" }, work.m_DisplayDataList[0].m_GridData.Select(g => g.m_strName));
            // The Right grid is the right half of the first display's 1920 by 1040 work area.
            Assert.Equal(new Rect(960, 0, 960, 1040), work.m_DisplayDataList[0].m_GridData[1].m_Rect);
            Assert.Empty(desktops[0].m_DisplayDataList[0].m_GridData);

            // In z-order; the window on no desktop is left out.
            Assert.Equal(new[] { "400", "100", "200", "300" }, Handles(work));
            WindowData chat = work.m_WindowDataVec[2];
            Assert.Equal(new Rect(2000, 50, 600, 600), chat.m_Rect);
            Assert.Equal(@"C:\apps\chat.exe", chat.m_strAppName);
            // Together with Work's list, this places 0x400 on every desktop, 0x200 on Work and
            // Games, and 0x100 and 0x300 on Work only.
            Assert.Equal(new[] { "400" }, Handles(desktops[0]));
            Assert.Equal(new[] { "400", "200" }, Handles(desktops[2]));
        }

        [Fact]
        public void ActivatesRemovesAndMovesToDesktops()
        {
            // activateDesktop takes a desktop handle: 4 is Games, which sits at index 2.
            DesktopData.activateDesktop(4);
            Assert.Equal(2, Nview.getDesktopData().getCurrentDesktopIdx());

            // Handle 1 is Main; the moved window joins Main's list after 0x400 and leaves Work's.
            DesktopData.moveWindowToDesktop(new IntPtr(0x100), 1);
            DesktopDataList desktops = Nview.getDesktopData();
            Assert.Equal(new[] { "400", "100" }, Handles(desktops[0]));
            Assert.DoesNotContain("100", Handles(desktops[1]));

            // The current desktop goes; its window stays on the desktop it shared.
            DesktopData.removeDesktop(4);
            desktops = Nview.getDesktopData();
            Assert.Equal(new[] { "Main", "Work" }, desktops.Select(d => d.strDesktopName));
            // With Games gone, the current index falls back to 0, which is Main.
            Assert.Equal(0, desktops.getCurrentDesktopIdx());
            Assert.Contains("200", Handles(desktops[1]));
            Assert.All(desktops, d => Assert.True(d.m_WindowDataVec.Single(w => w.hwnd == new IntPtr(0x400)).m_bVisibleOnAll));
        }

        [Fact]
        public void ReadsOneWindowsRectAndApplication()
        {
            WindowDataList windows = new WindowDataList();
            // The mask 0x6 has the bits of handles 2 and 4, which are Work and Games; the entry's
            // rect and application are read at once.
            windows.addWindowData((HWND__*)0x200, 0x6);

            WindowData window = Assert.Single(windows);
            Assert.Equal(new Rect(2000, 50, 600, 600), window.m_Rect);
            Assert.Equal(@"C:\apps\chat.exe", window.m_strAppName);
            Assert.Equal(0x6u, window.m_dwDesktopMask);

            WindowData.setWindowPos(new IntPtr(0x200), new Rect(0, 0, 300, 200));
            // m_Rect keeps the value read earlier until update() reads the window again.
            window.update();
            Assert.Equal(new Rect(0, 0, 300, 200), window.m_Rect);
        }

        [Fact]
        public void MatchesTheDesktopMask()
        {
            // This list starts with the desktops but no windows, so only the addWindowData calls
            // below fill them.
            DesktopDataList desktops = new DesktopDataList(true);
            Assert.All(desktops, d => Assert.Empty(d.m_WindowDataVec));

            desktops.addWindowData((HWND__*)0x100, 0x2);
            desktops.addWindowData((HWND__*)0x200, 0x6);
            // A mask of 0xFFFFFFFF sets every bit, so this window goes on each desktop and is
            // flagged visible on all.
            desktops.addWindowData((HWND__*)0x400, 0xFFFFFFFF);

            Assert.Equal(new[] { "400" }, Handles(desktops[0]));
            Assert.Equal(new[] { "100", "200", "400" }, Handles(desktops[1]));
            Assert.Equal(new[] { "200", "400" }, Handles(desktops[2]));
            // Two of three desktops share one instance; a window on all gets its own on each.
            Assert.Same(desktops[1].m_WindowDataVec[1], desktops[2].m_WindowDataVec[0]);
            Assert.NotSame(desktops[1].m_WindowDataVec[2], desktops[2].m_WindowDataVec[1]);
            Assert.True(desktops[0].m_WindowDataVec[0].m_bVisibleOnAll);
        }

        [Fact]
        public void DumpsDesktopsDisplaysAndWindows()
        {
            StringWriter writer = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(writer);
            // Debug and Trace share one listener collection, so this listener captures the dump's
            // Debug.WriteLine output.
            Trace.Listeners.Add(listener);
            try
            {
                DesktopDataList desktops = Nview.getDesktopData();
                desktops.dump();
                new DesktopData().dump();
            }
            finally
            {
                // The listener is removed in finally so it cannot keep capturing output in later
                // tests, even if dumping throws.
                Trace.Listeners.Remove(listener);
            }
            string strOutput = writer.ToString();

            Assert.StartsWith("Dumping DesktopDataList:", strOutput);
            Assert.Contains("name(Work) wallpaper(C:\\wall\\work.jpg) style(1)", strOutput);
            Assert.Contains("name(LG 27UL) rect(1920,0,1920,1080)", strOutput);
            Assert.Contains("hwnd(0x200) app(C:\\apps\\chat.exe) rect(2000,50,600,600)", strOutput);
            // A default DesktopData dumps as handle 0 with an empty name.
            Assert.Contains("handle(0x0) name()", strOutput);
        }
    }
}

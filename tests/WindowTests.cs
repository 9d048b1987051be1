/*
 * Checks window placement, z-order, topmost and foreground changes by calling the WindowData
 * statics and reading the window lines back from the state file or through a fresh WindowData. In
 * the base state the z-order is 0x400, 0x100, 0x200, 0x300, 0x500.
 */
using System;
using System.Windows;
using Xunit;

namespace Interop.Tests
{
    public class WindowTests
    {
        public WindowTests()
        {
            HostState.Write(HostState.Base);
        }

        /// <summary>
        /// A new WindowData with only hwnd set reads the window's current rect on update().
        /// </summary>
        static Rect RectOf(int nHandle)
        {
            WindowData window = new WindowData();
            window.hwnd = new IntPtr(nHandle);
            window.update();
            return window.m_Rect;
        }

        [Fact]
        public void PlacesWindowsOnPositionsGridsAndDisplays()
        {
            WindowData.setWindowPos(new IntPtr(0x100), new Rect(800.9, 100, 1000, 600));
            // Fractional coordinates are cut to whole pixels: 800.9 becomes 800.
            Assert.Equal(new Rect(800, 100, 1000, 600), RectOf(0x100));

            // The current desktop's grid on the window's display that it overlaps most.
            WindowData.nvMaxToGrid(new IntPtr(0x100));
            // 0x100 now lies mostly on the first display, so it gets the current desktop Work's
            // Right grid there.
            Assert.Equal(new Rect(960, 0, 960, 1040), RectOf(0x100));

            WindowData.maxToGrid(new IntPtr(0x100), new Rect(0, 0, 960, 1040));
            Assert.Equal(new Rect(0, 0, 960, 1040), RectOf(0x100));
            // maxToGrid also records the grid in field 11 of the window line.
            Assert.Equal("0 0 960 1040", HostState.WindowField("0x100", 11));

            WindowData.nvMaxToDesktop(new IntPtr(0x200));
            // 0x200 lies on the second display, so it fills that display's work area.
            Assert.Equal(new Rect(1920, 0, 1920, 1040), RectOf(0x200));

            WindowData.maximize(new IntPtr(0x300));
            Assert.Equal(new Rect(0, 0, 1920, 1040), RectOf(0x300));
            // maximize fills the first display's work area and sets field 9 to 1.
            Assert.Equal("1", HostState.WindowField("0x300", 9));
        }

        [Fact]
        public void OrdersRaisesAndPinsWindows()
        {
            WindowData.moveWindowBehindWindow(new IntPtr(0x100), new IntPtr(0x200));
            Assert.Equal(new[] { "0x400", "0x200", "0x100", "0x300", "0x500" }, HostState.ZOrder());

            WindowData.forceBEVWindowToForeground(new IntPtr(0x300));
            Assert.Contains("set|foreground|768", HostState.Read());
            // The foreground is written as 768, which is 0x300, and that window rises to just
            // below 0x400.
            Assert.Equal(new[] { "0x400", "0x300", "0x200", "0x100", "0x500" }, HostState.ZOrder());

            WindowData.setTopMost(new IntPtr(0x100), true);
            Assert.Equal("1", HostState.WindowField("0x100", 7));
            // Topmost lifts the window above 0x400.
            Assert.Equal(new[] { "0x100", "0x400", "0x300", "0x200", "0x500" }, HostState.ZOrder());

            WindowData.setTopMost(new IntPtr(0x100), false);
            Assert.Equal("0", HostState.WindowField("0x100", 7));
            // Clearing topmost puts the window just below the topmost 0x400.
            Assert.Equal(new[] { "0x400", "0x100", "0x300", "0x200", "0x500" }, HostState.ZOrder());
        }

        [Fact]
        public void KeepsATopmostWindowInItsBand()
        {
            WindowData.moveWindowBehindWindow(new IntPtr(0x400), new IntPtr(0x200));

            Assert.Equal("1", HostState.WindowField("0x400", 7));
            Assert.Equal(new[] { "0x400", "0x200", "0x100", "0x300", "0x500" }, HostState.ZOrder());
            // Moving a topmost window behind a normal one leaves it topmost and in place; the
            // foreground becomes 512, which is 0x200.
            Assert.Contains("set|foreground|512", HostState.Read());
        }

        [Fact]
        public void RestoresAMinimizedWindowBeforeMovingIt()
        {
            WindowData.moveWindowBehindWindow(new IntPtr(0x500), new IntPtr(0x100));

            // Field 8 ends at 0, and 0x500 lands directly below 0x100.
            Assert.Equal("0", HostState.WindowField("0x500", 8));
            Assert.Equal(new[] { "0x400", "0x100", "0x500", "0x200", "0x300" }, HostState.ZOrder());
        }

        [Fact]
        public void AttachesToTheForegroundThreadWhenRefused()
        {
            HostState.Write(HostState.Base + "set|fglock|1\n");

            WindowData.forceBEVWindowToForeground(new IntPtr(0x100));

            string strState = HostState.Read();
            Assert.Contains("set|foreground|256", strState);
            Assert.Contains("set|focus|256", strState);
            // With fglock set, 0x100 still becomes foreground and focus, and no attach line
            // remains in the file.
            Assert.DoesNotContain("attach|", strState);
        }

        [Fact]
        public void LeavesAWindowThatOwnsTheForegroundWindow()
        {
            HostState.Write(HostState.Base.Replace("set|foreground|0x200", "set|foreground|0x300"));

            WindowData.forceBEVWindowToForeground(new IntPtr(0x100));

            Assert.Contains("set|foreground|0x300", HostState.Read());
            // With 0x300 in the foreground, neither the foreground nor the z-order changes.
            Assert.Equal(new[] { "0x400", "0x100", "0x200", "0x300", "0x500" }, HostState.ZOrder());
        }
    }
}

/*
 * Checks the manager-wide switches and waits by calling each Nview or HotkeyCommand method and
 * reading back what it wrote to the shared state file. The constructor restores the base state
 * before every test.
 */
using System;
using System.Diagnostics;
using Xunit;

namespace Interop.Tests
{
    public class NviewTests
    {
        public NviewTests()
        {
            HostState.Write(HostState.Base);
        }

        [Fact]
        public void SwitchesTheManagerOnAndOff()
        {
            // No change, no native call: the host would have rewritten the value as 1.
            HostState.Write(HostState.Base.Replace("set|enabled|1", "set|enabled|0x1"));
            Nview.SetNviewEnabled(true);
            Assert.Contains("set|enabled|0x1", HostState.Read());
            // The unchanged value 0x1 still reads as enabled.
            Assert.True(Nview.GetNviewEnabled());
            Nview.SetNviewEnabled(false);
            Assert.False(Nview.GetNviewEnabled());
            // Disabling writes a plain 0.
            Assert.Contains("set|enabled|0", HostState.Read());
            Nview.SetNviewEnabled(true);
            Assert.True(Nview.GetNviewEnabled());
        }

        [Fact]
        public void WritesGridlinesAndReadsBackNoOffscreenOpening()
        {
            Nview nview = new Nview();
            nview.SetPerDesktopGridlinesEnabled(true);
            // No offscreen opening starts off in the base state.
            Assert.False(nview.GetNoOffscreenOpening());
            nview.SetNoOffscreenOpening(true);
            Assert.True(nview.GetNoOffscreenOpening());
            // dm0 is setting 0 of DM_SETTINGS, the per-desktop gridlines, still 1 from the first
            // call.
            Assert.Contains("set|dm0|1", HostState.Read());
            nview.SetNoOffscreenOpening(false);
            Assert.False(nview.GetNoOffscreenOpening());
        }

        [Fact]
        public void ShowsTheOverlayAndSavesTheGrids()
        {
            Nview.showMonGridIDOverlay(true);
            Nview.SaveGrids();
            Assert.Contains("set|overlay|1", HostState.Read());
            Assert.Contains("set|savedgrids|3", HostState.Read());
            Nview.showMonGridIDOverlay(false);
            Assert.Contains("set|overlay|0", HostState.Read());
        }

        [Fact]
        public void RegistersAndUnregistersTheNotificationWindow()
        {
            Nview.RegisterNotificationWindow(new IntPtr(0x100));
            // The handle 0x100 is stored in decimal, as 256; unregistering writes 0.
            Assert.Contains("set|notify|256", HostState.Read());
            Nview.UnregisterNotificationWindow(new IntPtr(0x100));
            Assert.Contains("set|notify|0", HostState.Read());
        }

        [Fact]
        public void WaitsForTheManagerToLoadOrUnload()
        {
            Nview nview = new Nview();
            Assert.True(nview.WaitForNViewLoad(0));
            Stopwatch stopwatch = Stopwatch.StartNew();
            // With the manager still loaded, waiting for unload runs out the full 100 ms and
            // returns false; the check allows 10 ms of timer slack.
            Assert.False(nview.WaitForNViewUnload(100));
            Assert.True(stopwatch.ElapsedMilliseconds >= 90);

            HostState.Write(HostState.Base.Replace("set|loaded|1", "set|loaded|0"));
            // Once the state says unloaded, waiting for unload succeeds at once, and waiting for
            // load times out with false.
            Assert.True(nview.WaitForNViewUnload(0));
            Assert.False(nview.WaitForNViewLoad(50));
        }

        [Fact]
        public void ExpectsAPlainFileVersion()
        {
            // The version is four dotted numbers with nothing appended.
            Assert.Equal("6.14.10.20075", Nview.nViewFileVersion);
        }

        [Fact]
        public void SwitchesAllHotkeysOnAndOff()
        {
            HotkeyCommand.disableHotkeys();
            // Hotkeys are switched as a whole, written as 0 and 1.
            Assert.Contains("set|hotkeys|0", HostState.Read());
            HotkeyCommand.enableHotkeys();
            Assert.Contains("set|hotkeys|1", HostState.Read());
        }
    }
}

/*
 * Checks reading saved profiles: their names, core settings, saved applications grouped by
 * desktop, and hotkeys with their actions. It also checks reading the two halves apart, an unknown
 * name, removing a hotkey and classifying actions. Each test starts from the base state written by
 * the constructor.
 */
using System.Linq;
using System.Windows;
using Xunit;

namespace Interop.Tests
{
    public class ProfileTests
    {
        public ProfileTests()
        {
            HostState.Write(HostState.Base);
        }

        [Fact]
        public void ListsProfilesAndReadsOneWithSettingsApplicationsAndHotkeys()
        {
            // Names come in the order the profile enumeration gives them.
            Assert.Equal(new[] { "Office", "Draft" }, Nview.getProfileNames());

            ProfileData profile = Nview.getProfileData("Office", true, true);

            Assert.Equal("Office", profile.strName);
            Assert.True(profile.bCoreSettingsValid);
            Assert.Equal("Two monitors at work", profile.strDescription);
            Assert.True(profile.bEdgeSnapEnabled);
            Assert.False(profile.bWindowSpanningPreventionEnabled);
            Assert.True(profile.bPerDesktopGridlinesEnabled);
            // These three settings are numbers, not flags.
            Assert.Equal(new[] { 3, 2, 8 }, new[] { profile.nDialogRepositioningMonGrid, profile.nOpenWindowsOn, profile.nPixelAlign });
            Assert.True(profile.bNoOffscreenOpening);
            Assert.False(profile.bMosaicEnabled);
            Assert.True(profile.bModKeysForMaxClick);

            Assert.True(profile.bAppInfoValid);
            // Saved applications are grouped into one DesktopData per desktop name, with Work
            // first here.
            Assert.Equal(new[] { "Work", "Main" }, profile.m_DesktopDataList.Select(d => d.strDesktopName));
            ProfileAppDataList work = profile.m_DesktopDataList[0].m_ProfileAppDataList;
            Assert.Equal(new[] { @"C:\apps\editor.exe", @"C:\apps\mail.exe" }, work.Select(a => a.strApp));
            Assert.Equal("-n", work[0].strCmdLine);
            Assert.Equal("editor.modern", work[0].strModernAppPath);
            // Each application also keeps its desktop's name.
            Assert.Equal("Work", work[0].strDesktop);
            // rcApp is left, top, width, height.
            Assert.Equal(new Rect(50, 60, 800, 600), work[1].rcApp);

            Assert.Equal(3, profile.HotkeyDataList.Count);
            HotkeyCommand command = profile.HotkeyDataList[1];
            // hCommand identifies the hotkey entry itself; the three entries are 0x1000, 0x1001
            // and 0x1002.
            Assert.Equal(0x1001u, command.hCommand);
            Assert.Equal(0x228u, command.hotkey);
            Assert.Equal(2u, command.uiMonGridID);
            Assert.Equal("Games", command.szParameter);
            Assert.Equal(4u, command.uiParameter);
            // The action's ID, names and description are all read through the hotkey's action.
            Assert.Equal(201u, command.action.ActionID);
            Assert.Equal("NVA_MOVE_TO", command.action.ActionIDName);
            Assert.Equal("Move window", command.action.ActionName);
            Assert.Equal("Moves a window to a desktop or monitor", command.action.ActionDescription);
        }

        [Fact]
        public void ReadsCoreDataAndAppDataApart()
        {
            ProfileData core = Nview.getProfileData("Office", true, false);
            Assert.True(core.bCoreSettingsValid);
            Assert.False(core.bAppInfoValid);
            // Without app info, the desktop list is null, not empty.
            Assert.Null(core.m_DesktopDataList);

            ProfileData apps = Nview.getProfileData("Office", false, true);
            Assert.False(apps.bCoreSettingsValid);
            // Hotkeys come with the core settings, so reading only the app info leaves the list
            // null.
            Assert.Null(apps.HotkeyDataList);
            Assert.True(apps.bAppInfoValid);
            Assert.Equal(2, apps.m_DesktopDataList.Count);

            // A profile whose info is not set has no core settings.
            ProfileData draft = Nview.getProfileData("Draft", true, true);
            Assert.False(draft.bCoreSettingsValid);
            // Draft has no core settings, so its description stays null, while its app info is
            // valid and empty.
            Assert.Null(draft.strDescription);
            Assert.True(draft.bAppInfoValid);
            Assert.Empty(draft.m_DesktopDataList);
        }

        [Fact]
        public void LeavesAnUnknownProfileInvalid()
        {
            ProfileData profile = Nview.getProfileData("Nowhere", true, true);

            // An unknown name is kept, and both flags stay false instead of an exception being
            // thrown.
            Assert.Equal("Nowhere", profile.strName);
            Assert.False(profile.bCoreSettingsValid);
            Assert.False(profile.bAppInfoValid);
        }

        [Fact]
        public void RemovesOneHotkey()
        {
            // remove() deletes the entry from the saved profile, so a fresh read shows it gone and
            // the other two in their old order.
            Nview.getProfileData("Office", true, false).HotkeyDataList[1].remove();

            Assert.Equal(new[] { 0x1000u, 0x1002u }, Nview.getProfileData("Office", true, false).HotkeyDataList.Select(h => h.hCommand));
        }

        [Fact]
        public void ClassifiesHotkeyActions()
        {
            HotkeyAction[] actions = Nview.getProfileData("Office", true, false).HotkeyDataList.Select(h => h.action).ToArray();

            // Here each action falls into one group: the first is a desktop hotkey, the second a
            // window hotkey and the third miscellaneous.
            Assert.Equal(new[] { true, false, false }, actions.Select(a => a.IsDesktopHotkey()));
            Assert.Equal(new[] { false, true, false }, actions.Select(a => a.IsWindowHotkey()));
            Assert.Equal(new[] { false, false, true }, actions.Select(a => a.IsMiscellaneousHotkey()));
            // The move action takes a desktop and a monitor; the run action an application and a
            // profile.
            Assert.Equal(new[] { false, false, true }, actions.Select(a => a.IsParamApp()));
            // An action can take several kinds of parameter; the first takes only a desktop.
            Assert.Equal(new[] { true, true, false }, actions.Select(a => a.IsParamDesktop()));
            Assert.Equal(new[] { false, true, false }, actions.Select(a => a.IsParamMonitor()));
            Assert.Equal(new[] { false, false, true }, actions.Select(a => a.IsParamProfile()));
        }
    }
}

/*
 * Prints the desktop manager's state to the console in three passes: the manager's switches, then
 * each desktop from getDesktopData with its displays, grids and windows, then each profile name
 * read back through getProfileData with its settings, saved applications and hotkeys.
 */
using System;
using Interop;

namespace Example
{
    /// <summary>
    /// Prints what a desktop manager's interface shows: the manager's switches, the desktops with
    /// their displays and windows, and the profiles with their settings, applications and hotkeys.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            Nview nview = new Nview();
            // WaitForNViewLoad with a timeout of 0 checks once without waiting and returns whether
            // the manager is loaded now.
            Console.WriteLine("manager enabled: {0}, loaded: {1}, no offscreen opening: {2}",
                Nview.GetNviewEnabled(), nview.WaitForNViewLoad(0), nview.GetNoOffscreenOpening());

            DesktopDataList desktops = Nview.getDesktopData();
            for (int i = 0; i < desktops.Count; i++)
            {
                DesktopData desktop = desktops[i];
                // The current desktop is matched by its index in this list, not by its handle; a
                // desktop without per-monitor wallpapers gives an empty collection, so the join
                // prints nothing.
                Console.WriteLine("desktop {0}{1}: wallpaper {2} {3}", desktop.strDesktopName,
                    i == desktops.getCurrentDesktopIdx() ? " (current)" : "", desktop.strWallpaper,
                    string.Join(" ", desktop.m_strPerMonWallpaper));
                foreach (DisplayData display in desktop.m_DisplayDataList)
                {
                    // A display with no grids gives an empty list and prints nothing after
                    // "grids:".
                    Console.WriteLine("  display {0} ({1}) {2}, work area {3}, grids: {4}", display.m_strMonitorName,
                        display.m_strShortMonName, display.m_Rect, display.m_WorkAreaRect,
                        string.Join(", ", display.m_GridData.ConvertAll(g => g.m_strName + " " + g.m_Rect)));
                }
                foreach (WindowData window in desktop.m_WindowDataVec)
                {
                    // A window shown on several desktops appears once under each of them.
                    Console.WriteLine("  window 0x{0:x} {1} at {2}", window.hwnd.ToInt64(), window.m_strAppName, window.m_Rect);
                }
            }

            foreach (string strName in Nview.getProfileNames())
            {
                // Both flags true request the core settings and hotkeys as well as the saved
                // applications; a profile without saved core settings still comes back, with
                // bCoreSettingsValid false.
                ProfileData profile = Nview.getProfileData(strName, true, true);
                Console.WriteLine("profile {0}: {1}", strName, profile.bCoreSettingsValid
                    ? string.Format("{0}; edge snap {1}, gridlines {2}, pixel align {3}", profile.strDescription,
                        profile.bEdgeSnapEnabled, profile.bPerDesktopGridlinesEnabled, profile.nPixelAlign)
                    : "no settings saved");
                foreach (DesktopData desktop in profile.m_DesktopDataList)
                {
                    foreach (ProfileAppData app in desktop.m_ProfileAppDataList)
                    {
                        Console.WriteLine("  on {0}: {1} {2} at {3}", app.strDesktop, app.strApp, app.strCmdLine, app.rcApp);
                    }
                }
                // HotkeyDataList stays null when core settings were not read, so it is checked
                // before the loop.
                if (profile.HotkeyDataList != null)
                {
                    foreach (HotkeyCommand hotkey in profile.HotkeyDataList)
                    {
                        Console.WriteLine("  hotkey 0x{0:x}: {1} {2}", hotkey.hotkey, hotkey.action.ActionName, hotkey.szParameter);
                    }
                }
            }
        }
    }
}

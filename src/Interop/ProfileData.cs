/*
 * Loads one named profile from the native profile manager into managed fields. The constructor
 * marshals the name into a temporary native buffer, fetches the profile info once, and copies out
 * only the parts the two flags ask for. Those parts are the core settings with the full hotkey
 * list, and the saved applications regrouped into DesktopData entries by desktop name.
 * bCoreSettingsValid and bAppInfoValid tell callers which part was filled; both stay false if the
 * fetch fails, and the matching list fields stay null.
 */
using System.Runtime.InteropServices;
using std;
using nviewLib;

namespace Interop
{ 
    public class ProfileData
    {
        public string strName { get;
            set; }
        public string strDescription { get; set; }
        /// <summary>
        /// Set only after every core field below has been copied, so false means those fields still
        /// hold defaults.
        /// </summary>
        public bool bCoreSettingsValid;
        public bool bAppInfoValid;
        public bool bEdgeSnapEnabled;
        public bool bWindowSpanningPreventionEnabled;
        public bool bChildWindowSpanningPreventionEnabled;
        public bool bButtonbarMaxEnabled;
        public bool bButtonbarSendEnabled;
        public bool bButtonbarMenuEnabled;
        public bool bSysMenuExtensionsEnabled;
        public bool bPerDesktopGridlinesEnabled;
        public int nDialogRepositioningMonGrid;
        public int nOpenWindowsOn;
        public int nPixelAlign;
        public bool bNoOffscreenOpening;
        public bool bTreatMosaicAsOneDisplay;
        public bool bMosaicEnabled;
        public bool bModKeysForMaxClick;
        /// <summary>
        /// Desktops here are rebuilt from profile app entries: only strDesktopName and
        /// m_ProfileAppDataList are set, the handle stays 0 and no displays are added.
        /// </summary>
        public DesktopDataList m_DesktopDataList;
        public System.Collections.Generic.List<HotkeyCommand> HotkeyDataList;

        /// <summary>
        /// Reads the named profile: with bGetCoreData its settings and the hotkeys, with
        /// bGetAppData its saved applications grouped by desktop.
        /// </summary>
        public unsafe ProfileData(string strProfileName, [MarshalAs(UnmanagedType.U1)] bool bGetCoreData,
                                  [MarshalAs(UnmanagedType.U1)] bool bGetAppData)
        {
            strName = strProfileName;

            PMProfileInfo info;
            uint dwResult;
            // The context owns the native copy of the name and frees it when the using block ends,
            // after PMGetProfileInfoEx has used it, so szName must not be read after that block.
            using (msclr.interop.marshal_context context = new msclr.interop.marshal_context())
            {
                char* szName;
                context._clean_up_list.AddLast(new msclr.interop.UnicodeStringBuffer(&szName, strProfileName));
                dwResult = NativeMethods.PMGetProfileInfoEx(szName, &info);
            }
            // On failure the object keeps only strName; both flags stay false and both lists stay
            // null.
            if (dwResult != 0)
                return;

            // bGetCoreData alone is not enough: IsProfileInfoSet must also accept the info, or the
            // core fields and hotkeys are left unset.
            if (bGetCoreData && NativeMethods.IsProfileInfoSet(&info))
            {
                strDescription = new string(info.szDescription);
                bEdgeSnapEnabled = (info.bEdgeSnapEnabled != 0);
                bWindowSpanningPreventionEnabled = (info.bWindowSpanningPreventionEnabled != 0);
                bChildWindowSpanningPreventionEnabled = (info.bChildWindowSpanningPreventionEnabled != 0);
                bButtonbarMaxEnabled = (info.bButtonbarMaxEnabled != 0);
                bButtonbarSendEnabled = (info.bButtonbarSendEnabled != 0);
                bButtonbarMenuEnabled = (info.bButtonbarMenuEnabled != 0);
                bSysMenuExtensionsEnabled = (info.bSysMenuExtensionsEnabled != 0);
                bPerDesktopGridlinesEnabled = (info.bPerDesktopGridlinesEnabled != 0);
                nDialogRepositioningMonGrid = info.nDialogRepositioningMonGrid;
                nOpenWindowsOn = info.nOpenWindowsOn;
                nPixelAlign = info.nPixelAlign;
                bNoOffscreenOpening = (info.bNoOffscreenOpening != 0);
                bTreatMosaicAsOneDisplay = (info.bTreatMosaicAsOneDisplay != 0);
                bMosaicEnabled = (info.bMosaicEnabled != 0);
                bModKeysForMaxClick = (info.bModKeysForMaxClick != 0);
                bCoreSettingsValid = true;

                HotkeyDataList = new System.Collections.Generic.List<HotkeyCommand>();
                void* hCommand;
                nviewLib.HotkeyCommand command;
                // Commands are enumerated by index from 0 until the native call returns nonzero;
                // the profile name is not passed to this call.
                for (uint i = 0; NativeMethods.HKEnumCommands(i, &hCommand, &command) == 0; i++)
                {
                    HotkeyCommand hotkeyCommand = new HotkeyCommand();
                    hotkeyCommand.hCommand = (uint)hCommand;
                    hotkeyCommand.hotkey = command.hotkey;
                    hotkeyCommand.uiMonGridID = command.uiMonGridID;
                    hotkeyCommand.szParameter = new string(command.szParameter);
                    hotkeyCommand.uiParameter = command.uiParameter;

                    ActionInfo actionInfo;
                    // If the action lookup fails, the command is still added with action left
                    // null, so callers must check action before using it.
                    if (NativeMethods.HKGetAction(hCommand, &actionInfo) == 0)
                    {
                        HotkeyAction action = new HotkeyAction();
                        action.hAction = command.hAction;
                        action.ActionID = actionInfo.ActionID;
                        action.ActionIDName = new string(actionInfo.szIDName);
                        action.actionType = actionInfo.actionType;
                        action.dwParamFlags = actionInfo.dwParamFlags;
                        action.ActionName = new string(actionInfo.szName);
                        action.ActionDescription = new string(actionInfo.szDescription);
                        hotkeyCommand.action = action;
                    }
                    HotkeyDataList.Add(hotkeyCommand);
                }
            }

            if (bGetAppData)
            {
                m_DesktopDataList = new DesktopDataList();
                // At most MAX_APPS entries are read, even if dwAppCount is larger.
                for (int i = 0; i < info.dwAppCount && i < PMProfileInfo.MAX_APPS; i++)
                {
                    ProfileAppData appData = new ProfileAppData();
                    // Per-app strings live in fixed slots, desktop names every 64 chars and paths
                    // every 260, so app 3 reads its desktop at offset 192 and its exe at offset
                    // 780.
                    appData.strDesktop = new string(info.szAppDesktop + i * 64);
                    appData.strApp = new string(info.szApp + i * 260);
                    appData.strCmdLine = new string(info.szAppCmdLine + i * 260);
                    appData.strModernAppPath = new string(info.szAppModernPath + i * 260);
                    appData.rcApp = WindowData.toRect((tagRECT*)info.rcApp + i);

                    // Grouping uses exact, case-sensitive name matching; the first app seen for a
                    // desktop creates its entry, so desktops appear in the order their first app
                    // appears.
                    DesktopData desktopData = m_DesktopDataList.Find(d => d.strDesktopName == appData.strDesktop);
                    if (desktopData == null)
                    {
                        desktopData = new DesktopData();
                        desktopData.strDesktopName = appData.strDesktop;
                        desktopData.m_ProfileAppDataList = new ProfileAppDataList();
                        m_DesktopDataList.Add(desktopData);
                    }
                    desktopData.m_ProfileAppDataList.Add(appData);
                }
                // Set even when dwAppCount is 0, which leaves the desktop list empty.
                bAppInfoValid = true;
            }
        }
    }
}

/*
 * Static entry point to the native window-management library. It holds file names, notification
 * message numbers, import result codes and reposition values, plus thin wrappers that register
 * notification windows, wait for the main process, switch the hook on or off, read and write
 * desktop manager settings, and load profile and desktop data. Boolean settings go to native code
 * as DMS_ENABLED or DMS_DISABLED, and native int results become bool by comparing with zero.
 * getDesktopData and getProfileData build a fresh snapshot from native calls on every call.
 */
using System;
using std;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop
{ 
    public class Nview
    {
        private const int DMS_DISABLED = 0;
        private const int DMS_ENABLED = 1;

        public const string nViewFileVersion = "6.14.10.20075";

        public static string NVIEW_NV_NVIEW32_API_DLL = "nView.dll";
        public static string NVIEW_NV_NVIEW32_HOOK_DLL = "nViewH.dll";
        public static string NVIEW_NV_NVIEW32_EXE = "nViewMain.exe";
        public static string NVIEW_NV_NVIEW64_API_DLL = "nView64.dll";
        public static string NVIEW_NV_NVIEW64_HOOK_DLL = "nViewH64.dll";
        public static string NVIEW_NV_NVIEW64_EXE = "nViewMain64.exe";
        public static string NVIEW_NV_SHELL_DLL = "nvShell.dll";
        public static string NVIEW_NV_WIZARD_EXE = "nwiz.exe";
        public static string NVIEW_NV_DMCPL_EXE = "nvwdmcpl.exe";

        public static uint NVIEW_WM_TWINVIEW_NOTIFICATION = 1124;
        public static uint NVIEW_TVMSG_DESKTOP_REMOVED = 257;
        public static uint NVIEW_TVMSG_DESKTOP_ADDED = 258;
        public static uint NVIEW_TVMSG_DESKTOP_CHANGED = 259;
        public static uint NVIEW_TVMSG_DESKTOP_SETTING_CHANGED = 260;
        public static uint NVIEW_TVMSG_DISPLAY_CHANGED = 272;
        public static uint NVIEW_TVMSG_UI_CHANGED = 265;
        public static uint NVIEW_TVMSG_NVIEW_LOAD = 263;
        public static uint NVIEW_TVMSG_HOTKEY_CHANGED = 269;
        public static uint NVIEW_TVMSG_WALLPAPER_CHANGED = 273;
        public static uint NVIEW_TVMSG_LOAD_PROFILE = 266;
        public static uint NVIEW_TVMSG_PROFILE_SETTING_CHANGED = 267;
        public static uint NVIEW_TVMSG_GRIDS_CHANGED = 270;
        public static uint NVIEW_TVMSG_GRIDS_CHANGED_BY_UI = 271;
        public static uint NVIEW_WM_TWINVIEW_NOTIFY_APP_MOVED = 1145;
        public static uint NVIEW_WM_TWINVIEW_NOTIFY_APP_CREATED = 1141;
        public static uint NVIEW_WM_TWINVIEW_NOTIFY_APP_DESTROYED = 1142;
        public static uint NVIEW_WM_TWINVIEW_NOTIFY_APP_ACTIVATED = 1143;

        public static uint NVIEW_INVALID_INPUT_FILE = 0;
        public static uint NVIEW_FILE_EXISTS = 1;
        public static uint NVIEW_COPY_FAILED = 2;
        public static uint NVIEW_UNSUPPORTED_VERSION = 3;
        public static uint NVIEW_IMP_SUCCESS = 4;

        /// <summary>
        /// NVIEW_OPEN_ON_DEFAULT and NVIEW_WS_REPOSITION_NONE share the same value, so the two
        /// cannot be told apart by value alone.
        /// </summary>
        public static uint NVIEW_OPEN_ON_DEFAULT = 2139095039;
        public static uint NVIEW_WS_REPOSITION_NONE = 2139095039;
        public static uint NVIEW_WS_REPOSITION_CURSOR = 2139029503;
        public static uint NVIEW_WS_REPOSITION_APPLICATION = 2122252287;
        /// <summary>
        /// Caps the number of grid rects read per display in DesktopDataList.addDisplayData.
        /// </summary>
        public static uint NVIEW_MAX_GRID_RECTS = 9;

        public Nview()
        {
        }

        public static unsafe void RegisterNotificationWindow(IntPtr hwnd)
        {
            NativeMethods.NVRegisterNotificationWindow((HWND__*)hwnd.ToPointer());
        }

        public static unsafe void UnregisterNotificationWindow(IntPtr hwnd)
        {
            NativeMethods.NVUnregisterNotificationWindow((HWND__*)hwnd.ToPointer());
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool WaitForNViewLoad(int nTimeout)
        {
            // nTimeout is cast to uint, so a negative value becomes a very large timeout; for
            // example, -1 becomes 0xFFFFFFFF.
            return(NativeMethods.NVWaitForNViewMain((uint)nTimeout) != 0);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool WaitForNViewUnload(int nTimeout)
        {
            return(NativeMethods.NVWaitForNViewMainExit((uint)nTimeout) != 0);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool GetNviewEnabled()
        {
            return  (NativeMethods.NVIsHookEnabled() != 0);
        }

        public static void SetNviewEnabled([MarshalAs(UnmanagedType.U1)] bool bValue)
        {
            // The current hook state is read first, so NVEnable or NVDisable is called only when
            // the state would change; setting true twice calls NVEnable once.
            bool curValue = (NativeMethods.NVIsHookEnabled() != 0);

            if (bValue != curValue)
            {
                if (bValue)
                    NativeMethods.NVEnable();
                else
                    NativeMethods.NVDisable();
            }
        }

        public void SetPerDesktopGridlinesEnabled([MarshalAs(UnmanagedType.U1)] bool bValue)
        {
            int nFlag = (bValue == true) ? DMS_ENABLED : DMS_DISABLED;

            NativeMethods.DMSetSetting(nviewLib.DM_SETTINGS.DMSII_PERDEST_GRIDLINES, (uint)nFlag);
        }


        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetNoOffscreenOpening()
        {
            // dwValue starts as disabled, so a failed DMGetSetting that leaves it untouched reads
            // as false; any stored value other than 1 also reads as false.
            uint dwValue = DMS_DISABLED;
            NativeMethods.DMGetSetting(nviewLib.DM_SETTINGS.DMSII_NO_OFFSCREEN_OPENING, &dwValue);
            return (dwValue == DMS_ENABLED);
        }

        public void SetNoOffscreenOpening([MarshalAs(UnmanagedType.U1)] bool bValue)
        {
            int nFlag = (bValue == true) ? DMS_ENABLED : DMS_DISABLED;

            NativeMethods.DMSetSetting(nviewLib.DM_SETTINGS.DMSII_NO_OFFSCREEN_OPENING, (uint)nFlag);
        }

        public static void showMonGridIDOverlay([MarshalAs(UnmanagedType.U1)] bool showGrids)
        {
            NativeMethods.NVShowMonGridIDOverlay(showGrids ? 1 : 0);
        }

        public static void SaveGrids()
        {
            NativeMethods.NVSaveGridsToReg();
        }

        /// <summary>
        /// The names come entirely from the ProfileNameList constructor.
        /// </summary>
        public static ProfileNameList getProfileNames()
        {
            ProfileNameList ppProfileNameList = new ProfileNameList();

            return ppProfileNameList;
        }

        public static ProfileData getProfileData(string strProfileName,
                                      [MarshalAs(UnmanagedType.U1)] bool bGetCoreData,
                                      [MarshalAs(UnmanagedType.U1)] bool bGetAppData)
        {
            ProfileData ppProfileData = new ProfileData(strProfileName, bGetCoreData, bGetAppData);
            return ppProfileData;
        }

        public static DesktopDataList getDesktopData()
        {
            // Passes false, so the snapshot includes the top-level windows as well as the
            // desktops.
            DesktopDataList ppDesktopDataList = new DesktopDataList(false);

            return ppDesktopDataList;
        }


    }
}

/*
 * Describes the action a hotkey runs, copied from native action info by ProfileData. The Is…Hotkey
 * methods sort the action into desktop, window or miscellaneous groups by its action type. The
 * IsParam… methods each test one bit of dwParamFlags to tell which parameter kinds the flags mark.
 */
using System.Runtime.InteropServices;
using nviewLib;

namespace Interop
{
    public class HotkeyAction
    {
        /// <summary>
        /// These are single-bit masks, so several can be set at once; for example, dwParamFlags 0x5
        /// makes IsParamApp and IsParamMonitor true and the other two false.
        /// </summary>
        private const uint NVPA_APP = 0x1;
        private const uint NVPA_DESKTOP = 0x2;
        private const uint NVPA_MONITOR = 0x4;
        private const uint NVPA_PROFILE = 0x8;

        /// <summary>
        /// Taken from the native hotkey command rather than from the action info.
        /// </summary>
        public unsafe void* hAction { get; set; }
        public uint ActionID { get; set; }
        public string ActionIDName { get; set; }
        public nviewLib.ActionType actionType;
        public uint dwParamFlags { get; set; }
        public string ActionName { get; set; }
        public string ActionDescription { get; set; }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsDesktopHotkey()
        {
	        return (actionType == nviewLib.ActionType.NVAT_VIEW ||
                    actionType == nviewLib.ActionType.NVAT_DESKTOP);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsWindowHotkey()
        {
	        return (actionType == nviewLib.ActionType.NVAT_MOVE ||
		        actionType == nviewLib.ActionType.NVAT_RESIZE ||
		        actionType == nviewLib.ActionType.NVAT_WINDOW);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsMiscellaneousHotkey()
        {
	        return (actionType == nviewLib.ActionType.NVAT_MISC);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsParamApp()
        {
	        bool b = ((dwParamFlags & NVPA_APP) != 0);
	        return(b);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsParamDesktop()
        {
            bool b = ((dwParamFlags & NVPA_DESKTOP) != 0);
	        return(b);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsParamMonitor()
        {
            bool b = ((dwParamFlags & NVPA_MONITOR) != 0);
	        return(b);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsParamProfile()
        {
            bool b = ((dwParamFlags & NVPA_PROFILE) != 0);
	        return(b);
        }
    }
}

namespace nviewLib
{
    /// <summary>
    /// The kinds of hotkey action; HotkeyAction groups them into desktop, window and miscellaneous
    /// hotkeys.
    /// </summary>
    public enum ActionType
    {
        NVAT_VIEW,
        NVAT_DESKTOP,
        NVAT_MOVE,
        NVAT_RESIZE,
        NVAT_WINDOW,
        NVAT_MISC
    }

    internal enum DMAssocMode
    {
        DM_ASSOC_NONE
    }

    /// <summary>
    /// Settings read by DMGetSetting and written by DMSetSetting.
    /// </summary>
    internal enum DM_SETTINGS
    {
        DMSII_PERDEST_GRIDLINES,
        DMSII_NO_OFFSCREEN_OPENING
    }

    /// <summary>
    /// The layouts below are mirrored exactly by the native side: strings are fixed UTF-16 buffers
    /// and rects are four ints (left, top, right, bottom).
    /// </summary>
    internal unsafe struct DMDesktopInfo
    {
        public fixed char szWallpaper[260];
        public uint dwWallpaperMode;
        public int bPerMonWallpaper;
    }

    internal unsafe struct DMPerMonitorWallpaperData
    {
        public const int MAX_DISPLAYS = 8;
        public uint dwCount;
        public fixed char szWallpaper[MAX_DISPLAYS * 260];
    }

    /// <summary>
    /// From NVGetDisplayRects: rc[0] is the display, rc[1] its work area. From DMGetGrids: one rect
    /// per grid, dwCount of them.
    /// </summary>
    internal unsafe struct DisplayRects
    {
        public uint dwCount;
        public uint dwMonGridID;
        public fixed int rc[9 * 4];
    }

    /// <summary>
    /// From NVGetDisplayRects: the monitor name, then the short name. From DMGetGrids: the grid
    /// names.
    /// </summary>
    internal unsafe struct DisplayNames
    {
        public const int NAME_LEN = 64;
        public fixed char szName[9 * NAME_LEN];
    }

    internal unsafe struct MonitorName
    {
        public uint dwMonGridID;
        public fixed char szName[64];
    }

    internal unsafe struct HotkeyCommand
    {
        public void* hAction;
        public uint hotkey;
        public uint uiMonGridID;
        public fixed char szParameter[260];
        public uint uiParameter;
    }

    internal unsafe struct ActionInfo
    {
        public uint ActionID;
        public ActionType actionType;
        public uint dwParamFlags;
        public fixed char szIDName[64];
        public fixed char szName[128];
        public fixed char szDescription[260];
    }

    /// <summary>
    /// The first byte is the "set" flag that IsProfileInfoSet reads; the saved applications follow
    /// the core settings, each one's fields at the same index of their arrays.
    /// </summary>
    internal unsafe struct PMProfileInfo
    {
        public const int MAX_APPS = 16;
        public byte bSet;
        public fixed char szDescription[260];
        public int bEdgeSnapEnabled;
        public int bWindowSpanningPreventionEnabled;
        public int bChildWindowSpanningPreventionEnabled;
        public int bButtonbarMaxEnabled;
        public int bButtonbarSendEnabled;
        public int bButtonbarMenuEnabled;
        public int bSysMenuExtensionsEnabled;
        public int bPerDesktopGridlinesEnabled;
        public int nDialogRepositioningMonGrid;
        public int nOpenWindowsOn;
        public int nPixelAlign;
        public int bNoOffscreenOpening;
        public int bTreatMosaicAsOneDisplay;
        public int bMosaicEnabled;
        public int bModKeysForMaxClick;
        public uint dwAppCount;
        public fixed char szAppDesktop[MAX_APPS * 64];
        public fixed char szApp[MAX_APPS * 260];
        public fixed char szAppCmdLine[MAX_APPS * 260];
        public fixed char szAppModernPath[MAX_APPS * 260];
        public fixed int rcApp[MAX_APPS * 4];
    }

    /// <summary>
    /// The first 32-bit field holds the flags that ClearGridFlags clears.
    /// </summary>
    internal struct GridSettings
    {
        public int dwFlags;
    }
}

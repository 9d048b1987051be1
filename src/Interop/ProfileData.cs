using std;
using nviewLib;

namespace Interop
{ 
    /// <summary>
    /// Core and app fields are meaningful only when bCoreSettingsValid or bAppInfoValid is set.
    /// </summary>
    public class ProfileData
    {
        public string strName { get;
            set; }
        public string strDescription { get; set; }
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
        public DesktopDataList m_DesktopDataList;
        public System.Collections.Generic.List<HotkeyCommand> HotkeyDataList;
    }
}

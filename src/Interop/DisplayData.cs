/*
 * Plain data for one display as seen from one desktop: its full and work-area rectangles, long and
 * short names, monitor grid ID and the named grid rectangles on it. DesktopDataList.addDisplayData
 * fills it, and GridData holds one named grid rectangle.
 */
using System.Collections.Generic;

namespace Interop
{
    public class GridData
    {
        public GridData()
        {
        }
	    public System.Windows.Rect m_Rect;
	    public string m_strName { get; set; }
    }

    public class DisplayData
    {
        public void dump()
        {
            // The dispOrd label prints the short monitor name.
            System.Diagnostics.Debug.WriteLine("\tname({0}) rect({1}) workR({2}) dispOrd({3})",
                m_strMonitorName, m_Rect.ToString(), m_WorkAreaRect.ToString(), m_strShortMonName);
 
        }
        public uint m_dwMonGridID { get; set; }
        public string m_strMonitorName { get; set; }
        public System.Windows.Rect m_Rect { get; set; }
        public System.Windows.Rect m_WorkAreaRect { get; set; }
        public List<GridData> m_GridData { get; set; }
        public string m_strShortMonName;
    }
}

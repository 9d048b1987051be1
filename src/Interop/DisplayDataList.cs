/*
 * A list of DisplayData whose dump writes each display's line in list order; DesktopData.dump
 * calls it.
 */
using System.Collections.Generic;
using std;
using System.Reflection;

namespace Interop
{
    [DefaultMember("Item")]
    public class DisplayDataList : List<DisplayData>
    {
        public void dump()
        {
            var iter = this.GetEnumerator();
            while(iter.MoveNext())
            {
                iter.Current.dump();
            }
        }
    }
}

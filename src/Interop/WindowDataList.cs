/*
 * A list of WindowData for one desktop. addWindowData builds an entry, records its desktop mask,
 * marks it visible on all desktops when the mask is 0xFFFFFFFF, and refreshes its rect and process
 * data before adding it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using std;
using System.Reflection;

namespace Interop
{
    [DefaultMember("Item")]
    public class WindowDataList : List<WindowData>
    {
        public WindowDataList()
        {
        }

        public unsafe void addWindowData(HWND__* hwnd, uint desktopMask)
        {
	        WindowData p = new WindowData();

	        p.hwnd = (IntPtr)hwnd;
	        p.m_dwDesktopMask = desktopMask;
	        if(desktopMask == 0xFFFFFFFF)
		        p.m_bVisibleOnAll = true;

	        p.update();
	        this.Add(p);
        }

        /// <summary>
        /// Dumps each window in list order.
        /// </summary>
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

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using std;
using System.Reflection;
using nviewLib;
using System.Diagnostics;

namespace Interop
{
    [DefaultMember("Item")]
    public class DesktopDataList : List<DesktopData>, IDisposable
    {
        int m_iCurrentDeskIdx;
        int m_iDefaultDeskIdx;

        public DesktopDataList()
        {
        }

        private void releaseResources()
        {
        }

        /// <summary>
        /// A mask of 0xFFFFFFFF adds a separate WindowData to every desktop; otherwise the mask is
        /// matched against desktop handles.
        /// </summary>
        public unsafe void addWindowData(HWND__* hwnd, uint desktopMask)
        {
	        if (desktopMask == 0xFFFFFFFF) {	// visible on all
                {
                    var itr = this.GetEnumerator();
                    while(itr.MoveNext())
                    {
                        DesktopData desktopData = itr.Current;
                        // Each desktop gets its own instance, so updating one entry does not
                        // change the others.
                        WindowData ppWindowData = new WindowData();

                        ppWindowData.hwnd = (IntPtr)hwnd;
                        ppWindowData.m_bVisibleOnAll = true;
                        ppWindowData.update();
                        desktopData.m_WindowDataVec.Add(ppWindowData);
                    }
                }
            }
	        else
	        {
		        WindowData ppWindowData = new WindowData();

		        ppWindowData.hwnd = (IntPtr)hwnd;
		        ppWindowData.update();

                {
                    var itr = this.GetEnumerator();
                    while (itr.MoveNext())
                    {
                        DesktopData desktopData = itr.Current;
                        // The mask is compared for equality with m_hDesktop, so the window is
                        // added only to a desktop whose handle equals the mask; with no match it
                        // is added nowhere.
                        if (desktopData.m_hDesktop == desktopMask)
                        {
                            // If several desktops share the handle they share this single
                            // instance.
                            desktopData.m_WindowDataVec.Add(ppWindowData);
                        }
                    }
                }
	        }
        }

        public void dump()
        {
            Debug.WriteLine("Dumping DesktopDataList:");
            var itr = this.GetEnumerator();
            while(itr.MoveNext())
            {
                itr.Current.dump();
            }
        }

        public int getCurrentDesktopIdx()
        {
	        return m_iCurrentDeskIdx;
        }

        /// <summary>
        /// Standard dispose pattern; releaseResources runs only when called from Dispose(), not
        /// from a finalizer.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                releaseResources();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}

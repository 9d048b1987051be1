/*
 * One saved application from a profile: its exe, desktop name, command line, modern app path and
 * boxed window rectangle.
 */
using System;

namespace Interop
{
    public class ProfileAppData
    {
	    public string strApp;
	    public string strDesktop;
	    public string strCmdLine;
	    public string strModernAppPath;
	    public System.ValueType rcApp;
    }
}

/*
 * A plain list of ProfileAppData that groups a profile's saved applications under one desktop.
 */
using System.Collections.Generic;
using System.Runtime.Remoting;
using std;
using System.Reflection;

namespace Interop
{
    [DefaultMember("Item")]
    public class ProfileAppDataList : List<ProfileAppData>
    {

    }
}

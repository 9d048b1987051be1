using System.Collections.Generic;
using System.Reflection;

namespace Interop
{
    /// <summary>
    /// The names of the saved profiles, in the order PMEnum gives them.
    /// </summary>
    [DefaultMember("Item")]
    public class ProfileNameList : List<string>
    {
        public unsafe ProfileNameList()
        {
            char* szName = stackalloc char[260];
            for (uint i = 0; NativeMethods.PMEnum(i, szName) == 0; i++)
            {
                this.Add(new string(szName));
            }
        }
    }
}

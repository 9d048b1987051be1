using System;
using System.IO;
using System.Linq;

namespace Interop.Tests
{
    /// <summary>
    /// The stand-in host's state file that all tests share: a test writes it, calls the library
    /// and reads back what changed.
    /// </summary>
    internal static class HostState
    {
        static readonly string m_strPath = Path.Combine(Path.GetTempPath(), "interop-tests-" + Environment.UserName + ".state");

        static HostState()
        {
            Environment.SetEnvironmentVariable("NVHOST_STATE", m_strPath);
        }

        /// <summary>
        /// stubs/sample.state: two displays; desktops 1, 2 and 4 with grids; windows in z-order,
        /// topmost first; two profiles with saved applications; three hotkeys.
        /// </summary>
        public static readonly string Base = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample.state"));

        public static void Write(string strState)
        {
            File.WriteAllText(m_strPath, strState);
        }

        public static string Read()
        {
            return File.ReadAllText(m_strPath);
        }

        /// <summary>
        /// The window lines' handles in the file's z-order.
        /// </summary>
        public static string[] ZOrder()
        {
            return Read().Split('\n').Where(l => l.StartsWith("window|")).Select(l => l.Split('|')[1]).ToArray();
        }

        /// <summary>
        /// One field of a window line, counted as in the window line (1 is the handle).
        /// </summary>
        public static string WindowField(string strHandle, int nField)
        {
            return Read().Split('\n').First(l => l.StartsWith("window|" + strHandle + "|")).Split('|')[nField];
        }
    }
}

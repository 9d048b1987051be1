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
        /// Two displays; desktops 1, 2 and 4 with grids; windows in z-order, topmost first; two
        /// profiles with saved applications; three hotkeys.
        /// </summary>
        public const string Base = @"set|enabled|1
set|loaded|1
set|current|2
set|default|1
set|foreground|0x200
display|0 0 1920 1080|0 0 1920 1040|Dell U2412M|DELL|1
display|1920 0 3840 1080|1920 0 3840 1040|LG 27UL|LG|2
grid|2|0|0 0 960 1040|Left
grid|2|0|960 0 1920 1040|Right
grid|2|1|1920 0 3840 520|Top
desktop|1|Main|C:\wall\main.jpg|2|0|
desktop|2|Work|C:\wall\work.jpg|1|1|left.jpg;right.jpg
desktop|4|Games|C:\wall\games.jpg|0|0|
window|0x400|0|40|41|C:\apps\clock.exe|10 10 110 60|1|0|0|0xFFFFFFFF|
window|0x100|0|10|11|C:\apps\editor.exe|100 100 900 700|0|0|0|0x2|
window|0x200|0|20|21|C:\apps\chat.exe|2000 50 2600 650|0|0|0|0x6|
window|0x300|0x100|10|11|C:\apps\editor.exe|200 200 500 400|0|0|0|0x2|
window|0x500|0|50|51|C:\apps\tray.exe|0 0 10 10|0|1|0|0|
profile|Office|1|Two monitors at work|1 0 1 1 0 1 0 1 3 2 8 1 0 0 1
profile|Draft|0|not saved yet|1 1 1 1 1 1 1 1 1 1 1 1 1 1 1
app|Office|Work|C:\apps\editor.exe|-n|editor.modern|100 100 900 700
app|Office|Main|C:\apps\chat.exe||chat.modern|0 0 400 300
app|Office|Work|C:\apps\mail.exe|/inbox||50 60 850 660
action|0x10|101|NVA_NEXT_DESKTOP|1|2|Next desktop|Switches to the next desktop
action|0x11|201|NVA_MOVE_TO|2|6|Move window|Moves a window to a desktop or monitor
action|0x12|301|NVA_RUN|5|9|Run|Starts an application in a profile
hotkey|0x1000|0x10|0x227|0||0
hotkey|0x1001|0x11|0x228|2|Games|4
hotkey|0x1002|0x12|0x229|0|C:\apps\mail.exe|0
";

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

/*
 * One hotkey binding read from a profile: its native command handle, key, monitor grid, parameters
 * and action. The static methods switch hotkey handling on or off by passing 1 or 0 to the native
 * enable call, and remove deletes this command by its handle.
 */
using std;

namespace Interop
{
    public class HotkeyCommand
    {
        /// <summary>
        /// Holds the native command pointer as a uint; remove casts it back to a pointer.
        /// </summary>
        public uint hCommand { get; set; }
        public uint hotkey { get; set; }
        public uint uiMonGridID { get; set; }
        public string szParameter { get; set; }
        public uint uiParameter { get; set; }
        public HotkeyAction action { get; set; }

        public static void enableHotkeys()
        {
            NativeMethods.HKEnable(1);
        }

        public static void disableHotkeys()
        {
            NativeMethods.HKEnable(0);
        }

        public unsafe void remove()
        {
            NativeMethods.HKRemove((void*)hCommand);
        }
    }
}

/*
 * Holds the module's per-appdomain static state and the native entry points that the helpers call.
 * The fields marked FixedAddressValueType keep one address for the life of the appdomain, so their
 * addresses stay valid for native code. The exit-list pointers among them stay encoded through
 * EncodePointer until RunExitList decodes them. The externs are DllImports into nvapi64.dll, the
 * Win32 system libraries and the C and C++ runtime libraries, plus MethodImplOptions.Unmanaged
 * declarations whose bodies are native code in this module. Every DllImport sets PreserveSig, so
 * native results arrive unchanged as return codes. All but EncodePointer and DecodePointer also
 * set SetLastError, so Marshal.GetLastWin32Error reads the error after a call.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using CrtImplementationDetails;

internal unsafe partial class NativeMethods
{
    /// <summary>
    /// Stays 0 until OnProcessExit swaps it to 1 with Interlocked.Exchange. Only the caller that
    /// made the swap runs the exit work, and ResetExitHandled sets it back to 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int ExitHandled;

    /// <summary>
    /// Put back to Progress.NotStarted by ResetStartupProgress.
    /// </summary>
    [FixedAddressValueType]
    internal static Progress StartupProgress;

    [FixedAddressValueType]
    internal static Progress RegistrationProgress;

    /// <summary>
    /// Set to 1 at the end of InitializeModule and back to 0 by ResetUnloadPending; OnProcessExit
    /// does nothing while it is 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int UnloadPending;

    /// <summary>
    /// Cleared by ResetShutdownStarted.
    /// </summary>
    [FixedAddressValueType]
    internal static bool ShutdownStarted;

    [FixedAddressValueType]
    internal static Progress AppDomainProgress;

    [FixedAddressValueType]
    internal static Progress UnloadProgress;

    /// <summary>
    /// Encoded end of the appdomain exit list; it equals the begin pointer when the list is empty
    /// and is nulled by RunExitList.
    /// </summary>
    [FixedAddressValueType]
    internal static delegate*<void>* __onexitend_app_domain;

    /// <summary>
    /// Raw GCHandle value for the context object used as the init lock; null means no context,
    /// which HasContextValue reports as false.
    /// </summary>
    [FixedAddressValueType]
    internal static void* ContextHandle;

    /// <summary>
    /// Nesting count for BeginInitDepth and EndInitDepth; the context handle is released when it
    /// returns to 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int InitDepth;

    /// <summary>
    /// Slot count of the appdomain list: 32 for its 256-byte block.
    /// </summary>
    [FixedAddressValueType]
    internal static ulong __exit_list_size_app_domain;

    /// <summary>
    /// Encoded start of the appdomain exit list; it is null before _initatexit_app_domain runs and
    /// after RunExitList.
    /// </summary>
    [FixedAddressValueType]
    internal static delegate*<void>* __onexitbegin_app_domain;

    /// <summary>
    /// Reverses EncodePointer, so DecodePointer(EncodePointer(p)) gives p back; RunExitList relies
    /// on this for the list bounds and for each entry.
    /// </summary>
    [DllImport("KERNEL32.dll", PreserveSig=true, CharSet=CharSet.Auto)]
    [SecurityCritical]
    [SuppressUnmanagedCodeSecurity]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    public static extern void* DecodePointer([In] void* _Ptr);

    /// <summary>
    /// Applies a reversible per-process transform to a pointer, so the stored exit-list pointers
    /// are not raw addresses in memory.
    /// </summary>
    [DllImport("KERNEL32.dll", PreserveSig=true, CharSet=CharSet.Auto)]
    [SuppressUnmanagedCodeSecurity]
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    public static extern void* EncodePointer([In] void* _Ptr);

    /// <summary>
    /// The nvapi64.dll imports return a uint status unless declared otherwise, and their numbered
    /// parameters map in order onto the native arguments.
    /// </summary>
    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint DMSetCurrentDesktop(uint p0);

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint NVIsHookEnabled();

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint DMGetDesktopInfo(uint p0, nviewLib.DMDesktopInfo* p1);

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint DMGetDefaultDesktop(uint* p0);

    /// <summary>
    /// AddDesktopWindowData and AddWindowDataCallback treat a 0 result as a window to skip and pass
    /// any other value on as its mask.
    /// </summary>
    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint DMGetDesktopMask(HWND__* p0);

    /// <summary>
    /// The third argument is a managed enum, passed by its underlying integer value.
    /// </summary>
    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint DMMoveToDesktop(HWND__* p0, uint p1, nviewLib.DMAssocMode p2);

    /// <summary>
    /// The char* argument is a raw pointer passed through without marshaling, so the native side
    /// sees the UTF-16 data as laid out in memory.
    /// </summary>
    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint DMEnumDesktops(uint p0, uint* p1, char* p2);

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint DMGetPerMonWallpapers(uint p0, nviewLib.DMPerMonitorWallpaperData* p1);

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint DMSetDesktopInfo(uint p0, nviewLib.DMDesktopInfo* p1);

    /// <summary>
    /// Both arguments point to caller-owned memory that must stay valid and unmoved for the
    /// duration of the call.
    /// </summary>
    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint DMAddNewDesktop(nviewLib.DMDesktopInfo* p0, uint* p1);

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint DMGetCurrentDesktop(uint* p0);

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint DMRemoveDesktop(uint p0);

    /// <summary>
    /// DestroyExceptionPtr calls this with the address of an exception_ptr.
    /// </summary>
    [DllImport("MSVCP140_CLR0400.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void __ExceptionPtrDestroy(void* p0);

    /// <summary>
    /// MethodImplOptions.Unmanaged without a DllImport means the body is native code in this same
    /// module, called directly.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe void delete(void* p0, ulong p1);

    [DllImport("MSVCP140_CLR0400.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void __std_exception_copy(__std_exception_data* p0, [In] __std_exception_data* p1);

    /// <summary>
    /// CopyExceptionPtr calls this with the target first and the source second.
    /// </summary>
    [DllImport("MSVCP140_CLR0400.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void __ExceptionPtrCopy([In] void* p0, [In] void* p1);

    /// <summary>
    /// Same native-body form as delete above, taking a pointer and a 64-bit value.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe void FreeMemorySized(void* p0, ulong p1);

    [DllImport("MSVCP140_CLR0400.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void __std_exception_destroy(__std_exception_data* p0);

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint NVGetDisplayRects(int p0, nviewLib.DisplayRects* p1, nviewLib.DisplayNames* p2);

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint NVGetNumDisplays();

    /// <summary>
    /// Takes two uints and the same pair of structure pointer types as NVGetDisplayRects;
    /// DMSetGrids below takes only a DisplayRects pointer plus a one-byte bool.
    /// </summary>
    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint DMGetGrids(uint p0, uint p1, nviewLib.DisplayRects* p2, nviewLib.DisplayNames* p3);

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe char* lstrcpyW(char* p0, [Out] char* p1);

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint HKAdd(nviewLib.HotkeyCommand* p0, void** p1);

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint HKEnumActions(uint p0, void** p1, nviewLib.ActionInfo* p2);

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint HKRemove(void* p0);

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint HKEnumCommands(uint p0, void** p1, nviewLib.HotkeyCommand* p2);

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint HKEnable(int p0);

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint HKGetAction(void* p0, nviewLib.ActionInfo* p1);

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint HKSetParams(void* p0, nviewLib.HotkeyCommand* p1);

    /// <summary>
    /// Win32 call that writes a binary-type code into the uint at p1 and returns nonzero on
    /// success.
    /// </summary>
    [DllImport("kernel32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int GetBinaryTypeW([In] char* p0, [In] [Out] uint* p1);

    /// <summary>
    /// Win32 conversion of the UTF-16 text at p2 to a multibyte code page. With p3 = -1 the input
    /// is read up to its terminator and the count includes it. With p5 = 0 the call returns the
    /// bytes needed without writing.
    /// </summary>
    [DllImport("kernel32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, CharSet = CharSet.Auto, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int WideCharToMultiByte(uint p0, uint p1, [In] char* p2, int p3, [Out] sbyte* p4, int p5, sbyte* p6, int* p7);

    /// <summary>
    /// AllocBuffer calls this native allocator and stores the returned pointer in the buffer slot.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe void* AllocateBlock(ulong p0);

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, CharSet = CharSet.Auto, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint NVCreateNViewMainProc([In] char* p0);

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint PMDelete(char* p0);

    /// <summary>
    /// Returns int, unlike the uint status of most imports here; NVWaitForNViewMainExit below has
    /// the same shape.
    /// </summary>
    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int NVWaitForNViewMain(uint p0);

    /// <summary>
    /// CharSet.Auto does not change the raw char* argument, which is passed as a plain pointer.
    /// </summary>
    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, CharSet = CharSet.Auto, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint PMGetCurrentProfile([Out] char* p0);

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int NVWaitForNViewMainExit(uint p0);

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint NVDisable();

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint PMSave(char* p0, [In] char* p1, uint p2);

    /// <summary>
    /// Takes two uint inputs and a uint pointer; NViewUserInterfaceSetting below has the same
    /// shape.
    /// </summary>
    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint NViewGlobalSetting(uint p0, uint p1, uint* p2);

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint NVSaveGridsToReg();

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint NVEnable();

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint NViewUserInterfaceSetting(uint p0, uint p1, uint* p2);

    /// <summary>
    /// p1 is the size of the destination buffer.
    /// </summary>
    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint PMGetProfileDirectory(char* p0, ulong p1);

    /// <summary>
    /// The bool is marshaled as one byte (U1), not as a four-byte Win32 BOOL, so the native side
    /// must take a one-byte value.
    /// </summary>
    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint DMSetGrids(uint p0, uint p1, nviewLib.DisplayRects* p2, [MarshalAs(UnmanagedType.U1)] bool p3);

    /// <summary>
    /// The DM_SETTINGS enum goes by value and the second argument is a uint pointer; DMSetSetting
    /// below takes a plain uint instead.
    /// </summary>
    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint DMGetSetting(nviewLib.DM_SETTINGS p0, uint* p1);

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint NVUnregisterNotificationWindow(HWND__* p0);

    /// <summary>
    /// The return value is read as a single byte (U1); any nonzero byte becomes true.
    /// </summary>
    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [return: MarshalAs(UnmanagedType.U1)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe bool NVGetNViewExecutablePath([Out] char* p0, ulong p1);

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint PMGetProfileInfoEx(char* p0, nviewLib.PMProfileInfo* p1);

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint PMLoad(char* p0, uint p1);

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint NVRegisterNotificationWindow(HWND__* p0);

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int NVGetSystemInfo([Out] char* p0, [Out] ulong* p1);

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint DMSetSetting(nviewLib.DM_SETTINGS p0, uint p1);

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint NVShowMonGridIDOverlay(int p0);

    /// <summary>
    /// The second argument is marshaled as a one-byte bool, as in DMSetGrids.
    /// </summary>
    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint PMImport([In] char* p0, [MarshalAs(UnmanagedType.U1)] bool p1);

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int NVGetMonitorNames([Out] nviewLib.MonitorName* p0, int* p1, uint p2);

    /// <summary>
    /// Win32: sets all four RECT coordinates to 0 and returns nonzero on success.
    /// </summary>
    [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int SetRectEmpty([Out] tagRECT* p0);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe void* AllocateMemory(ulong p0);

    /// <summary>
    /// Win32: writes p1 to p4 into the RECT as left, top, right and bottom, in that order.
    /// </summary>
    [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int SetRect([Out] tagRECT* p0, int p1, int p2, int p3, int p4);

    /// <summary>
    /// FreeBuffer calls this with whatever pointer the buffer slot holds, including null after
    /// DetachBuffer.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe void FreeMemory(void* p0);

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, CharSet = CharSet.Auto, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint PMEnum(uint p0, char* p1);

    /// <summary>
    /// Win32: returns the id of the thread that created the window and, when p1 is not null, writes
    /// the process id there.
    /// </summary>
    [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint GetWindowThreadProcessId(HWND__* p0, [Out] uint* p1);

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void NVMaxToDesktop(HWND__* p0);

    /// <summary>
    /// Win32: p1 selects which related window to follow; the result is null when there is none.
    /// </summary>
    [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe HWND__* GetWindow(HWND__* p0, uint p1);

    /// <summary>
    /// Win32: searches the children of p0, or top-level windows when p0 is null, starting after p1.
    /// A null class or title pointer matches any window.
    /// </summary>
    [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe HWND__* FindWindowExW(HWND__* p0, HWND__* p1, char* p2, char* p3);

    /// <summary>
    /// Win32: fills the RECT with the window's bounds in screen coordinates and returns 0 on
    /// failure.
    /// </summary>
    [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int GetWindowRect(HWND__* p0, [Out] tagRECT* p1);

    /// <summary>
    /// psapi export: fills p1 with module handles, where p2 is the buffer size in bytes and p3
    /// receives the bytes needed. A p3 larger than p2 means the list was cut short.
    /// </summary>
    [DllImport("psapi.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int K32EnumProcessModules(void* p0, HINSTANCE__** p1, uint p2, uint* p3);

    /// <summary>
    /// Win32: p1 is the z-order position, p2 to p5 are position and size, and the p6 flags say
    /// which of these apply.
    /// </summary>
    [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int SetWindowPos(HWND__* p0, HWND__* p1, int p2, int p3, int p4, int p5, uint p6);

    /// <summary>
    /// Win32: p3 holds the buffer size in characters on input and, on success, the written length
    /// without the terminator.
    /// </summary>
    [DllImport("kernel32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, CharSet = CharSet.Auto, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int QueryFullProcessImageNameW(void* p0, uint p1, [Out] char* p2, [Out] uint* p3);

    /// <summary>
    /// The 64-bit form: p2 and the returned previous value are pointer-sized, matching the long
    /// type used here.
    /// </summary>
    [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, CharSet = CharSet.Auto, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe long SetWindowLongPtrW(HWND__* p0, int p1, long p2);

    /// <summary>
    /// SendMessage forwards here; the call does not return until the window's thread has handled
    /// the message.
    /// </summary>
    [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, CharSet = CharSet.Auto, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe long SendMessageW(HWND__* p0, uint p1, ulong p2, long p3);

    /// <summary>
    /// Takes a TEMPORAL_SETTING_ID, a uint pointer and a window handle; WMSetSettingHWND below
    /// takes a plain uint in place of the pointer.
    /// </summary>
    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint WMParseSetting(TEMPORAL_SETTING_ID p0, uint* p1, HWND__* p2);

    [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe long GetWindowLongPtrW(HWND__* p0, int p1);

    /// <summary>
    /// Win32 expects the WINDOWPLACEMENT length field to be set before the call.
    /// </summary>
    [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, CharSet = CharSet.Auto, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int GetWindowPlacement(HWND__* p0, [Out] tagWINDOWPLACEMENT* p1);

    [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int ShowWindow(HWND__* p0, int p1);

    /// <summary>
    /// Win32: closes a kernel handle such as one from OpenProcess; each opened handle needs exactly
    /// one close.
    /// </summary>
    [DllImport("kernel32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int CloseHandle(void* p0);

    [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int SetWindowPlacement(HWND__* p0, tagWINDOWPLACEMENT* p1);

    /// <summary>
    /// Win32: joins the input state of threads p0 and p1 when p2 is nonzero and separates it when
    /// p2 is zero.
    /// </summary>
    [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int AttachThreadInput(uint p0, uint p1, int p2);

    /// <summary>
    /// Win32: p0 is the access mask, p1 the inherit flag and p2 the process id; it returns null on
    /// failure.
    /// </summary>
    [DllImport("kernel32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* OpenProcess(uint p0, int p1, uint p2);

    [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe HWND__* GetForegroundWindow();

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void NVSetForegroundWindow(HWND__* p0);

    [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe HWND__* SetFocus(HWND__* p0);

    [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int BringWindowToTop(HWND__* p0);

    [DllImport("kernel32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint GetCurrentThreadId();

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void NVSetNVMaxStatus(HWND__* p0);

    /// <summary>
    /// psapi export: writes the path of module p1 in process p0 into p2, up to p3 characters, and
    /// returns the length copied. A null p1 means the process's main executable.
    /// </summary>
    [DllImport("psapi.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, CharSet = CharSet.Auto, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint K32GetModuleFileNameExW(void* p0, HINSTANCE__* p1, [Out] char* p2, uint p3);

    /// <summary>
    /// Win32: nonzero when the window is maximized.
    /// </summary>
    [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int IsZoomed(HWND__* p0);

    /// <summary>
    /// Win32: p0 picks the system parameter, and what p1, p2 and p3 mean depends on it.
    /// </summary>
    [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int SystemParametersInfoW(uint p0, uint p1, void* p2, uint p3);

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void NVMaxToOverlapGrid(HWND__* p0);

    /// <summary>
    /// Win32: returns nonzero when the window was brought to the foreground.
    /// </summary>
    [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int SetForegroundWindow(HWND__* p0);

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint WMSetSettingHWND(TEMPORAL_SETTING_ID p0, uint p1, HWND__* p2);

    /// <summary>
    /// Win32: p1 selects which ancestor is returned.
    /// </summary>
    [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe HWND__* GetAncestor(HWND__* p0, uint p1);

    /// <summary>
    /// Win32: nonzero when the window is minimized.
    /// </summary>
    [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int IsIconic(HWND__* p0);

    /// <summary>
    /// Win32: p2 is the buffer size in characters, terminator included. The return is the copied
    /// length without the terminator, or 0 on failure or empty text.
    /// </summary>
    [DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int GetWindowTextW(HWND__* p0, [Out] char* p1, int p2);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe void* _getFiberPtrId();

    /// <summary>
    /// C runtime exit processing that does not end the process; ExitNativeModule calls it only when
    /// OwnsNativeStartup is set.
    /// </summary>
    [DllImport("VCRUNTIME140_CLR0400.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _cexit();

    /// <summary>
    /// Blocks the calling thread for p0 milliseconds.
    /// </summary>
    [DllImport("kernel32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void Sleep(uint p0);

    [DllImport("KERNELBASE.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void abort();

    /// <summary>
    /// Sets up the stack-guard cookie used by native code in this module.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern void __security_init_cookie();

    [DllImport("VCRUNTIME140_CLR0400.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

    [DllImport("VCRUNTIME140_CLR0400.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void** __current_exception_context();

    [DllImport("nvapi64.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void terminate();

    [DllImport("VCRUNTIME140_CLR0400.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, ExactSpelling = true, PreserveSig = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void** __current_exception();
}

/*
 * Wraps raw native memory in small handle helpers and runs the module's load and unload sequence.
 * Several structs are used only through their first eight bytes. Those bytes hold either a
 * GCHandle value (desktop lists, window lists, the error message) or a native buffer pointer. Init
 * and Alloc create the GCHandle, Write and Replace retarget it, Read returns its Target, and Free
 * releases it and zeroes the slot. Loading runs CreateErrorMessageHandle, then LoadModuleOrFail,
 * which takes a ModuleRefCount reference and runs InitializeModule; each step first records the
 * message that reports its failure. Unloading goes through OnProcessExit or ReleaseModuleLoad,
 * which run the encoded exit lists in reverse and call UninitializeModule on the last reference.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using CrtImplementationDetails;

internal unsafe partial class NativeMethods
{
    /// <summary>
    /// Halves the byte count to get characters: cbDest 10 gives 5, and cbDest 1 gives 0. A count of
    /// 0, or one above int.MaxValue, returns a negative failure HRESULT. Otherwise it delegates to
    /// StringCopyWorker with no length output (0L) and a 2147483646-character limit, so the result
    /// is 0 or STRSAFE_E_INSUFFICIENT_BUFFER.
    /// </summary>
    internal static unsafe int StringCbCopyW(char* pszDest, ulong cbDest, char* pszSrc)
    {
        ulong cchDest = cbDest >> 1;
        int hr = 0;
        if (cchDest == 0 || cchDest > int.MaxValue)
        {
            hr = -2147024809; // 0x80070057
        }
        // On failure the terminator is written only when cchDest exceeds int.MaxValue, because a
        // zero count leaves no character to write into.
        if (hr >= 0)
        {
            hr = StringCopyWorker(pszDest, cchDest, 0L, pszSrc, 2147483646uL);
        }
        else if (cchDest > 0)
        {
            *pszDest = '\0';
        }
        return hr;
    }

    /// <summary>
    /// Applies StringCbCopyW's range rule against a caller-given maximum: the result is 0 when 1
    /// &lt;= cchDest &lt;= cchMax, otherwise the negative failure code. pszDest is never read.
    /// </summary>
    internal static unsafe int ValidateBufferSize(char* pszDest, ulong cchDest, ulong cchMax)
    {
        int num = 0;
        if (cchDest == 0 || cchDest > cchMax)
        {
            num = -2147024809; // 0x80070057
        }
        return num;
    }

    /// <summary>
    /// Forwards to the C++ runtime import; _This must be the address of an exception_ptr.
    /// </summary>
    internal static unsafe void DestroyExceptionPtr(std.exception_ptr* _This)
    {
        __ExceptionPtrDestroy(_This);
    }

    /// <summary>
    /// Copies _Rhs into _This through the runtime import and returns _This, so calls can be chained
    /// like an assignment.
    /// </summary>
    [SpecialName]
    internal static unsafe std.exception_ptr* CopyExceptionPtr(std.exception_ptr* _This, std.exception_ptr* _Rhs)
    {
        __ExceptionPtrCopy(_This, _Rhs);
        return _This;
    }

    /// <summary>
    /// Copies the parent container's first eight bytes into the iterator's first eight bytes. A
    /// null parent stores zero instead.
    /// </summary>
    internal static unsafe void CopyIteratorBase(std._Iterator_base12* _This, std._Container_base12* _Parent)
    {
        if (_Parent != null)
        {
            *(long*)_This = *(long*)_Parent;
        }
        else
        {
            *(long*)_This = 0L;
        }
    }

    /// <summary>
    /// Has the (HWND, lParam) shape of a Win32 window-enumeration callback. lParam carries the
    /// address of a slot whose GCHandle targets a DesktopDataList. Windows whose DMGetDesktopMask
    /// result is 0 are skipped. It returns 1 for every window, which such callbacks treat as
    /// "continue".
    /// </summary>
    internal static unsafe int AddDesktopWindowData(HWND__* hWnd, long lParam)
    {
        uint desktopMask = DMGetDesktopMask(hWnd);
        if (desktopMask != 0u)
        {
            ReadDesktopDataList((DesktopDataHandleRef*)lParam).addWindowData(hWnd, desktopMask);
        }
        return 1;
    }

    /// <summary>
    /// Frees the GCHandle held in the enumerator's first eight bytes, so the handle no longer keeps
    /// the list alive. The list itself is not disposed here.
    /// </summary>
    internal static unsafe void DestroyWindowEnumerator(Interop.WinEnumerator* _This)
    {
        DestroyDesktopDataHandle((msclr.DesktopDataHandle*)_This);
    }

    /// <summary>
    /// Returns the handle's current target, which is null for a handle allocated with no target.
    /// </summary>
    internal static unsafe Interop.DesktopDataList GetDesktopDataList(msclr.DesktopDataHandle* _This)
    {
        return ReadDesktopDataList((DesktopDataHandleRef*)_This);
    }

    internal static unsafe msclr.DesktopDataHandle* AssignDesktopDataList(msclr.DesktopDataHandle* _This, Interop.DesktopDataList _right)
    {
        ReplaceDesktopDataList(_This, _right);
        return _This;
    }

    /// <summary>
    /// Allocates a new normal GCHandle and writes its value over the slot without freeing whatever
    /// was there. Run it only on an empty slot, or the earlier handle stays allocated.
    /// </summary>
    internal static unsafe msclr.DesktopDataHandle* AllocDesktopDataHandle(msclr.DesktopDataHandle* _This, Interop.DesktopDataList _ptr)
    {
        IntPtr value = GCHandle.ToIntPtr(GCHandle.Alloc(_ptr));
        *(long*)_This = (long)value.ToPointer();
        return _This;
    }

    [SecuritySafeCritical]
    internal static unsafe Interop.DesktopDataList ReadDesktopDataList(DesktopDataHandleRef* _This)
    {
        // Turns the stored 64-bit value back into a GCHandle. Converting a zeroed slot throws
        // InvalidOperationException, so the slot must hold a handle from one of the Alloc or Init
        // methods.
        IntPtr handle = new IntPtr(*(long*)_This);
        GCHandle gCHandle = (GCHandle)handle;
        return (Interop.DesktopDataList)gCHandle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeDesktopDataHandle(DesktopDataHandleRef* _This)
    {
        // Frees the handle and zeroes the slot. A second Free or a later Read on this slot then
        // hits the zero value and throws, rather than reaching a freed handle.
        IntPtr handle = new IntPtr(*(long*)_This);
        GCHandle gCHandle = (GCHandle)handle;
        gCHandle.Free();
        *(long*)_This = 0L;
    }

    /// <summary>
    /// Same as AllocDesktopDataHandle but typed on DesktopDataHandleRef; the same empty-slot rule
    /// applies.
    /// </summary>
    internal static unsafe DesktopDataHandleRef* InitDesktopDataHandle(DesktopDataHandleRef* _This, Interop.DesktopDataList _init_value)
    {
        IntPtr value = GCHandle.ToIntPtr(GCHandle.Alloc(_init_value));
        *(long*)_This = (long)value.ToPointer();
        return _This;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasDesktopDataList(msclr.DesktopDataHandle* _This)
    {
        // True while the handle has a target. On a slot already freed this throws instead of
        // returning false.
        return ReadDesktopDataList((DesktopDataHandleRef*)_This) != null;
    }

    /// <summary>
    /// Behaves like AssignDesktopDataList; both only forward to ReplaceDesktopDataList.
    /// </summary>
    internal static unsafe msclr.DesktopDataHandle* AssignDesktopDataListCopy(msclr.DesktopDataHandle* _This, Interop.DesktopDataList _right)
    {
        ReplaceDesktopDataList(_This, _right);
        return _This;
    }

    /// <summary>
    /// Does nothing when _new_ptr is already the target. Otherwise it disposes the old list and
    /// points the same GCHandle at _new_ptr, so the slot value never changes and no handle is
    /// allocated or freed. Passing null disposes the current list and leaves the target empty.
    /// </summary>
    internal static unsafe void ReplaceDesktopDataList(msclr.DesktopDataHandle* _This, Interop.DesktopDataList _new_ptr)
    {
        if (ReadDesktopDataList((DesktopDataHandleRef*)_This) != _new_ptr)
        {
            if (ReadDesktopDataList((DesktopDataHandleRef*)_This) != null)
            {
                Interop.DesktopDataList desktopDataList = ReadDesktopDataList((DesktopDataHandleRef*)_This);
                // The direct cast below throws InvalidCastException for a list whose runtime type
                // does not implement IDisposable; ReplaceWindowDataList uses a type test instead.
                if (desktopDataList != null)
                {
                    ((IDisposable)desktopDataList).Dispose();
                }
            }
            // The retarget runs after Dispose, so a Dispose that throws leaves the old, already
            // disposed list as the target.
            WriteDesktopDataHandle((DesktopDataHandleRef*)_This, _new_ptr);
        }
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe DesktopDataHandleRef* WriteDesktopDataHandle(DesktopDataHandleRef* _This, Interop.DesktopDataList _init_value)
    {
        // Changes only the target of the existing handle; the slot must already hold an allocated
        // handle.
        IntPtr handle = new IntPtr(*(long*)_This);
        GCHandle gCHandle = (GCHandle)handle;
        gCHandle.Target = _init_value;
        return _This;
    }

    /// <summary>
    /// The mask -4 (binary ...11111100) clears the two lowest bits of the first 32-bit field: 7
    /// becomes 4, and 2 becomes 0.
    /// </summary>
    internal static unsafe nviewLib.GridSettings* ClearGridFlags(nviewLib.GridSettings* _This)
    {
        *(int*)_This = *(int*)_This & -4;
        return _This;
    }

    /// <summary>
    /// Hands ownership of the buffer to the caller by returning the stored pointer and zeroing the
    /// slot. A later FreeBuffer on this handle then passes a null pointer, not the detached buffer.
    /// </summary>
    internal static unsafe sbyte* DetachBuffer(msclr.interop.details.BufferHandle* _This)
    {
        long result = *(long*)_This;
        *(long*)_This = 0L;
        return (sbyte*)result;
    }

    internal static unsafe sbyte* GetBufferPointer(msclr.interop.details.BufferHandle* _This)
    {
        return (sbyte*)*(long*)_This;
    }

    /// <summary>
    /// Frees the stored pointer but leaves it in the slot, so the slot must not be freed again or
    /// read afterwards.
    /// </summary>
    internal static unsafe void FreeBuffer(msclr.interop.details.BufferHandle* _This)
    {
        FreeMemory((void*)*(long*)_This);
    }

    /// <summary>
    /// Overwrites the slot with a new block of _size bytes from AllocateBlock; any pointer already
    /// stored there is not freed.
    /// </summary>
    internal static unsafe msclr.interop.details.BufferHandle* AllocBuffer(msclr.interop.details.BufferHandle* _This, ulong _size)
    {
        *(long*)_This = (long)AllocateBlock(_size);
        return _This;
    }

    /// <summary>
    /// Reads only the first byte of the profile info; any nonzero value counts as set.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsProfileInfoSet(nviewLib.PMProfileInfo* _This)
    {
        return *(byte*)_This != 0;
    }

    /// <summary>
    /// Passes all four arguments to SendMessageW unchanged and returns its result.
    /// </summary>
    internal static unsafe long SendMessage(HWND__* hWnd, uint Msg, ulong wParam, long lParam)
    {
        return SendMessageW(hWnd, Msg, wParam, lParam);
    }

    /// <summary>
    /// Same per-window step as AddDesktopWindowData, but lParam points at a window-data slot and
    /// the window goes into a WindowDataList.
    /// </summary>
    internal static unsafe int AddWindowDataCallback(HWND__* hWnd, long lParam)
    {
        uint desktopMask = DMGetDesktopMask(hWnd);
        if (desktopMask != 0u)
        {
            ReadWindowDataTarget((WindowDataHandleRef*)lParam).addWindowData(hWnd, desktopMask);
        }
        return 1;
    }

    /// <summary>
    /// Allocates a handle with a null target in the enumData's first eight bytes. Later Write or
    /// Replace calls then have a handle to retarget, and HasWindowDataList reports false until one
    /// is set.
    /// </summary>
    internal static unsafe Interop.enumData* InitEnumData(Interop.enumData* _This)
    {
        IntPtr value = GCHandle.ToIntPtr(GCHandle.Alloc(null));
        *(long*)_This = (long)value.ToPointer();
        return _This;
    }

    /// <summary>
    /// Frees the handle that InitEnumData stored; the target list is not disposed.
    /// </summary>
    internal static unsafe void DestroyEnumData(Interop.enumData* _This)
    {
        DestroyWindowDataHandle((msclr.WindowDataHandle*)_This);
    }

    internal static unsafe Interop.WindowDataList GetWindowDataList(msclr.WindowDataHandle* _This)
    {
        return ReadWindowDataTarget((WindowDataHandleRef*)_This);
    }

    internal static unsafe msclr.WindowDataHandle* AssignWindowDataList(msclr.WindowDataHandle* _This, Interop.WindowDataList _right)
    {
        ReplaceWindowDataList(_This, _right);
        return _This;
    }

    /// <summary>
    /// Same empty-slot rule as AllocDesktopDataHandle.
    /// </summary>
    internal static unsafe msclr.WindowDataHandle* AllocWindowDataHandle(msclr.WindowDataHandle* _This, Interop.WindowDataList _ptr)
    {
        IntPtr value = GCHandle.ToIntPtr(GCHandle.Alloc(_ptr));
        *(long*)_This = (long)value.ToPointer();
        return _This;
    }

    [SecuritySafeCritical]
    internal static unsafe Interop.WindowDataList ReadWindowDataTarget(WindowDataHandleRef* _This)
    {
        // A zeroed slot throws on conversion, and a target of another type throws
        // InvalidCastException on the cast.
        IntPtr handle = new IntPtr(*(long*)_This);
        GCHandle gCHandle = (GCHandle)handle;
        return (Interop.WindowDataList)gCHandle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeWindowDataHandle(WindowDataHandleRef* _This)
    {
        // Zeroing after Free makes any reuse of the slot throw on the next conversion.
        IntPtr handle = new IntPtr(*(long*)_This);
        GCHandle gCHandle = (GCHandle)handle;
        gCHandle.Free();
        *(long*)_This = 0L;
    }

    internal static unsafe WindowDataHandleRef* InitWindowDataHandle(WindowDataHandleRef* _This, Interop.WindowDataList _init_value)
    {
        IntPtr value = GCHandle.ToIntPtr(GCHandle.Alloc(_init_value));
        *(long*)_This = (long)value.ToPointer();
        return _This;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasWindowDataList(msclr.WindowDataHandle* _This)
    {
        return ReadWindowDataTarget((WindowDataHandleRef*)_This) != null;
    }

    internal static unsafe msclr.WindowDataHandle* AssignWindowDataListCopy(msclr.WindowDataHandle* _This, Interop.WindowDataList _right)
    {
        ReplaceWindowDataList(_This, _right);
        return _This;
    }

    /// <summary>
    /// Uses the same compare, dispose, retarget order as ReplaceDesktopDataList. The old list is
    /// disposed only if its runtime type implements IDisposable; otherwise the retarget happens
    /// with no cleanup.
    /// </summary>
    internal static unsafe void ReplaceWindowDataList(msclr.WindowDataHandle* _This, Interop.WindowDataList _new_ptr)
    {
        if (ReadWindowDataTarget((WindowDataHandleRef*)_This) != _new_ptr)
        {
            if (ReadWindowDataTarget((WindowDataHandleRef*)_This) != null)
            {
                if (ReadWindowDataTarget((WindowDataHandleRef*)_This) is IDisposable disposable)
                {
                    disposable.Dispose();
                }
            }
            WriteWindowDataHandle((WindowDataHandleRef*)_This, _new_ptr);
        }
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe WindowDataHandleRef* WriteWindowDataHandle(WindowDataHandleRef* _This, Interop.WindowDataList _init_value)
    {
        IntPtr handle = new IntPtr(*(long*)_This);
        GCHandle gCHandle = (GCHandle)handle;
        gCHandle.Target = _init_value;
        return _This;
    }

    /// <summary>
    /// Carries both the failure that stopped the load and the one raised while undoing it.
    /// nestedException is null when the second failure was not an Exception.
    /// </summary>
    internal static void ThrowNestedLoadException(Exception innerException, Exception nestedException)
    {
        throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    internal static void ThrowModuleLoadError(string errorMessage)
    {
        throw new ModuleLoadException(errorMessage);
    }

    internal static void ThrowModuleLoadErrorWithInner(string errorMessage, Exception innerException)
    {
        throw new ModuleLoadException(errorMessage, innerException);
    }

    /// <summary>
    /// RegisterUnloadEventsStep passes OnProcessExit here.
    /// </summary>
    internal static void RegisterUninitializer(EventHandler handler)
    {
        ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    /// <summary>
    /// True only when the stored reason value is above 1; with the field's default of 0 it returns
    /// false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool __scrt_is_safe_for_managed_code()
    {
        return __scrt_native_dllmain_reason > 1u;
    }

    /// <summary>
    /// Ignores the cookie and returns 0.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe int ExitCookieHandler(void* cookie)
    {
        return 0;
    }

    /// <summary>
    /// Because &amp;&amp; binds tighter than ||, this is true in two cases. The first is the
    /// appdomain with Id 1 before AppDomainInitialized is set. The second is the default appdomain
    /// while NativeInitialized is false and the native startup state is still uninitialized.
    /// </summary>
    [SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ShouldRunNativeInit()
    {
        return IsInitialAppDomain() && !AppDomainInitialized || IsDefaultDomain() && !NativeInitialized && __scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsStartupComplete()
    {
        return StartupComplete;
    }

    /// <summary>
    /// Each Reset method puts one flag or progress value back to its starting state; none of them
    /// touch ModuleRefCount.
    /// </summary>
    internal static void ResetUnloadPending()
    {
        UnloadPending = 0;
    }

    /// <summary>
    /// Clearing ExitHandled lets OnProcessExit run its body again on its next call.
    /// </summary>
    internal static void ResetExitHandled()
    {
        ExitHandled = 0;
    }

    internal static void ResetShutdownStarted()
    {
        ShutdownStarted = false;
    }

    internal static void ResetAppDomainProgress()
    {
        AppDomainProgress = Progress.NotStarted;
    }

    internal static void ResetStartupProgress()
    {
        StartupProgress = Progress.NotStarted;
    }

    internal static void ResetUnloadProgress()
    {
        UnloadProgress = Progress.NotStarted;
    }

    internal static void ResetRegistrationProgress()
    {
        RegistrationProgress = Progress.NotStarted;
    }

    /// <summary>
    /// The message is written before the work, so if InitializeDefaultAppDomain throws,
    /// LoadModuleOrFail reports this text.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe void InitializeAppDomainStep(LanguageSupport* This)
    {
        WriteErrorMessage((ErrorMessageHandleRef*)This, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        InitializeDefaultAppDomain();
    }

    /// <summary>
    /// Both step methods need the handle that CreateErrorMessageHandle allocated, because
    /// WriteErrorMessage only retargets an existing handle.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void RegisterUnloadEventsStep(LanguageSupport* This)
    {
        WriteErrorMessage((ErrorMessageHandleRef*)This, "The C++ module failed to load during registration for the unload events.\n");
        RegisterUninitializer(new EventHandler(OnProcessExit));
    }

    /// <summary>
    /// Runs the appdomain exit list, then frees it.
    /// </summary>
    [SecurityCritical]
    internal static void RunAppExitCallback()
    {
        _app_exit_callback();
    }

    /// <summary>
    /// Runs the managed exit list, then clears AppDomainInitialized and NativeInitialized so
    /// ShouldRunNativeInit can be true again. _cexit and the startup-state reset run only when
    /// OwnsNativeStartup is set, and that flag is cleared along with them.
    /// </summary>
    [SecurityCritical]
    internal static unsafe int ExitNativeModule(void* cookie)
    {
        _exit_callback();
        AppDomainInitialized = false;
        if (OwnsNativeStartup)
        {
            _cexit();
            __scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
            OwnsNativeStartup = false;
        }
        NativeInitialized = false;
        return 0;
    }

    /// <summary>
    /// Acts only after InitializeModule has set UnloadPending. The atomic swap of ExitHandled from
    /// 0 to 1 lets just one caller through until ResetExitHandled. That caller drops one module
    /// reference, runs the appdomain exit list, and uninitializes only on the last reference. With
    /// two loads, for example, the count goes from 2 to 1 and the module stays up.
    /// </summary>
    [SecurityCritical]
    [PrePrepareMethod]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static void OnProcessExit(object sender, EventArgs e)
    {
        if (UnloadPending != 0 && Interlocked.Exchange(ref ExitHandled, 1) == 0)
        {
            bool bLastRef = Interlocked.Decrement(ref ModuleRefCount) == 0;
            RunAppExitCallback();
            if (bLastRef)
            {
                UninitializeModule();
            }
        }
    }

    /// <summary>
    /// Undoes one counted load after InitializeModule fails: it drops the reference, runs the
    /// appdomain exit list, and uninitializes on the last reference. Any failure during that
    /// cleanup is rethrown as a nested load exception that carries innerException, the original
    /// failure.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static unsafe void ReleaseModuleLoad(LanguageSupport* This, Exception innerException)
    {
        try
        {
            bool bLastRef = Interlocked.Decrement(ref ModuleRefCount) == 0;
            RunAppExitCallback();
            if (bLastRef)
            {
                UninitializeModule();
            }
        }
        catch (Exception nestedException)
        {
            ThrowNestedLoadException(innerException, nestedException);
        }
        catch
        {
            ThrowNestedLoadException(innerException, null);
        }
    }

    /// <summary>
    /// Must run before LoadModuleOrFail. It allocates the null-target handle in This's first eight
    /// bytes, which every later WriteErrorMessage call retargets.
    /// </summary>
    [SecurityCritical]
    internal static unsafe LanguageSupport* CreateErrorMessageHandle(LanguageSupport* This)
    {
        InitErrorMessageHandle((ErrorMessageHandleRef*)This);
        return This;
    }

    /// <summary>
    /// Frees that handle and zeroes the slot; reading the message afterwards throws.
    /// </summary>
    [SecurityCritical]
    internal static unsafe void ReleaseErrorMessageHandle(LanguageSupport* This)
    {
        FreeErrorMessageHandle((ErrorMessageHandleRef*)This);
    }

    /// <summary>
    /// Every failure, whether an Exception or not, ends in a ModuleLoadException whose message is
    /// the step text written last. A failure inside RegisterUnloadEventsStep therefore reports the
    /// unload-events text. The reference is given back through ReleaseModuleLoad only if the
    /// increment ran. If that cleanup fails too, its nested exception escapes instead.
    /// </summary>
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [DebuggerStepThrough]
    internal static unsafe void LoadModuleOrFail(LanguageSupport* This)
    {
        bool bIncremented = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            WriteErrorMessage((ErrorMessageHandleRef*)This, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            // The increment sits in a finally block inside a constrained region, so a thread abort
            // cannot separate the increment from setting bIncremented. The rollback then matches
            // exactly.
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref ModuleRefCount);
                bIncremented = true;
            }
            InitializeModule(This);
        }
        catch (Exception ex)
        {
            if (bIncremented)
            {
                ReleaseModuleLoad(This, ex);
            }
            ThrowModuleLoadErrorWithInner(ReadErrorMessage((ErrorMessageHandleRef*)This), ex);
        }
        catch
        {
            if (bIncremented)
            {
                ReleaseModuleLoad(This, null);
            }
            ThrowModuleLoadErrorWithInner(ReadErrorMessage((ErrorMessageHandleRef*)This), null);
        }
    }

    /// <summary>
    /// Returns the text most recently written; a handle fresh from InitErrorMessageHandle with
    /// nothing written yet gives null.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe string ReadErrorMessage(ErrorMessageHandleRef* This)
    {
        IntPtr handle = new IntPtr(*(long*)This);
        GCHandle gCHandle = (GCHandle)handle;
        return (string)gCHandle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe ErrorMessageHandleRef* WriteErrorMessage(ErrorMessageHandleRef* This, string _init_value)
    {
        IntPtr handle = new IntPtr(*(long*)This);
        GCHandle gCHandle = (GCHandle)handle;
        gCHandle.Target = _init_value;
        return This;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeErrorMessageHandle(ErrorMessageHandleRef* This)
    {
        IntPtr handle = new IntPtr(*(long*)This);
        GCHandle gCHandle = (GCHandle)handle;
        gCHandle.Free();
        *(long*)This = 0L;
    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe ErrorMessageHandleRef* InitErrorMessageHandle(ErrorMessageHandleRef* This)
    {
        IntPtr value = GCHandle.ToIntPtr(GCHandle.Alloc(null));
        *(long*)This = (long)value.ToPointer();
        return This;
    }

    /// <summary>
    /// Widens the int count to ulong and forwards to the ulong overload below.
    /// </summary>
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static unsafe void __ehvec_dtor(void* ptr, ulong size, int count, delegate*<void*, void> destructor)
    {
        __ehvec_dtor(ptr, size, (ulong)count, destructor);
    }

    /// <summary>
    /// Returns the GCHandle struct itself, boxed as a ValueType, not its target; GetContextObject
    /// returns the target. Returns null when no handle is stored.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe ValueType GetContextValue()
    {
        if (ContextHandle != null)
        {
            IntPtr value = new IntPtr(ContextHandle);
            return (ValueType)GCHandle.FromIntPtr(value);
        }
        return null;
    }

    /// <summary>
    /// Nulls the stored handle pointer and then stores a new normal handle for value; it does not
    /// free the previous handle.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void SetContextValue(object value)
    {
        ContextHandle = null;
        StoreContextValue(value);
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasContextValue()
    {
        return GetContextObject() != null;
    }

    /// <summary>
    /// The first call creates a fresh lock object and sets the depth to 0 before counting, so
    /// InitDepth ends at 1. Each nested call adds 1.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void IncrementInitDepth()
    {
        if (!HasContextValue())
        {
            SetContextValue(new object());
            InitDepth = 0;
        }
        InitDepth++;
    }

    /// <summary>
    /// The context is released only at exactly 0: after two increments, the first decrement leaves
    /// 1 and the second frees the context handle.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void DecrementInitDepth()
    {
        InitDepth--;
        if (InitDepth == 0)
        {
            ReleaseContextValue();
        }
    }

    /// <summary>
    /// Monitor.Enter on a null context object throws ArgumentNullException; TryEnterContextLock is
    /// the variant that checks first.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void EnterContextLock()
    {
        Monitor.Enter(GetContextObject());
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void ExitContextLock()
    {
        Monitor.Exit(GetContextObject());
    }

    /// <summary>
    /// Returns false and takes no lock when no context object exists. A true result must be matched
    /// by an exit on the same thread, as Monitor requires.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryEnterContextLock()
    {
        bool result = false;
        if (HasContextValue())
        {
            EnterContextLock();
            result = true;
        }
        return result;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryExitContextLock()
    {
        bool result = false;
        if (HasContextValue())
        {
            ExitContextLock();
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Returns true after the increment, because IncrementInitDepth stores a non-null context
    /// object whenever none is present.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool BeginInitDepth()
    {
        IncrementInitDepth();
        return HasContextValue();
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void EndInitDepth()
    {
        DecrementInitDepth();
    }

    /// <summary>
    /// Reserves 256 bytes, which is 32 slots of 8-byte function pointers, and records 32 as the
    /// size. Begin and end hold the same encoded pointer, which RunExitList reads as an empty list.
    /// The result is 1 only on this path.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe int _initatexit_m()
    {
        int result = 0;
        if (BeginInitDepth())
        {
            ManagedExitListBegin = (delegate*<void>*)EncodePointer(Marshal.AllocHGlobal(256).ToPointer());
            ManagedExitListEnd = ManagedExitListBegin;
            ManagedExitListSize = 32uL;
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// Same setup for the appdomain list, but unlike _initatexit_m it returns 1 whether or not the
    /// setup ran.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe int _initatexit_app_domain()
    {
        if (BeginInitDepth())
        {
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(Marshal.AllocHGlobal(256).ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32uL;
        }
        return 1;
    }

    /// <summary>
    /// The module that defines ThisModule is the one whose metadata tokens ResolveMethodPointer
    /// resolves.
    /// </summary>
    [DebuggerStepThrough]
    internal static ModuleHandle GetThisModuleHandle()
    {
        return typeof(ThisModule).Module.ModuleHandle;
    }

    /// <summary>
    /// Treats the incoming pointer value as a metadata token, keeping only its low 32 bits through
    /// the int cast. It resolves the token to a method in this module and returns that method's
    /// native entry address.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
    {
        IntPtr functionPointer = GetThisModuleHandle().ResolveMethodHandle((int)(void*)methodToken).GetFunctionPointer();
        return (delegate*<void*>)functionPointer.ToPointer();
    }
    /// <summary>
    /// Negative HRESULT that StringCopyWorker returns when the source did not fit.
    /// </summary>
    internal const int STRSAFE_E_INSUFFICIENT_BUFFER = -2147024774; // 0x8007007A

    /// <summary>
    /// Module start-up state. ModuleRefCount counts the loads that have not been undone.
    /// </summary>
    internal static int ModuleRefCount;
    /// <summary>
    /// Set after the appdomain step succeeds and cleared by ExitNativeModule; it is one condition
    /// in ShouldRunNativeInit.
    /// </summary>
    internal static bool AppDomainInitialized;
    /// <summary>
    /// Set only by InitializeDefaultAppDomain and cleared by ExitNativeModule.
    /// </summary>
    internal static bool NativeInitialized;
    /// <summary>
    /// Gates _cexit and the startup-state reset in ExitNativeModule, which clears it after use.
    /// </summary>
    internal static bool OwnsNativeStartup;
    /// <summary>
    /// Set as the last step of InitializeModule, so it is true only after every step succeeded;
    /// UninitializeModule clears it.
    /// </summary>
    internal static bool StartupComplete;
    internal static uint __scrt_native_dllmain_reason;
    internal static __scrt_native_startup_state __scrt_current_native_startup_state;

    /// <summary>
    /// The managed exit list; like the appdomain list, its pointers are kept encoded.
    /// </summary>
    internal static delegate*<void>* ManagedExitListBegin;
    internal static delegate*<void>* ManagedExitListEnd;
    /// <summary>
    /// Slot count matching the 256 bytes reserved by _initatexit_m.
    /// </summary>
    internal static ulong ManagedExitListSize;

    /// <summary>
    /// Only the uninitialized state is named; ExitNativeModule resets the current state to it.
    /// </summary>
    internal enum __scrt_native_startup_state
    {
        uninitialized
    }

    /// <summary>
    /// Compares the current appdomain's numeric Id with 1, independently of the IsDefaultAppDomain
    /// check below.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsInitialAppDomain()
    {
        return AppDomain.CurrentDomain.Id == 1;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsDefaultDomain()
    {
        return AppDomain.CurrentDomain.IsDefaultAppDomain();
    }

    /// <summary>
    /// Sets NativeInitialized and nothing else.
    /// </summary>
    internal static void InitializeDefaultAppDomain()
    {
        NativeInitialized = true;
    }

    /// <summary>
    /// Each step first leaves the message that reports its failure, then runs.
    /// </summary>
    internal static unsafe void InitializeModule(LanguageSupport* This)
    {
        if (ShouldRunNativeInit())
        {
            InitializeAppDomainStep(This);
            // Set only after the step returns, so a failure inside it leaves the flag false for
            // the next attempt.
            AppDomainInitialized = true;
        }
        RegisterUnloadEventsStep(This);
        // Arms OnProcessExit, which does nothing while UnloadPending is 0.
        UnloadPending = 1;
        StartupComplete = true;
    }

    /// <summary>
    /// ExitNativeModule receives a null cookie, which it does not read.
    /// </summary>
    internal static unsafe void UninitializeModule()
    {
        ExitNativeModule(null);
        StartupComplete = false;
    }

    /// <summary>
    /// Walks and frees the appdomain list; a second call finds null pointers and returns at once.
    /// </summary>
    internal static void _app_exit_callback()
    {
        RunExitList(ref __onexitbegin_app_domain, ref __onexitend_app_domain);
    }

    internal static void _exit_callback()
    {
        RunExitList(ref ManagedExitListBegin, ref ManagedExitListEnd);
    }

    /// <summary>
    /// Calls the list's entries from the last added to the first, then frees the list.
    /// </summary>
    private static unsafe void RunExitList(ref delegate*<void>* pBegin, ref delegate*<void>* pEnd)
    {
        // The check is made on the still-encoded begin pointer. Both refs are nulled at the end,
        // so a repeated call returns here.
        if (pBegin == null)
        {
            return;
        }
        delegate*<void>* begin = (delegate*<void>*)DecodePointer(pBegin);
        delegate*<void>* end = (delegate*<void>*)DecodePointer(pEnd);
        // Decrementing before the compare calls the last entry first. With three entries, end
        // starts at begin+3 and the calls go to slots 2, 1 and 0. An empty list, where end equals
        // begin, calls nothing.
        while (--end >= begin)
        {
            ((delegate*<void>)DecodePointer(*end))();
        }
        // Frees the AllocHGlobal block from _initatexit_m or _initatexit_app_domain using the
        // decoded address.
        Marshal.FreeHGlobal((IntPtr)begin);
        pBegin = null;
        pEnd = null;
    }

    /// <summary>
    /// A normal handle keeps value alive until ReleaseContextValue frees it.
    /// </summary>
    [SecurityCritical]
    internal static unsafe void StoreContextValue(object value)
    {
        ContextHandle = GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToPointer();
    }

    /// <summary>
    /// Null when no handle is stored; otherwise the handle's target, which IncrementInitDepth sets
    /// to the lock object.
    /// </summary>
    [SecurityCritical]
    internal static unsafe object GetContextObject()
    {
        return (ContextHandle != null) ? GCHandle.FromIntPtr(new IntPtr(ContextHandle)).Target : null;
    }

    /// <summary>
    /// Does nothing when no handle is stored, and nulls the pointer after Free so that repeated
    /// calls also do nothing.
    /// </summary>
    [SecurityCritical]
    internal static unsafe void ReleaseContextValue()
    {
        if (ContextHandle != null)
        {
            GCHandle.FromIntPtr(new IntPtr(ContextHandle)).Free();
            ContextHandle = null;
        }
    }

    /// <summary>
    /// Destroys count elements of size bytes each, from the last to the first.
    /// </summary>
    internal static unsafe void __ehvec_dtor(void* ptr, ulong size, ulong count, delegate*<void*, void> destructor)
    {
        // Starts one element past the end. With size 16 and count 3, p begins at ptr+48 and the
        // destructor sees ptr+32, ptr+16 and ptr+0. A count of 0 calls nothing.
        byte* p = (byte*)ptr + size * count;
        while (count-- > 0)
        {
            p -= size;
            destructor(p);
        }
    }

    /// <summary>
    /// Copies at most cchDest-1 characters and always terminates the copy; returns
    /// STRSAFE_E_INSUFFICIENT_BUFFER when the source had to be truncated.
    /// </summary>
    internal static unsafe int StringCopyWorker(char* pszDest, ulong cchDest, long pcchNewDestLength, char* pszSrc, ulong cchToCopy)
    {
        // cchDest must be at least 1, because with 0 the expression cchDest - 1 wraps to
        // ulong.MaxValue and the bound is lost; StringCbCopyW rejects 0 before calling.
        ulong n = 0;
        while (n < cchDest - 1 && n < cchToCopy && pszSrc[n] != '\0')
        {
            pszDest[n] = pszSrc[n];
            n++;
        }
        pszDest[n] = '\0';
        // pcchNewDestLength is an address carried as a long; 0 means no length output.
        if (pcchNewDestLength != 0)
        {
            *(ulong*)pcchNewDestLength = n;
        }
        // Truncation is detected by the first character left unread. For cchDest 5 and source
        // "abcdef", n stops at 4 with 'e' unread, giving STRSAFE_E_INSUFFICIENT_BUFFER, while
        // "abcd" is still written and terminated.
        return (n < cchToCopy && pszSrc[n] != '\0') ? STRSAFE_E_INSUFFICIENT_BUFFER : 0;
    }

    /// <summary>
    /// Frees the desktop handle slot; the list is not disposed.
    /// </summary>
    internal static unsafe void DestroyDesktopDataHandle(msclr.DesktopDataHandle* _This)
    {
        FreeDesktopDataHandle((DesktopDataHandleRef*)_This);
    }

    /// <summary>
    /// Frees the window handle slot; the list is not disposed.
    /// </summary>
    internal static unsafe void DestroyWindowDataHandle(msclr.WindowDataHandle* _This)
    {
        FreeWindowDataHandle((WindowDataHandleRef*)_This);
    }
}

using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// The Windows types that the native calls take by pointer. A window handle is a plain number cast
/// to HWND__*; nothing reads through it.
/// </summary>
public struct HWND__
{
    public int unused;
}

internal struct HINSTANCE__
{
    public int unused;
}

internal struct tagRECT
{
    public int left;
    public int top;
    public int right;
    public int bottom;
}

[StructLayout(LayoutKind.Sequential, Size = 44)]
internal struct tagWINDOWPLACEMENT
{
}

internal enum TEMPORAL_SETTING_ID
{
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct _EXCEPTION_POINTERS
{
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct __std_exception_data
{
}

/// <summary>
/// One-slot native holders: each holds one GCHandle value at offset 0, and
/// src/NativeMethods.Helpers.cs casts pointers between them.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct DesktopDataHandleRef
{
    private long m_handle;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct WindowDataHandleRef
{
    private long m_handle;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct ErrorMessageHandleRef
{
    private long m_handle;
}

namespace msclr
{
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct DesktopDataHandle
    {
        private long m_handle;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct WindowDataHandle
    {
        private long m_handle;
    }
}

namespace msclr.interop.details
{
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct BufferHandle
    {
        private long m_ptr;
    }
}

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct _Iterator_base12
    {
        private long m_pProxy;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct _Container_base12
    {
        private long m_pProxy;
    }
}

namespace Interop
{
    /// <summary>
    /// Holds the GCHandle of the DesktopDataList that a window enumeration fills.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct WinEnumerator
    {
        private long m_handle;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct enumData
    {
        private long m_handle;
    }
}

/*
 * Support types for moving data between managed and native code. exception_ptr is a 16-byte opaque
 * value that is copied and destroyed only through native calls. On Dispose, marshal_context goes
 * through its node list and disposes each node that implements IDisposable, skipping the rest.
 * UnicodeStringBuffer is such a node: it holds a UTF-16 copy of a string in unmanaged memory from
 * its construction until it is disposed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Interop;

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct exception_ptr
    {
        private long m_data;

        public static unsafe void CopyFrom(exception_ptr* dest, exception_ptr* source)
        {
            NativeMethods.__ExceptionPtrCopy(dest, source);
        }

        public static unsafe void Destroy(exception_ptr* ptr)
        {
            NativeMethods.__ExceptionPtrDestroy(ptr);
        }
    }
}

namespace msclr.interop
{
    internal class context_node_base
    {
        public static bool _Needs_Context = true;
    }

    internal class marshal_context : IDisposable
    {
        /// <summary>
        /// Nodes are disposed in the order they were added.
        /// </summary>
        internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

        private void disposeNodes()
        {
            var iter = _clean_up_list.GetEnumerator();
            while (iter.MoveNext())
            {
                IDisposable node = iter.Current as IDisposable;
                if (node != null)
                {
                    node.Dispose();
                }
            }
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                disposeNodes();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    internal class PinnedSbyteString : context_node_base, IDisposable
    {
        private unsafe sbyte* _ptr;

        [HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            NativeMethods.FreeMemory(_ptr);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    internal class UnicodeStringBuffer : context_node_base, IDisposable
    {
        private IntPtr _ip;

        public unsafe UnicodeStringBuffer(char** _to_object, string _from_object)
        {
            // StringToHGlobalUni allocates a null-terminated UTF-16 copy, and the caller gets the
            // raw pointer, which stays valid only until this node is disposed; a null string gives
            // IntPtr.Zero and so a null char pointer.
            _ip = Marshal.StringToHGlobalUni(_from_object);
            *_to_object = (char*)_ip.ToPointer();
        }

        private void freeBuffer()
        {
            // Skips the free for a zero pointer, which is what a null source string produces.
            if (_ip != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_ip);
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            freeBuffer();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}

/*
 * Declares fixed-size value types that mirror native C++ layouts, each with one private
 * placeholder field and a StructLayout Size that sets its full byte count. CControllerLib owns a
 * pointer to a native CController. Its constructor allocates the native block and stores the
 * result of Module1.iz. Both Dispose overloads lead to ReleaseController.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

/// <summary>
/// Size, not the field, fixes the layout: an 8-byte long with Size = 8 gives 8 bytes, while _GUID's
/// 4-byte int is padded out to Size = 16.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct CookieToken
{
    private long unused1;
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[UnsafeValueType]
[NativeCppClass]
internal struct _GUID
{
    private int stub;
}

namespace ATL
{
    [StructLayout(LayoutKind.Sequential, Size = 72)]
    [NativeCppClass]
    internal struct CAtlComModule
    {
        private long unused1;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct _ATL_OBJMAP_CACHE
    {
        private long unused1;
    }

    [StructLayout(LayoutKind.Sequential, Size = 64)]
    [NativeCppClass]
    internal struct _ATL_OBJMAP_ENTRY110
    {
        private long unused1;
    }
}

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct SharedPointer
    {
        private long unused1;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct LockPair
    {
        private long unused1;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct RawHandle
    {
        private long unused1;
    }

    [StructLayout(LayoutKind.Sequential, Size = 24)]
    [NativeCppClass]
    internal struct BufferDescriptor
    {
        private long unused1;
    }

    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [UnsafeValueType]
    [NativeCppClass]
    internal struct AlignedBuffer
    {
        private long unused1;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct OwnerRecord
    {
        private long unused1;
    }
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct CPoint
{
    private int stub;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct CSize
{
    private int stub;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct IUnknown
{
    private long unused1;
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct HDC__
{
    private int stub;
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[UnsafeValueType]
[NativeCppClass]
internal struct tagRECT
{
    private int stub;
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[UnsafeValueType]
[NativeCppClass]
internal struct CRect
{
    private int stub;
}

/// <summary>
/// These 544 bytes must match the 544uL passed to Module1.@new, because that block is cast to
/// CController*.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 544)]
[NativeCppClass]
internal struct CController
{
    private long unused1;
}

public partial class CControllerLib : IDisposable
{
    /// <summary>
    /// Null when the allocation returned null.
    /// </summary>
    private unsafe CController* controller_;

    public unsafe CControllerLib()
    {
        CController* ptr = (CController*)Module1.@new(544uL);
        try
        {
            // A null block skips Module1.iz and leaves controller_ null.
            controller_ = ((ptr != null) ? Module1.iz(ptr) : null);
        }
        catch
        {
            // If Module1.iz throws, the raw block and the Module1.gi function pointer go to
            // ___CxxCallUnwindDelDtor, and the bare throw then rethrows the original exception.
            delegate*<void*, void> obj = &Module1.gi;
            Module1.___CxxCallUnwindDelDtor(obj, (void*)ptr);
            throw;
        }
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        // Both branches call ReleaseController, whether disposal is explicit or not.
        if (disposing)
        {
            ReleaseController();
            return;
        }
        ReleaseController();
    }

    public void Dispose()
    {
        // SuppressFinalize runs only after the release has finished.
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    private void ReleaseController()
    {
        lq();
    }
}

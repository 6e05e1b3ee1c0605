// Stand-in for the native JPEG 2000 display engine (controller.dll), not the engine itself:
// the native calls that ControllerInteropLib.cs makes to allocate, initialise and free the
// controller's block.
using System.Runtime.InteropServices;

internal static unsafe class Module1
{
    /// <summary>Allocates a block of the given size.</summary>
    internal static void* @new(ulong size)
    {
        return (void*)Marshal.AllocHGlobal((System.IntPtr)(long)size);
    }

    /// <summary>Initialises the block (all zero) and answers it.</summary>
    internal static CController* iz(CController* controller)
    {
        byte* bytes = (byte*)controller;
        for (int i = 0; i < sizeof(CController); i++)
            bytes[i] = 0;
        return controller;
    }

    /// <summary>Frees a block that @new allocated.</summary>
    internal static void gi(void* block)
    {
        Marshal.FreeHGlobal((System.IntPtr)block);
    }

    /// <summary>Calls the destructor on the block during unwinding.</summary>
    internal static void ___CxxCallUnwindDelDtor(delegate*<void*, void> destructor, void* block)
    {
        destructor(block);
    }
}

// Stand-in for the C++/CLI global functions of the PIC wrapper (the C runtime's operator new and
// delete, the SDK's free function FreeSdkMemory, and the array builders ReadInkCartridgeInfos,
// ReadTankInfos and ReadCustomMedia that reach 012's internal constructors), which a C# build has
// no source for. Compiled into 012.
using System;
using System.Runtime.InteropServices;
using PRIVARA.OrderController.PIC;

internal static unsafe class Module1
{
    /// <summary>operator new: a zero-filled native block.</summary>
    internal static void* @new(uint in_size)
    {
        IntPtr block = Marshal.AllocHGlobal((int)Math.Max(in_size, 1u));
        byte* p = (byte*)block;
        for (uint i = 0; i < in_size; i++) p[i] = 0;
        return (void*)block;
    }

    /// <summary>operator delete.</summary>
    internal static void delete(void* in_block)
    {
        if (in_block != null) Marshal.FreeHGlobal((IntPtr)in_block);
    }

    /// <summary>Frees a block the SDK allocated for its caller.</summary>
    internal static void FreeSdkMemory(void* in_block)
    {
        if (in_block != null) Marshal.FreeHGlobal((IntPtr)in_block);
    }

    /// <summary>The ink cartridge array at the 32-bit address in_ptr, in_count entries.</summary>
    internal static PrinterParamInkCartridgeInfo[] ReadInkCartridgeInfos(int in_ptr, int in_count)
    {
        var array = new PrinterParamInkCartridgeInfo[in_count];
        for (int i = 0; i < in_count; i++) array[i] = new PrinterParamInkCartridgeInfo((PICEX_PRINTERPARAM_ICINFOW*)in_ptr + i);
        return array;
    }

    internal static PrinterParamTankInfo[] ReadTankInfos(int in_ptr, int in_count)
    {
        var array = new PrinterParamTankInfo[in_count];
        for (int i = 0; i < in_count; i++) array[i] = new PrinterParamTankInfo((PICEX_PRINTERPARAM_TANKINFOW*)in_ptr + i);
        return array;
    }

    internal static CustomMedia[] ReadCustomMedia(int in_ptr, int in_count)
    {
        var array = new CustomMedia[in_count];
        for (int i = 0; i < in_count; i++) array[i] = new CustomMedia((PICEX_CUSTOMMEDIA*)in_ptr + i);
        return array;
    }
}

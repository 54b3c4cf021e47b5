// Stand-in for the C++/CLI global functions of the SLD700 wrapper (the C runtime's operator new and
// delete, memcpy_s, the Windows module loader and the wrapper's Write*/Read* copy helpers), which a C#
// build has no source for. Compiled into 007 because the wrapper calls them as Module1.*.
using System;
using System.IO;
using System.Runtime.InteropServices;

internal static unsafe class Module1
{
    private const string SdkLibraryName = "PSM_SDKLib.dll";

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

    internal static int memcpy_s(void* in_dest, uint in_destSize, void* in_src, uint in_count)
    {
        if (in_count > in_destSize) return 34; // ERANGE
        Buffer.MemoryCopy(in_src, in_dest, in_destSize, in_count);
        return 0;
    }

    /// <summary>
    /// LoadLibrary: the stand-in SDK answers only for its own library name; the folder does not
    /// matter, as nothing is loaded from it.
    /// </summary>
    internal static HINSTANCE__* LoadLibrary(string in_path)
    {
        if (!string.Equals(Path.GetFileName((in_path ?? string.Empty).Replace('\\', '/')), SdkLibraryName, StringComparison.OrdinalIgnoreCase))
            return null;
        return (HINSTANCE__*)@new((uint)sizeof(HINSTANCE__));
    }

    internal static int FreeLibrary(HINSTANCE__* in_module)
    {
        delete(in_module);
        return 1;
    }

    /// <summary>Copies a managed string into a fixed UTF-16 field of in_count chars, cut to fit the terminator.</summary>
    internal static void WriteString(char* in_dest, int in_count, string in_src)
    {
        string text = in_src ?? string.Empty;
        int length = Math.Min(text.Length, in_count - 1);
        for (int i = 0; i < length; i++) in_dest[i] = text[i];
        in_dest[length] = '\0';
    }

    /// <summary>Copies a managed array into in_count native ints; a null array copies nothing.</summary>
    internal static void WriteInt32Array(int* in_dest, int in_count, int[] in_src)
    {
        if (in_src == null) return;
        for (int i = 0; i < Math.Min(in_count, in_src.Length); i++) in_dest[i] = in_src[i];
    }

    internal static int[] ReadInt32Array(int* in_src, int in_count)
    {
        var array = new int[in_count];
        for (int i = 0; i < in_count; i++) array[i] = in_src[i];
        return array;
    }

    internal static byte[] ReadByteArray(byte* in_src, int in_count)
    {
        var array = new byte[in_count];
        for (int i = 0; i < in_count; i++) array[i] = in_src[i];
        return array;
    }

    internal static short[] ReadInt16Array(short* in_src, int in_count)
    {
        var array = new short[in_count];
        for (int i = 0; i < in_count; i++) array[i] = in_src[i];
        return array;
    }

    internal static uint[] ReadUInt32Array(uint* in_src, int in_count)
    {
        var array = new uint[in_count];
        for (int i = 0; i < in_count; i++) array[i] = in_src[i];
        return array;
    }
}

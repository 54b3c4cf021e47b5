/*
 * Turns a WPF Size or Rect into its SEML struct through KayakConverters, copies it into unmanaged
 * global memory, and exposes that block as MarshallingPtr until Dispose or the finalizer frees it.
 * After freeing, the pointer reads IntPtr.Zero, so callers must not pass it on.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
/// <summary>
/// Converter クラスのみで使用される独自の型
/// </summary>
namespace PRIVARA.OrderController.PrinterInterface.Printers.KayakSeries
{
    /// <summary>
    /// Win32API との相互運用などでデータ変換を行う際に、一時的なメモリ領域を自動で確保し
    /// Disposeと同時に確保したメモリを解放するクラス
    /// </summary>
    internal class DataMarshaller : IDisposable
    {
        /// <summary>
        /// マッシャリングされたデータを置くポインタ
        /// </summary>
        public IntPtr MarshallingPtr { get; private set; }

        public DataMarshaller(Size in_Structure)
        {
            Header.Struct.SEMLSize semlStructure = KayakConverters.SizeToSEMLSize(in_Structure);

            // The block is exactly the marshalled struct size: SEMLSize's two ints give 8 bytes.
            this.MarshallingPtr = Marshal.AllocHGlobal(Marshal.SizeOf(semlStructure));
            Marshal.StructureToPtr(semlStructure, this.MarshallingPtr, true);
        }

        public DataMarshaller(Rect in_Structure)
        {
            Header.Struct.SEMLRect semlStructure = KayakConverters.RectToSEMLRect(in_Structure);

            // SEMLRect's four ints give 16 bytes.
            this.MarshallingPtr = Marshal.AllocHGlobal(Marshal.SizeOf(semlStructure));
            Marshal.StructureToPtr(semlStructure, this.MarshallingPtr, true);
        }

        ~DataMarshaller()
        {
            Dispose();
        }

        public void Dispose()
        {
            // The zero check makes a second Dispose, or the finalizer after Dispose, do nothing.
            if (this.MarshallingPtr != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(this.MarshallingPtr);
                this.MarshallingPtr = IntPtr.Zero;
            }

            // Once the memory is freed, the finalizer has nothing left to release.
            GC.SuppressFinalize(this);
        }
    }
}

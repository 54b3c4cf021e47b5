/*
 * Overwrites the DEVMODE held by a PrinterSettings with a caller-supplied byte array by working
 * through a Win32 global memory handle.
 */
using System;
using System.Drawing.Printing;
using System.Runtime.InteropServices;

namespace PRIVARA.OrderController.PrinterInterface.Printers.PIC
{
    internal static class PrinterSettingsExtensions
    {
        #region WindowsAPIの宣言

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr GlobalLock(IntPtr hMem);
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern Boolean GlobalUnlock(IntPtr hMem);
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr GlobalFree(IntPtr hMem);
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern UInt32 GlobalSize(IntPtr hMem);

        #endregion WindowsAPIの宣言

        /// <summary>
        /// DEVMODE を設定します。
        /// </summary>
        /// <param name="io_printerSettings">プリンタ設定</param>
        /// <param name="in_printerName">プリンタ名</param>
        /// <param name="in_devMode">DEVMODEへのポインタ</param>
        public static void SetDevMode(this PrinterSettings io_printerSettings, String in_printerName, Byte[] in_devMode)
        {
            IntPtr pDevMode = IntPtr.Zero;

            try
            {
                io_printerSettings.PrinterName = in_printerName;

                // GetHdevmode returns a new global handle holding a copy of the current DEVMODE,
                // which the caller must free; the finally block does that.
                pDevMode = io_printerSettings.GetHdevmode();

                UInt32 nSize = GlobalSize(pDevMode);
                // The array may be shorter than the block but not longer. For example, a 1200-byte
                // array into a 1000-byte block throws, while a shorter array leaves the remaining
                // bytes as the driver set them.
                if (nSize < in_devMode.Length)
                {
                    throw new Exception(String.Format("DEVMODE size is overflow.[{0}][{1}]", nSize, in_devMode.Length));
                }

                IntPtr pBuffer = GlobalLock(pDevMode);
                Marshal.Copy(in_devMode, 0, pBuffer, in_devMode.Length);
                // SetHdevmode copies the locked data into the settings, so freeing the handle
                // afterwards is allowed.
                io_printerSettings.SetHdevmode(pDevMode);
            }
            finally
            {
                GlobalUnlock(pDevMode);
                GlobalFree(pDevMode);
            }
        }
    }
}

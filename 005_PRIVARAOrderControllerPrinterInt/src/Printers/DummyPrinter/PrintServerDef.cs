/*
 * Supplies the fixed printer ID, feature flags and the table of color profiles offered by the
 * file-saving printer. The static constructor builds the profile table once, using the Windows
 * color directory from mscms.dll. Surface 1 is sRGB and surface 2 is AdobeRGB. The AdobeRGB entry
 * points to the sRGB file when AdobeRGB is not installed.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;

namespace PRIVARA.OrderController.PrinterInterface.Printers.DummyPrinter
{
    internal class PrintServerDef
    {
        public const Printer.Features PRINTER_FEATURES = Printer.Features.PaperUndetectable | Printer.Features.PrintLeftToRight;

        public const long FILE_SAVE_PRINTER_ID         = 1;

        /// <summary>
        /// Each tuple pairs a surface number with a profile file path; PrintServer matches Item1
        /// against PrintParameter.Surface.
        /// </summary>
        public static readonly Tuple<int, string>[] Profiles;

        static PrintServerDef ()
        {
            var colorDir        =  GetColorDirectory();
            var sRGBProfile     =  Path.Combine(colorDir, "sRGB Color Space Profile.icm");     // sRGBはWindows標準で用意されている
            var adobeRGBProfile =  Path.Combine(colorDir, "AdobeRGB1998.icc");                 // AdobeRGBは初期状態ではWindowsに存在しないのでプログラムインストール必要

            // もしAdobeRGBがなかったらsRGBで代用
            if (!File.Exists(adobeRGBProfile))
                adobeRGBProfile = sRGBProfile;

            Profiles = new[] {
                Tuple.Create(1, sRGBProfile),
                Tuple.Create(2, adobeRGBProfile)
            };
        }

        // Windowsのプロファイルフォルダ"C:\Windows\System32\spool\drivers\color"を取得
        [DllImport("mscms.dll", CharSet=CharSet.Auto)]
        static extern bool GetColorDirectory(
            [MarshalAs(UnmanagedType.LPTStr)] string pMachineName,
            [MarshalAs(UnmanagedType.LPTStr)] StringBuilder pBuffer,
            ref uint pdwSize);

        /// <summary>
        /// Uses a 260-character buffer. It returns an empty string when the call fails, in which
        /// case the profile paths are bare file names.
        /// </summary>
        private static string GetColorDirectory ()
        {
            StringBuilder path  = new StringBuilder(260);
            uint pathSize       = (uint)path.Capacity;
            bool isSuccess      = GetColorDirectory(null, path, ref pathSize);

            if (!isSuccess)
                return string.Empty;
            
            return path.ToString();
        }
    }
}

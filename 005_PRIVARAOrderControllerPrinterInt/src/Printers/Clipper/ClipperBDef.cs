/*
 * Holds the static settings the Clipper printer code shares: where the SDK library, the
 * maintenance tool and the localized error table are found, the millimetre ratio, and the table
 * that pairs application paper surfaces and print qualities with SDK media and quality values. The
 * install folder and the registry key are chosen by process bitness, and BinaryDirectory adds an
 * x64 or x86 subfolder beneath that folder. ErrorTablePath is resolved from the UI culture on
 * first use and cached in a static field, and ClipperBErrorHelper reads its messages from that
 * path.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using PRIVARA.OrderController.PIC;
using PRIVARA.OrderController.PrinterInterface.Properties;
using PRIVARA.OrderController.PrinterInterface.Utilities;

namespace PRIVARA.OrderController.PrinterInterface.Printers.Clipper
{
	internal class ClipperBDef
	{
		public const Printer.Features PRINTER_FEATURES = Printer.Features.BitmapPrint;

		public static readonly decimal MM_UNIT = 1.0M;

		private static string _errorTablePath = string.Empty;

		/// <summary>
		/// Divides by the configured Settings.Default.MM_UNIT, so a setting of 0.1 gives a RATIO of
		/// 10 and Int32Extensions.ToAppMM turns 5 into 50. A zero setting throws when the class is
		/// first initialized.
		/// </summary>
		public static readonly decimal RATIO = 1.0M / Settings.Default.MM_UNIT;

		public static string LibraryPath
		{
			get { return Path.Combine(BinaryDirectory, "PSM_SDKLib.dll"); }
		}

		/// <summary>
		/// Returns the executable path and its arguments separately; the printer name is quoted
		/// after /P so a name with spaces stays one argument.
		/// </summary>
		public static Tuple<string, string> MaintenancePath(string in_printerName)
		{
			return Tuple.Create(
				Path.Combine(BinaryDirectory, "EKP_MaintenanceTool.exe"),
				string.Format("/P \"{0}\"", in_printerName));
		}

		public static string ErrorTablePath
		{
			get
			{
				// A lookup runs only while the cache is empty, so once a path is found, later
				// changes to the thread's UI culture no longer affect it; an empty registry result
				// is retried on the next read.
				if (string.IsNullOrEmpty(_errorTablePath))
				{
					var japaneses = new int[] {1041};
					var englishes = new Dictionary<int, int>()
					                	{
					                		{4, 2052}, // CN
					                		{31748, 1028}, // TW
					                	};

					var language = Thread.CurrentThread.CurrentUICulture;
					string suffix = string.Empty;

					// The first case matches the culture's own LCID but the second matches its
					// parent's LCID, so every specific culture under a listed parent gets the
					// region mapped in englishes, not its own region.
					if (japaneses.Contains(language.LCID))
					{
						// Language of JP.
						RegionInfo r = new RegionInfo(language.LCID);
						suffix = r.TwoLetterISORegionName.ToUpper(); // JP
					}
					else if (englishes.ContainsKey(language.Parent.LCID))
					{
						// Language of ZH.
						var r = new RegionInfo(englishes[language.Parent.LCID]);
						suffix = language.TwoLetterISOLanguageName.ToUpper() + "-" + r.TwoLetterISORegionName.ToUpper();	   //ZH-CN or ZH-TW
					}
					else
					{
						// Otherwice.
						suffix = language.TwoLetterISOLanguageName.ToUpper();
					}
					// The registry value name is ErrorTable_ plus the suffix; for example, a
					// culture whose two-letter language is fr reads ErrorTable_FR.
					_errorTablePath = Registries.GetString(RegistrySubKey, string.Format("ErrorTable_{0}", suffix));

					// When the localized table is not on disk, the ErrorTable_EN value is used as
					// it is.
					if (!File.Exists(_errorTablePath))
					{
						_errorTablePath = Registries.GetString(RegistrySubKey, "ErrorTable_EN");
					}
				}
				return _errorTablePath;
			}
		}

		private static string InstallDirectory
		{
			get
			{
				// A 64-bit process still looks under the 32-bit Program Files folder; only the
				// subfolder chosen in BinaryDirectory differs by bitness.
				if (Environment.Is64BitProcess)
				{
					return Environment.ExpandEnvironmentVariables(@"%PROGRAMFILES(x86)%\EPSON\SL-D700");
				}
				else
				{
					return Environment.ExpandEnvironmentVariables(@"%PROGRAMFILES%\EPSON\SL-D700");
				}
			}
		}

		private static string RegistrySubKey
		{
			get
			{
				// A 64-bit process names the Wow6432Node key explicitly, matching the (x86)
				// install folder chosen above.
				if (Environment.Is64BitProcess)
				{
					return @"SOFTWARE\Wow6432Node\EPSON\SL-D700";
				}
				else
				{
					return @"SOFTWARE\EPSON\SL-D700";
				}
			}
		}

		private static string BinaryDirectory
		{
			get { return Path.Combine(InstallDirectory, Environment.Is64BitProcess ? "x64" : "x86"); }
		}

		#region Paper definitions

		/// <summary>
		/// Built once when the class initializes; SetPrintParameter in ManagedPicSDKExtensions
		/// searches it by AppSurface and AppPrintQuality.
		/// </summary>
		public static readonly IEnumerable<PaperDef> Papers = CreatePapers();

		/// <summary>
		/// Every surface gets three entries, one per quality level, and all three share one
		/// SysSurface, so a lookup by AppSurface alone yields the right media whichever entry it
		/// hits. The list holds 9 fixed entries plus 48 from the loop, 57 in all.
		/// </summary>
		private static List<PaperDef> CreatePapers()
		{
			var papers = new List<PaperDef>
			             	{
			             		//PhotoPaperW 102 folrange:   7 Glossy
			             		new PaperDef { SysSurface = (int)Media.PhotoPaperW102, AppSurface = 11, SysPrintQuality = (int)Quality.Low, AppPrintQuality = Printer.PrintQualities.Low },
			             		new PaperDef { SysSurface = (int)Media.PhotoPaperW102, AppSurface = 11, SysPrintQuality = (int)Quality.Standard, AppPrintQuality = Printer.PrintQualities.Normal },
			             		new PaperDef { SysSurface = (int)Media.PhotoPaperW102, AppSurface = 11, SysPrintQuality = (int)Quality.High, AppPrintQuality = Printer.PrintQualities.High },
			             		//PhotoPaperGloss 126 folrange:   7 Glossy
			             		new PaperDef { SysSurface = (int)Media.PhotoPaperGloss126, AppSurface = 12, SysPrintQuality = (int)Quality.Low, AppPrintQuality = Printer.PrintQualities.Low },
			             		new PaperDef { SysSurface = (int)Media.PhotoPaperGloss126, AppSurface = 12, SysPrintQuality = (int)Quality.Standard, AppPrintQuality = Printer.PrintQualities.Normal },
			             		new PaperDef { SysSurface = (int)Media.PhotoPaperGloss126, AppSurface = 12, SysPrintQuality = (int)Quality.High, AppPrintQuality = Printer.PrintQualities.High },
			             		//PhotoPaperGloss 153 folrange:   7 Glossy
			             		new PaperDef { SysSurface = (int)Media.PhotoPaperGloss153, AppSurface = 13, SysPrintQuality = (int)Quality.Low, AppPrintQuality = Printer.PrintQualities.Low },
			             		new PaperDef { SysSurface = (int)Media.PhotoPaperGloss153, AppSurface = 13, SysPrintQuality = (int)Quality.Standard, AppPrintQuality = Printer.PrintQualities.Normal },
			             		new PaperDef { SysSurface = (int)Media.PhotoPaperGloss153, AppSurface = 13, SysPrintQuality = (int)Quality.High, AppPrintQuality = Printer.PrintQualities.High },
			             	};

			// Maps surfaces 21 to 36 one to one onto SDK media 720 to 735; for example, i = 3
			// gives AppSurface 24 and SysSurface 723.
			for (int i = 0; i < 16; ++i)
			{
				papers.Add(new PaperDef { SysSurface = 720 + i, AppSurface = 21 + i, SysPrintQuality = (int)Quality.Low, AppPrintQuality = Printer.PrintQualities.Low });
				papers.Add(new PaperDef { SysSurface = 720 + i, AppSurface = 21 + i, SysPrintQuality = (int)Quality.Standard, AppPrintQuality = Printer.PrintQualities.Normal });
				papers.Add(new PaperDef { SysSurface = 720 + i, AppSurface = 21 + i, SysPrintQuality = (int)Quality.High, AppPrintQuality = Printer.PrintQualities.High });
			}

			return papers;
		}

		#endregion

		#region Nested Types

		/// <summary>
		/// One mapping row: the Sys values go to the SDK and the App values are what the
		/// application uses.
		/// </summary>
		public class PaperDef
		{
			public int SysSurface { get; set; }
			public int AppSurface { get; set; }
			public int SysPrintQuality { get; set; }
			public Printer.PrintQualities AppPrintQuality { get; set; }
		}

		#endregion
	}
}

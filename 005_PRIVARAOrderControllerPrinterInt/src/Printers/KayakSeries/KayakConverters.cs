#region Project's using
using static PRIVARA.OrderController.PrinterInterface.Printers.Printer;
using PRIVARA.OrderController.PrinterInterface.Properties;
#endregion
#region C#'s using
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
#endregion

namespace PRIVARA.OrderController.PrinterInterface.Printers.KayakSeries
{
	/// <summary>Data format converters.</summary>
	internal static class KayakConverters
	{

		#region Fields

		/// <summary>Mesuring unit ratio.</summary>
		/// <remarks>this ratio means "system uint(100um) / WPF device independent units(DIU:96dpi)" . 
		/// 0.264583333333333(Scale to meter) / 0.010416666666666(Scale to meter) </remarks>
		private static readonly decimal RATIO =
			new decimal(1, 0, 0, false, 1) /
			PrinterInterface.Properties.Settings.Default.MM_UNIT;

		#endregion

		#region Methods

		/// <summary>print job event to job progress.</summary>
		/// <param name="in_eProgressKind">system progress flags.</param>
		/// <returns>progress.</returns>
		public static Progress SysProgressToAppProgress(int in_eProgressKind/*KayakSeries.Header.Enum.EMLCCompleteEventType*/)
		{
			// Codes not listed here, including 2, 5 and 8, map to Unknown.
			switch (in_eProgressKind)
			{
				case (int)Header.Enum.EMLCCompleteEventType.EMLCCompleteEventType_Send: return Progress.SentPage;
				case (int)Header.Enum.EMLCCompleteEventType.EMLCCompleteEventType_PrintedPage: return Progress.PrintedPage;
				case (int)Header.Enum.EMLCCompleteEventType.EMLCCompleteEventType_PrintedTask: return Progress.PrintedTask;
				case (int)Header.Enum.EMLCCompleteEventType.EMLCCompleteEventType_CanceledPage: return Progress.CanceledPage;
				case (int)Header.Enum.EMLCCompleteEventType.EMLCCompleteEventType_CanceledTask: return Progress.CanceledTask;
				case (int)Header.Enum.EMLCCompleteEventType.EMLCCompleteEventType_AbnormalTerminatedPage: return Progress.AbortPage;
				case (int)Header.Enum.EMLCCompleteEventType.EMLCCompleteEventType_AbnormalTerminatedTask: return Progress.AbortTask;
				default: return Progress.Unknown;
			}
		}


		/// <summary>printer status flags to printer status.</summary>
		/// <param name="in_status">system printer status flags.</param>
		/// <returns>printer status.</returns>
		public static Status SysStatusToAppStatus(uint/*KayakSeries.Header.Enum.PRIVARAPrinterStatusFlag*/ in_status)
		{
			// The checks run in priority order, so only the first matching flag decides the
			// result. A zero word counts as offline, and offline beats even the event flag.
			if (in_status == 0
				|| (in_status & 1)/*OFFLINE*/ != 0)
			{
				return Status.OffLine;
			}
			else if ((in_status & 0x80000000)/*EVENT_OCCURS*/ != 0)
			{
				// Event flag takes precedence among other status.
				return Status.EventOccurs;
			}
			else if ((in_status & 0x40000000)/*MAINTAINING*/ != 0)
			{
				return Status.Maintaining;
			}
			else if (
				(in_status & 2)/*INITIALIZING*/ != 0
				|| (in_status & 4)/*INKERROR*/ != 0)
			{
				// An ink error is reported as Busy, not as a separate state.
				return Status.Busy;
			}

			// ready
			else if (
			   (in_status & 16)/*READY*/ != 0)
			{
				// Ready is checked before the printing flags, so a word with both READY and
				// PRINTING set reports Ready.
				return Status.Ready;
			}

			// printing
			else if (
				(in_status & 32)/*PRINTING*/ != 0
				|| (in_status & 64)/*PAUSING*/ != 0
				|| (in_status & 128)/*CANCELING*/ != 0
				|| (in_status & 256)/*ABORTING*/ != 0)
				{
				return Status.Printing;
			}
			return Status.Unknown;
		}


		/// <summary>printer info to printer info.</summary>
		/// <param name="in_sysPrinterInfo">system printer info.</param>
		/// <param name="in_def">printer definition.</param>
		/// <returns></returns>
		public static Printer.PrinterInfo SysPrinterInfoToAppPrinterInfo(object in_sysPrinterInfo, KayakDef in_def)
		{
			// The casts throw InvalidCastException if the caller passes a different struct type.
			var sys = (KayakSeries.Header.Struct.SEMLPrinterInfo)in_sysPrinterInfo;
			return new Printer.PrinterInfo()
			{
				ID = sys.nPrinterID,
				Name = sys.strName,
				ModelName = sys.strModelName,
				Type = in_def.PrinterType, // Init with definition table(Search from the database).
				Features = in_def.PrinterFeatures, // Init with definition table(Search from the database).
				LengthRange = Tuple.Create(
				(long)Math.Round(sys.nPaperMinLength * RATIO, MidpointRounding.AwayFromZero),
				(long)Math.Round(sys.nPaperMaxLength * RATIO, MidpointRounding.AwayFromZero))
			};
		}


		/// <summary>paper info to paper info.</summary>
		/// <param name="in_sysInfo">system paper info.</param>
		/// <param name="in_Papers">paper definitions(ID, Name).</param>
		/// <returns>paper info.</returns>
		public static Printer.PaperInfo[] SysPaperInfoToAppPaperInfo(object[] in_sysInfo, KayakDef.PaperDef[] in_Papers)
		{
			var app = Array.ConvertAll(
				in_sysInfo,
				i =>
				{
					var sys = (KayakSeries.Header.Struct.SEMLPaperSourceInfo)i;
					return new Printer.PaperInfo()
					{
						AppSurface = SysSurfaceToAppSurface(sys.stSetMagazine.ePaperKind, in_Papers),
						SysSurface = sys.stSetMagazine.ePaperKind,
						Loaded = new System.Windows.Size(
							(double)(sys.stSetMagazine.nPaperWidth * RATIO),
							double.MaxValue),
						Remaining = (long)(sys.stSetMagazine.nPaperRemain * RATIO)
					};
				});
			return app;
		}


		/// <summary>get the number of remaining prints.</summary>
		public static Printer.PrintInfo SysPrintInfoToAppPrintInfo(object in_sysInfo)
		{
			var sys = (KayakSeries.Header.Struct.SEMLPrintProgressInfo)in_sysInfo;
			return new Printer.PrintInfo()
			{
				ReceivedCount = sys.nReceivedImageCount,
				ReceivedCountFromOtherClients = 0 // no support
			};
		}


		/// <summary>supported paper info to printer supported paper info.</summary>
		/// <param name="in_MediaProperty">media properties.</param>
		/// <param name="in_Papers">paper definitions(ID, Name).</param>
		/// <returns></returns>
		public static Printer.SupportedInfo[] SysMediaPropertyToAppSupportedInfo(
			object in_MediaProperty, KayakDef.PaperDef[] in_Papers)
		{
			var sys = ((KayakSeries.Header.Struct.SEMLLEDMediaProperty)in_MediaProperty).stMediaProperty;

			// Entries with paper kind PRIVARAPaperKind_Unknown (-2) are dropped; AppSurfaceToSysSurface
			// returns the same value when nothing matches. Duplicate app surfaces keep only the first
			// entry, and the result is sorted by app surface.
			var dest =
				(from p1 in sys.Where(p1 => p1.ePaperKind != (int)Header.Enum.PRIVARAPaperKind.PRIVARAPaperKind_Unknown)
				 select new Printer.SupportedInfo
				 {
					 AppSurface = SysSurfaceToAppSurface(p1.ePaperKind, in_Papers),
					 SysSurface = p1.ePaperKind,
					 Qualities = (((p1.eSupprotInfo & (long)Header.Enum.PRIVARAMediaSupport.PRIVARAMediaSupport_NormalQuality) == 0 ? 0 : PrintQualities.Normal)
					 			| ((p1.eSupprotInfo & (long)Header.Enum.PRIVARAMediaSupport.PRIVARAMediaSupport_HighQuality) != 0 ? PrintQualities.High : 0)),
					 BackPrint = (p1.eSupprotInfo & (long)Header.Enum.PRIVARAMediaSupport.PRIVARAMediaSupport_BackPrint) != 0,
					 SurfaceName = in_Papers.Where(p => p.SysSurface == p1.ePaperKind).Select(p => p.SurfaceName).FirstOrDefault(),
				 }).GroupBy(p2 => p2.AppSurface, p3 => p3).Select(p4 => p4.FirstOrDefault()).OrderBy(p5 => p5.AppSurface);

			return dest.ToArray();
		}


		/// <summary>system surface ID to application surface ID.</summary>
		/// <param name="in_sysSurface">system surface.</param>
		/// <param name="in_Papers">Paper definitions(ID, Name).</param>
		/// <returns>surface pID.</returns>
		public static long SysSurfaceToAppSurface(int in_sysSurface, KayakDef.PaperDef[] in_Papers)
		{
			var candidates = in_Papers.Where(p1 => p1.SysSurface == in_sysSurface).Select(p2 => p2.AppSurface);
			// Unmatched surfaces return the configured InvalidID. If several definitions match,
			// the first one wins.
			if (candidates.Count() == 0) return Settings.Default.InvalidID;
			return candidates.First();
		}


		/// <summary>application surface ID to system surface ID.</summary>
		/// <param name="in_appSurface">application surface.</param>
		/// <param name="in_sysSupportedInfo">system supported info.</param>
		/// <returns>system surface ID.</returns>
		public static int AppSurfaceToSysSurface(long in_appSurface, Printer.SupportedInfo[] in_sysSupportedInfo)
		{
			var candidates = in_sysSupportedInfo.Where(i1 => i1.AppSurface == in_appSurface).Select(i2 => i2.SysSurface);
			if (candidates.Count() == 0) return (int)Header.Enum.PRIVARAPaperKind.PRIVARAPaperKind_Unknown;
			return (int)candidates.First();
		}


		/// <summary>application uint(DIU) to system uint(100um pitch) size.</summary>
		/// <param name="in_appSize">DIU size.</param>
		/// <returns>system size.</returns>
		public static Size ToSysMmSize(this Size in_appSize)
		{
			// This is the inverse of RATIO: app units are divided by RATIO to get device units.
			return new Size()
			{
				Width = (double)((decimal)in_appSize.Width / RATIO),
				Height = (double)((decimal)in_appSize.Height / RATIO),
			};
		}


		/// <summary>Get printing area(>= 0) from parameter.</summary>
		/// <param name="in_param">parameter.</param>
		/// <returns>Printing area.</returns>
		public static Rect GetPrintArea(this KayakPrintParameter in_param)
		{
			var rect = in_param.pixImage;
			// Shifts the rect right and down by the absolute values of its left and top edges. A
			// rect at (-10, -5) moves to (0, 0); a rect already at a positive origin moves further
			// out.
			var v = new Vector(Math.Abs(rect.Left), Math.Abs(rect.Top));
			rect.Offset(v);
			return rect;
		}


		/// <summary>SIze to sue info size.</summary>
		/// <param name="in_Size">paper size</param>
		/// <returns>sue info paper size.</returns>
		public static KayakSeries.Header.Struct.SEMLSize SizeToSEMLSize(Size in_Size)
		{
			return new KayakSeries.Header.Struct.SEMLSize()
			{
				nWidth = (int)Math.Round(in_Size.Width),
				nHeight = (int)Math.Round(in_Size.Height)
			};
		}


		/// <summary>rect to rect.</summary>
		/// <param name="in_Rect">paper rect.</param>
		/// <returns>sue info paper rect.</returns>
		public static KayakSeries.Header.Struct.SEMLRect RectToSEMLRect(Rect in_Rect)
		{
			return new KayakSeries.Header.Struct.SEMLRect()
			{
				nLeft = (int)Math.Round(in_Rect.Left),
				nTop = (int)Math.Round(in_Rect.Top),
				nRight = (int)Math.Round(in_Rect.Right),
				nBottom = (int)Math.Round(in_Rect.Bottom)
			};
		}

		/// <summary>Convert from sys ink info to app ink data.</summary>
		/// <param name="in_ink">sys ink info.</param>
		/// <returns>app ink data.</returns>
		public static IEnumerable<Printer.InkCartridge> SEMLInkInfoToAppInk(KayakSeries.Header.Struct.SEMLInkInfo[] in_ink)
		{
			var result = new List<Printer.InkCartridge>();
			// An all-default array, or an empty one, since All is true for empty input, yields a
			// fixed six-colour list with Unknown state.
			if (in_ink.All(i => i.Equals(new KayakSeries.Header.Struct.SEMLInkInfo())))
			{
				// All zero filled data.
				// not supported inkinfo. initialize for all color.
				result.Add(new Printer.InkCartridge { Color = Printer.InkColor.Cyan, State = Printer.InkState.Unknown, Remaining = 0 });
				result.Add(new Printer.InkCartridge { Color = Printer.InkColor.Magenta, State = Printer.InkState.Unknown, Remaining = 0 });
				result.Add(new Printer.InkCartridge { Color = Printer.InkColor.Yellow, State = Printer.InkState.Unknown, Remaining = 0 });
				result.Add(new Printer.InkCartridge { Color = Printer.InkColor.Black, State = Printer.InkState.Unknown, Remaining = 0 });
				result.Add(new Printer.InkCartridge { Color = Printer.InkColor.LightCyan, State = Printer.InkState.Unknown, Remaining = 0 });
				result.Add(new Printer.InkCartridge { Color = Printer.InkColor.LightMagenta, State = Printer.InkState.Unknown, Remaining = 0 });
			}
			else
			{
				foreach (var i in in_ink)
				{
					result.Add(new Printer.InkCartridge
					{
						Color = SysToAppInkColor((KayakSeries.Header.Enum.PRIVARAInkColorID)i.eColor),
						State = SysToAppInkState((KayakSeries.Header.Enum.PRIVARAInkState)i.eInkStatus),
						Remaining = i.nRemain
					});
				}
			}
			return result;
		}

		private static Printer.InkColor SysToAppInkColor(KayakSeries.Header.Enum.PRIVARAInkColorID in_color)
		{
			switch (in_color)
			{
				case KayakSeries.Header.Enum.PRIVARAInkColorID.PRIVARAInkColorID_Cyan: return Printer.InkColor.Cyan;
				case KayakSeries.Header.Enum.PRIVARAInkColorID.PRIVARAInkColorID_Magenta: return Printer.InkColor.Magenta;
				case KayakSeries.Header.Enum.PRIVARAInkColorID.PRIVARAInkColorID_Yellow: return Printer.InkColor.Yellow;
				case KayakSeries.Header.Enum.PRIVARAInkColorID.PRIVARAInkColorID_Black: return Printer.InkColor.Black;
				// The LightBlue ink has no app colour, so it shows as Undefined.
				case KayakSeries.Header.Enum.PRIVARAInkColorID.PRIVARAInkColorID_LightBlue: return Printer.InkColor.Undefined;
				case KayakSeries.Header.Enum.PRIVARAInkColorID.PRIVARAInkColorID_LightCyan: return Printer.InkColor.LightCyan;
				case KayakSeries.Header.Enum.PRIVARAInkColorID.PRIVARAInkColorID_LightMagenta: return Printer.InkColor.LightMagenta;
				default: return Printer.InkColor.Undefined;
			}
		}

		private static Printer.InkState SysToAppInkState(KayakSeries.Header.Enum.PRIVARAInkState in_state)
		{
			switch (in_state)
			{
				case KayakSeries.Header.Enum.PRIVARAInkState.PRIVARAInkState_Normal: return Printer.InkState.Normal;
				case KayakSeries.Header.Enum.PRIVARAInkState.PRIVARAInkState_InkLow: return Printer.InkState.Low;
				case KayakSeries.Header.Enum.PRIVARAInkState.PRIVARAInkState_InkEnd: return Printer.InkState.End;
				case KayakSeries.Header.Enum.PRIVARAInkState.PRIVARAInkState_NotExists: return Printer.InkState.NotExists;
				default: return Printer.InkState.Unknown;
			}
		}

		#endregion
	}
}

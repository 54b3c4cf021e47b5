/*
 * Wraps a ManagedPicSDK instance with queries and settings for one named printer. Each public
 * method first opens the printer through OpenSDK, which sets margins to none and turns trim mode
 * and extended colour management off. Later calls act on the settings the SDK instance holds at
 * that point, so a media change made before GetRange shapes the range it returns. Failed SDK
 * results are turned into fallbacks: an unbounded length range, a zero margin, a DevMode without
 * memory, or null lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PRIVARA.OrderController.PIC;
using PRIVARA.OrderController.PrinterInterface.Utilities.PIC;

namespace PRIVARA.OrderController.PrinterInterface.Printers.Clipper
{
    using Error = PRIVARA.OrderController.PIC.Error;
	internal static class ManagedPicSDKExtensions
	{
		public static Tuple<long, long> GetPaperLengthRange(this ManagedPicSDK in_sdk, string in_printerName)
		{
			PrinterSpecifies specifiers;
			var result = in_sdk.OpenSDK(in_printerName, out specifiers);

			if (result == Error.NONE)
			{
				var range = in_sdk.GetRange();

				if (range != null)
				{
					// Paper LongSize;
					if (range.PageData.Any(p => p.lValue == Page.PaperSizeInch))
					{
						var longPageData = range.PageData.FirstOrDefault(p => p.lValue == Page.PaperSizeInch).uOption.stData;

						// The first and third options of the PaperSizeInch entry become the lower
						// and upper bounds, in the same order as the fallback below. Each is
						// truncated after ToAppMMForPIC, so with a RATIO of 1 an option of 1275
						// gives 127.
						return Tuple.Create((long)longPageData.lOption1.ToAppMMForPIC(), (long)longPageData.lOption3.ToAppMMForPIC());
					}
				}
			}

			// Reached when opening fails, no range is returned or there is no PaperSizeInch entry,
			// leaving the length unconstrained.
			return Tuple.Create(long.MinValue, long.MaxValue);
		}

		public static Thickness GetBorderlessPrintMargin(this ManagedPicSDK in_sdk, string in_printerName)
		{
			PrinterSpecifies specifiers;
			var result = in_sdk.OpenSDK(in_printerName, out specifiers);

			if (result != Error.NONE)
			{
				return new Thickness();
			}
			return in_sdk.GetCurrentPrintMargin();
		}

		public static DevMode GetDevMode(this ManagedPicSDK in_sdk, string in_printerName, ClipperBPrintParameter in_param)
		{
			var result = in_sdk.SetPrintParameter(in_printerName, in_param);

			if (result == Error.NONE)
			{
				// The DevMode holds its own unmanaged copy of the SDK buffer, and the caller must
				// dispose of it; on failure its pointer stays IntPtr.Zero.
				return new DevMode(in_sdk.GetCurrentDevMode());
			}
			else
			{
				return new DevMode(null);
			}
		}

		#region RangeInf

		public static IEnumerable<RangeData<Media>> GetMediaList(this ManagedPicSDK in_sdk, string in_printerName)
		{
			PrinterSpecifies specifiers;
			var result = in_sdk.OpenSDK(in_printerName, out specifiers);

			// Get Media.
			if (result != Error.NONE)
			{
				return null;
			}

			// Get RangeInf.
			var range = in_sdk.GetRange();

			// Return.
			if (range == null)
			{
				return null;
			}

			// Array.Clone makes a shallow copy, so callers can't replace entries in the SDK's own
			// array.
			return (RangeData<Media>[])range.MediaData.Clone();
		}

		public static IEnumerable<RangeData<Quality>> GetPrintQualityList(this ManagedPicSDK in_sdk, string in_printerName, Media in_media)
		{
			PrinterSpecifies specifiers;
			var result = in_sdk.OpenSDK(in_printerName, out specifiers);

			// Change Media.
			if (result != Error.NONE)
			{
				return null;
			}
			// The media is selected before GetRange so that the returned quality range is the one
			// for this media.
			result = in_sdk.ChangeMedia(in_media);
			if (result != Error.NONE)
			{
				return null;
			}

			// Get RangeInf.
			var range = in_sdk.GetRange();

			// Return.
			if (range == null)
			{
				return null;
			}

			return (RangeData<Quality>[])range.QualityData.Clone();
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Each setting starts from a fresh GetData so that it builds on the previous SetData; a
		/// null GetData skips that setting, and only the open result is returned.
		/// </summary>
		private static Error OpenSDK(this ManagedPicSDK in_sdk, string in_printerName, out PrinterSpecifies out_printerSpecifies)
		{
			// Open SDK
			var result = in_sdk.GetNamedPrinterSpecifies(in_printerName, out out_printerSpecifies);

			// *Initialize status after Open SDK.
			if (result == Error.NONE)
			{
				// Change a configuration of software.(Margins)
				var data = in_sdk.GetData();
				if (data != null)
				{
					data.stMargins.Merge(new Data<Margins>
					                     	{
					                     		lValue = Margins.NoMargins
					                     	});
					in_sdk.SetData(data);
				}

				// TrimMode
				data = in_sdk.GetData();
				if (data != null)
				{
					data.stTrimMode.Merge(new Data<TrimMode>
					                      	{
					                      		lValue = TrimMode.OFF
					                      	});
					in_sdk.SetData(data);
				}

				// ColorManagementEx
				data = in_sdk.GetData();
				if (data != null)
				{
					data.stColorManagementEx.Merge(new Data<ColorManagementEx>
					                               	{
					                               		lValue = ColorManagementEx.OFF
					                               	});
					in_sdk.SetData(data);
				}
			}
			return result;
		}

		private static Error SetPrintParameter(this ManagedPicSDK in_sdk, string in_printerName, ClipperBPrintParameter in_param)
		{
			// All entries for a surface share one SysSurface, so the first match gives the media
			// whatever its quality; for example, Surface 21 gives media 720.
			var media = (Media)ClipperBDef.Papers.FirstOrDefault(p => p.AppSurface == in_param.Surface).SysSurface;
			var paper = in_param.mmPaper.ToLongSize();
			// The quality needs both surface and level to match, since each surface has one entry
			// per level.
			var quality = (Quality)ClipperBDef.Papers.FirstOrDefault(p => p.AppSurface == in_param.Surface && p.AppPrintQuality == (Printer.PrintQualities)in_param.Quality).SysPrintQuality;

			PrinterSpecifies specifiers;
			Error result;

			// Open SDK
			result = in_sdk.OpenSDK(in_printerName, out specifiers);
			// The steps run as open, media, paper, quality, and the first non-zero result is
			// returned as it is.
			if (result != 0)
			{
				return result;
			}
			// Media
			result = in_sdk.ChangeMedia(media);
			if (result != 0)
			{
				return result;
			}
			// Paper 
			result = in_sdk.ChangePaper(paper);
			if (result != 0)
			{
				return result;
			}
			// Quality
			result = in_sdk.ChangePrintQuality(quality);
			if (result != 0)
			{
				return result;
			}

			return Error.NONE;
		}

		private static Error ChangeMedia(this ManagedPicSDK in_sdk, Media in_media)
		{
			var printerName = string.Empty;
			DataInf printerMode = null;

			var result = in_sdk.GetData(ref printerName, ref printerMode);
			if (result != Error.NONE)
			{
				return result;
			}

			// Merge Media.
			var media = printerMode.stMedia.Clone();
			media.lValue = in_media;
			printerMode.stMedia.Merge(media);

			return in_sdk.SetData(printerMode);
		}

		private static Error ChangePaper(this ManagedPicSDK in_sdk, LongSize in_paper)
		{
			var printerName = string.Empty;
			DataInf printerMode = null;

			var result = in_sdk.GetData(ref printerName, ref printerMode);
			if (result != Error.NONE)
			{
				return result;
			}

			// Merge Paper.
			var page = printerMode.stPage.Clone();
			// The paper is always set as a PaperSizeInch page, the entry that GetPaperLengthRange
			// reads its limits from.
			page.lValue = Page.PaperSizeInch;
			page.stPaperSize = in_paper;
			printerMode.stPage.Merge(page);

			return in_sdk.SetData(printerMode);
		}


		private static Error ChangePrintQuality(this ManagedPicSDK in_sdk, Quality in_quality)
		{
			var printerName = string.Empty;
			DataInf printerMode = null;

			var result = in_sdk.GetData(ref printerName, ref printerMode);
			if (result != Error.NONE)
			{
				return result;
			}

			// Merge Quality.
			var quality = printerMode.stQuality.Clone();
			quality.lValue = in_quality;
			printerMode.stQuality.Merge(quality);

			return in_sdk.SetData(printerMode);
		}
		#endregion
	}
}

/*
 * Converts an array of remaining ink amounts, indexed in SLD700.InkID order, into
 * Printer.InkCartridge records with the matching colour and the state Unknown. Positions for white
 * or with no named ID are dropped, so the result can be shorter than the input while keeping its
 * order.
 */
using System.Collections.Generic;

namespace PRIVARA.OrderController.PrinterInterface.Printers.Clipper
{
	internal static class InkIDExtensions
	{
		public static IEnumerable<Printer.InkCartridge> ToInkInfo(this int[] in_ink)
		{
			var inks = new List<Printer.InkCartridge>();

			for (int i = 0; i < in_ink.Length; ++i)
			{
				var ink = new Printer.InkCartridge
				          	{
				          		State = Printer.InkState.Unknown,
				          		Remaining = in_ink[i]
				          	};

				switch ((SLD700.InkID)i)
				{
					case SLD700.InkID.INK_YELLOW:
						ink.Color = Printer.InkColor.Yellow;
						break;

					case SLD700.InkID.INK_LIGHTCYAN:
						ink.Color = Printer.InkColor.LightCyan;
						break;

					case SLD700.InkID.INK_CYAN:
						ink.Color = Printer.InkColor.Cyan;
						break;

					case SLD700.InkID.INK_LIGHTMAGENTA:
						ink.Color = Printer.InkColor.LightMagenta;
						break;

					case SLD700.InkID.INK_BLACK:
						ink.Color = Printer.InkColor.Black;
						break;

					case SLD700.InkID.INK_MAGENTA:
						ink.Color = Printer.InkColor.Magenta;
						break;

					case SLD700.InkID.INK_WHITE:
					default:
						ink.Color = Printer.InkColor.Undefined;
						break;
				}

				// if Inkid = ffff, It isn't detected.
				if (ink.Color != Printer.InkColor.Undefined)
				{
					// An empty input array gives an empty list.
					inks.Add(ink);
				}

			}
			return inks;
		}
	}
}

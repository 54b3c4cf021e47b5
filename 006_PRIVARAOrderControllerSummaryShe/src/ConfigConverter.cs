/*
 * These are one-way WPF binding converters for the summary sheet, since every ConvertBack returns
 * Binding.DoNothing or unset values. They turn strings into visibility, a reception time into a
 * labelled short date and time, and item type codes into preset labels. They also turn size values
 * into display text and stored prices into taxed, rounded currency strings, both through the
 * shared Config adapter.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using PRIVARA.OrderController.DB;
using PRIVARA.OrderController.DB.Config;
using PRIVARA.OrderController.SummarySheet.Properties;

namespace PRIVARA.OrderController.SummarySheet {
	class VisibilityConverter : IValueConverter {
		public object Convert (object value, Type targetType, object parameter, CultureInfo culture) {
			// Only a non-empty string shows the element; null or any value that is not a string
			// collapses it.
			var strValue = value as string;
			if (string.IsNullOrEmpty (strValue))
				return Visibility.Collapsed;
			return Visibility.Visible;
		}

		public object ConvertBack (object value, Type targetType, object parameter, CultureInfo culture) {
			return Binding.DoNothing;
		}
	}

	class ReceptionTimeConverter : IValueConverter {
		public object Convert (object value, Type targetType, object parameter, CultureInfo culture) {
			// The direct cast throws unless the bound value is a DateTime; "g" is the culture's
			// short date plus short time, appended after the label.
			var datetimeValue = (DateTime)value;
			return string.Join (string.Empty, Resources.Str_MainWindow_Order_AcceptDate, datetimeValue.ToString ("g"));
		}

		public object ConvertBack (object value, Type targetType, object parameter, CultureInfo culture) {
			return Binding.DoNothing;
		}
	}

	class TypeConverter : IValueConverter {
		public object Convert (object value, Type targetType, object parameter, CultureInfo culture) {
			long longValue;
			// Matching on the value's text accepts boxed ints, longs or numeric strings alike;
			// non-numeric values pass through unchanged and unmatched numbers show as empty.
			if (long.TryParse (value.ToString (), out longValue)) {
				switch (longValue) {
				case (long)DBValue.ImagePrintType.Image:
					return Resources.Str_Com_Preset_Print;
				case (long)DBValue.ImagePrintType.Index:
					return Resources.Str_Com_Preset_Index;
				}
				if (longValue == OrderSheetCore.ItemType_Media)
					return Resources.Str_Com_Preset_Media;
				if (longValue == OrderSheetCore.ItemType_Total)
					return Resources.Str_Sum;
				return string.Empty;
			}
			return value;
		}

		public object ConvertBack (object value, Type targetType, object parameter, CultureInfo culture) {
			return Binding.DoNothing;
		}
	}

	class SizeConverter : IMultiValueConverter {
		enum ValuesIndex {
			PrintSize = 0,
			PaperSize,
			List
		}
		public object Convert (object[] values, Type targetType, object parameter, CultureInfo culture) {
			// Expects exactly three bound values in ValuesIndex order: print size, paper size,
			// then the standard size rows.
			if (values == null || values.Length != Enum.GetValues (typeof (ValuesIndex)).Length)
				return Binding.DoNothing;

			var printSize = ToDispSize (values[(int)ValuesIndex.PrintSize], values[(int)ValuesIndex.List] as IEnumerable<DataRow>);
			var paperSize = ToDispSize (values[(int)ValuesIndex.PaperSize], values[(int)ValuesIndex.List] as IEnumerable<DataRow>);
			// Equal sizes, or a missing paper size, show the print size alone; otherwise the paper
			// size follows in parentheses as print(paper).
			if (string.IsNullOrEmpty (paperSize) || printSize == paperSize)
				return printSize;
			return string.Format (@"{0}({1})", printSize, paperSize);
		}

		private string ToDispSize (object value, IEnumerable<DataRow> list) {
			if ((value == DependencyProperty.UnsetValue) || (list == null))
				return string.Empty;

			// The standard row whose InnerSize equals the value supplies its DispInch or DispMM
			// column in place of arithmetic.
			var stdSize = list.FirstOrDefault (l => (long)l[@"InnerSize"] == (long)value);
			switch (Config.Adapter.DisplayUnit) {
			case UnitType.inch:
				// With no standard row the value is divided by 25.4 and rounded half away from
				// zero, e.g. 254 gives 10 and 1283 (50.51) gives 51.
				var dispInch = (stdSize != null) ? (long)stdSize[@"DispInch"] : (long)Math.Round (long.Parse (value.ToString ()) / 25.4m, MidpointRounding.AwayFromZero);
				return Config.Adapter.ToDisplayPaperSize (dispInch);
			case UnitType.mm:
			default:
				var dispMM = (stdSize != null) ? (long)stdSize[@"DispMM"] : long.Parse (value.ToString ());
				return Config.Adapter.ToDisplayPaperSize (dispMM);
			}
		}

		/// <summary>
		/// Returns one UnsetValue per target, so nothing is written back to any source.
		/// </summary>
		public object[] ConvertBack (object value, Type[] targetTypes, object parameter, CultureInfo culture) {
			return Enumerable.Repeat ((object)DependencyProperty.UnsetValue, targetTypes.Length).ToArray ();
		}
	}

	class PriceConverter : IValueConverter {
		public object Convert (object value, Type targetType, object parameter, CultureInfo culture) {
			decimal priceValue;
			if (decimal.TryParse (value.ToString (), out priceValue)) {
				// Under exclusive tax the rate is a percent added on, e.g. 1000 at rate 8 becomes
				// 1080.
				if (Config.Adapter.TaxMethod == TaxMethodType.Exclusion)
					priceValue *= 1.0m + (decimal)Config.Adapter.TaxRate / 100.0m;
				// The amount is treated as hundredths of the currency unit: with 2 currency digits
				// the scale is 10^0, so rounding acts on the last cent; with 0 digits it is 10^-2,
				// so 1234 becomes 12.34 before rounding.
				var decimalDigits = 2 - culture.NumberFormat.CurrencyDecimalDigits;
				priceValue *= (decimal)Math.Pow (10.0, -1 * decimalDigits);
				// Rounding goes half away from zero and Truncate floors; Revaluation and any other
				// mode ceil, each to a whole number of the smallest shown unit.
				switch (Config.Adapter.TaxFraction) {
				case TaxFractionType.Rounding:
					priceValue = Math.Round (priceValue, MidpointRounding.AwayFromZero);
					break;
				case TaxFractionType.Truncate:
					priceValue = Math.Floor (priceValue);
					break;
				case TaxFractionType.Revaluation:
				default:
					priceValue = Math.Ceiling (priceValue);
					break;
				}
				// Dividing by 10^digits returns to whole currency units: with 2 digits 1234 gives
				// 12.34; with 0 digits 12.34 ceils to 13 in the default mode and stays 13.
				priceValue /= (decimal)Math.Pow (10.0, culture.NumberFormat.CurrencyDecimalDigits);
				return priceValue.ToString (Config.CurrencyStringFormat);
			}
			return value;
		}

		public object ConvertBack (object value, Type targetType, object parameter, CultureInfo culture) {
			return Binding.DoNothing;
		}
	}
}

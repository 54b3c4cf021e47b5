/*
 * Maps a skip-judgement option to a localized display string for a WPF binding, and converts one
 * way only.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using PRIVARA.OrderController.SummarySheet.Properties;
using JC = PRIVARA.OrderController.Judgement.JudgementController;

namespace PRIVARA.OrderController.Judgement
{
    [ValueConversion(typeof(JC.SkipJudgeOption), typeof(string))]
    public class SkipOptionsConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			try {
				// Parsing value.ToString() accepts both enum values and their names or numeric
				// strings; a null value throws here and is caught below.
				JC.SkipJudgeOption skipOption = (JC.SkipJudgeOption)Enum.Parse(typeof(JC.SkipJudgeOption), value.ToString());
				switch (skipOption) {
					case JC.SkipJudgeOption.None:
						return Resources.Str_Com_Preset_NothingName;

					case JC.SkipJudgeOption.ApplyNextPage:
						return Resources.Str_JudgeDialog_HoldNextPage;

					case JC.SkipJudgeOption.SkipAllJudge:
						return Resources.Str_JudgeDialog_HoldAllPage;

					// A number outside the defined members still parses and lands here, so it is
					// logged like any other failure.
					default:
						throw new Exception(string.Format("Unexpected value.(JudgementController.SkipJudgeOption[{0}]",
						                                  skipOption));
				}
			} catch (Exception ex) {
				System.Diagnostics.Trace.WriteLine(ex);
			}

			// On any failure the input is returned unchanged.
			return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// UnsetValue tells the binding there is nothing to write back to the source.
			return DependencyProperty.UnsetValue;
		}
	}
}

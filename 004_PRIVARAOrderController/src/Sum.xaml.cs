/*
 * Drives the sales summary window and offers static helpers for the configured summary period, the
 * total print count and the price of one order. Each query runs through an OrderDBAccessor whose
 * SQL definitions come from the sum file under App.Current.SQLFolder, keyed by SumSQL member
 * names. The window flow is Window_Loaded, then InitSummaryPeriod, then UpdateSummary, which
 * queries raw rows, collapses them in Excise per preset and print type with the configured
 * rounding, binds them to the grid and fills the totals. The export button writes the grid rows to
 * a tab-separated UTF-16 file. Two value converters for frame counts and paper lengths sit
 * alongside.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using PRIVARA.OrderController.DB;
using PRIVARA.OrderController.DB.Config;
using PRIVARA.OrderController.SumExtensions;
using PRIVARA.OrderController.Judgement;

namespace PRIVARA.OrderController
{
	/// <summary>
	/// Two-way converter between a frame count pair and "x,y" text; x=3, y=2 shows as "3,2" and
	/// "3,2" parses back to the same pair.
	/// </summary>
	[ValueConversion(typeof(ConfigTableAdapter.SJudgeFrameNum), typeof(int))]
	public class JudgeFrameNumConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Any other input, null included, yields no converted value.
			if (!(value is ConfigTableAdapter.SJudgeFrameNum))
			{
				return DependencyProperty.UnsetValue;//nullを返すとバインドされない
			}

			ConfigTableAdapter.SJudgeFrameNum frameNum = (ConfigTableAdapter.SJudgeFrameNum)value;
			return string.Format("{0},{1}", frameNum.x, frameNum.y);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// "3,2,1" parses as x=3, y=2 because fields after the second are ignored; a single
			// field or non-numeric text throws inside the try below.
			string[] nums = value.ToString().Split(',');
			ConfigTableAdapter.SJudgeFrameNum frameNum;
			try
			{
				frameNum = new ConfigTableAdapter.SJudgeFrameNum();
				frameNum.x = int.Parse(nums[0]);
				frameNum.y = int.Parse(nums[1]);
			}
			catch (System.Exception)
			{
				return DependencyProperty.UnsetValue;//nullを返すとバインドされないErrorがTraceに出るのでUnsetValueを返す
			}
			return frameNum;
		}
	}

	public partial class Sum : OwnerWindowPlacement
	{
		/// <summary>
		/// Joins the fields of each export line; text fields and header cells are additionally
		/// wrapped in double quotes.
		/// </summary>
		private const string _exportSeparator = "\t";
		/// <summary>
		/// For a culture with two currency decimal digits this becomes "C2"; it is computed once
		/// when the type is initialised.
		/// </summary>
		public static readonly string _currencyStringFormat = string.Format("C{0}", NumberFormatInfo.CurrentInfo.CurrencyDecimalDigits);
		/// <summary>
		/// Built with useUserOverride false, so the rounding helpers use the culture's standard
		/// currency decimal digits rather than user-customised settings.
		/// </summary>
		private static CultureInfo _defaultCI = new CultureInfo(System.Threading.Thread.CurrentThread.CurrentCulture.IetfLanguageTag, false);

		/// <summary>
		/// Used only by the instance methods; its SQLDefFile is set in Window_Loaded, so
		/// UpdateSummary must not run earlier.
		/// </summary>
		private OrderDBAccessor _db = new OrderDBAccessor();
		//SQLファイルの検索はAppConfig.SQLFolderの下に限定しているのでバイナリにリソース埋め込みせずこの設定でよい
		private const string SQLFile = "OrderController.sum.xml";
		private IList<SummaryMethod> _methodList;

		/// <summary>
		/// Slot positions in the export line array; the grid's column order must match these for
		/// headers to line up with values, and ItemNum equals the count of the other members.
		/// </summary>
		private enum ExportItem
		{
			No,
			PresetName,
			ServiceName,
			PaperType,
			PaperSize,
			PaperLength,
			Copies,
			UnitPrice,
			Sales,
			ItemNum
		}

		public Sum()
		{
			InitializeComponent();

			// List order is the combo box display order; the MethodType of the selected entry
			// picks the query in UpdateSummary.
			_methodList = new List<SummaryMethod>() {
				new SummaryMethod(MethodType.All, SummarySheet.Properties.Resources.Str_Sum_AllService),
				new SummaryMethod(MethodType.Print, SummarySheet.Properties.Resources.Str_Com_Preset_Print),
				new SummaryMethod(MethodType.Index, SummarySheet.Properties.Resources.Str_Com_Preset_Index),
				new SummaryMethod(MethodType.Media, SummarySheet.Properties.Resources.Str_Com_Preset_Media)
			};
		}

		/// <summary>
		/// Counts over the configured period from GetSummaryPeriod, not the window's date pickers,
		/// and returns 0 unless the query yields exactly one row.
		/// </summary>
		public static Int64 GetTotalPrintCount()
		{
			DateTime summaryStart;
			DateTime summaryEnd;

			GetSummaryPeriod(out summaryStart, out summaryEnd);
			
			OrderDBAccessor db = new OrderDBAccessor();
			// Static callers get their own accessor, so this works without the window being open.
			db.SQLDefFile = Path.Combine(App.Current.SQLFolder, SQLFile);

			object[] conds = { summaryStart, summaryEnd };
			DataView totalCountDV = db.Execute(SumSQL.TotalPrintCount.ToString(), conds) as DataView;
			
			long totalCount = 0;
			if (null != totalCountDV)
			{
				if (1 == totalCountDV.Table.Rows.Count)
				{
					// The unboxing cast requires TOTAL_NUM to come back as Int64.
					totalCount = (long)(totalCountDV.Table.Rows[0]["TOTAL_NUM"]);
				}
			}

			return totalCount;
		}

		/// <summary>
		/// Daily gives today 00:00:00 to 23:59:59; otherwise a period starts on SumPeriodDay,
		/// clamped to the month's length, and ends one second before the next start.
		/// </summary>
		public static void GetSummaryPeriod(out DateTime out_start, out DateTime out_end)
		{
			DateTime today = DateTime.Today;

			if (SumPeriodType.Daily == App.Current.AppConfig.SumPeriod)
			{
				out_start = today;
				out_end = today + new TimeSpan(23, 59, 59);
				return;
			}

			int thisYear = today.Year;
			int thisMonth = today.Month;
			// With SumPeriodDay 31 in a 28-day February, the start day becomes the 28th.
			int month_day = Math.Min((int)App.Current.AppConfig.SumPeriodDay, DateTime.DaysInMonth(thisYear, thisMonth));
			DateTime this_start = new DateTime(thisYear, thisMonth, month_day);

			// Before this month's start day the current period began in an earlier month. Monthly
			// example with day 20 and today 5 March: start 20 February, end 19 March 23:59:59.
			if (today < this_start)
			{
				if (SumPeriodType.ByMonth == App.Current.AppConfig.SumPeriod)
				{
					DateTime last_start = this_start.AddMonths(-1);
					int last_day = Math.Min((int)App.Current.AppConfig.SumPeriodDay, DateTime.DaysInMonth(last_start.Year, last_start.Month));
					out_start = new DateTime(last_start.Year, last_start.Month, last_day);
				}
				else
				{
					// Yearly periods use the same month a year earlier. Day 20 and today 5 March
					// 2024 give 20 March 2023 to 19 March 2024 23:59:59.
					int last_day = Math.Min((int)App.Current.AppConfig.SumPeriodDay, DateTime.DaysInMonth(thisYear - 1, thisMonth));
					out_start = new DateTime(thisYear - 1, thisMonth, last_day);
				}
			}
			else
			{
				out_start = this_start;
			}

			DateTime c;
			if (SumPeriodType.ByMonth == App.Current.AppConfig.SumPeriod)
			{
				c = out_start.AddMonths(+1);
			}
			else
			{
				c = out_start.AddYears(+1);
			}

			// The end day is clamped again, because AddMonths or AddYears keeps the start day,
			// which may have been clamped in a shorter month.
			int day = Math.Min((int)App.Current.AppConfig.SumPeriodDay, DateTime.DaysInMonth(c.Year, c.Month));
			out_end = new DateTime(c.Year, c.Month, day).AddSeconds(-1);
		}

		/// <summary>
		/// Adds the print, index and media prices of the single result row, adds tax when it is
		/// configured as exclusive, then rounds. At 8% with zero currency digits, 455 becomes
		/// 491.4, which rounds to 491 or up to 492.
		/// </summary>
		public static double GetOrderPrice(long in_orderID)
		{
			OrderDBAccessor db = new OrderDBAccessor();
			db.SQLDefFile = Path.Combine(App.Current.SQLFolder, SQLFile);

			DataView summary = db.Execute(SumSQL.OrderPrice.ToString(), new object[] { in_orderID }) as DataView;
			double orderPrice = 0;
			if (null != summary)
			{
				if (1 == summary.Table.Rows.Count)
				{
					orderPrice = (double)summary.Table.Rows[0]["PRINT_PRICE"];
					orderPrice += (double)summary.Table.Rows[0]["INDEX_PRICE"];
					orderPrice += (double)summary.Table.Rows[0]["MEDIA_PRICE"];
				}
			}

			if (TaxMethodType.Exclusion == App.Current.AppConfig.TaxMethod)
			{
				orderPrice *= (1.0 + (App.Current.AppConfig.TaxRate / 100.0));
			}

			RoundingDelegate rounding = GetRounding();
			orderPrice = rounding(orderPrice);

			return orderPrice;
		}
		
		/// <summary>
		/// Pairs a query kind with its display text for the combo box.
		/// </summary>
		private class SummaryMethod
		{
			public MethodType Type { get; set; }
			public string Name { get; set; }

			public SummaryMethod(MethodType in_type, string in_name)
			{
				this.Type = in_type;
				this.Name = in_name;
			}
		}

		private enum MethodType
		{
			All,
			Print,
			Index,
			Media
		}

		/// <summary>
		/// The dates are assigned before the handlers are attached, so these assignments do not
		/// each trigger a query; Window_Loaded runs UpdateSummary once afterwards.
		/// </summary>
		private void InitSummaryPeriod()
		{
			DateTime summaryStart;
			DateTime summaryEnd;

			GetSummaryPeriod(out summaryStart, out summaryEnd);

			this.datePickerStart.SelectedDate = summaryStart.Date;
			this.datePickerEnd.SelectedDate = summaryEnd.Date;

			this.datePickerStart.SelectedDateChanged += datePickerStartEnd_SelectedDateChanged;
			this.datePickerEnd.SelectedDateChanged += datePickerStartEnd_SelectedDateChanged;
		}

		/// <summary>
		/// Member names are the lookup keys in the SQL definition file via ToString, so renaming a
		/// member changes which query runs.
		/// </summary>
		private enum SumSQL
		{
			CompTimeSpan,
			TaxExclusivePrint,
			TaxExclusiveIndex,
			TaxExclusiveMedia,
			TaxExclusiveAll,
			TaxInclusivePrint,
			TaxInclusiveIndex,
			TaxInclusiveMedia,
			TaxInclusiveAll,
			TotalPrintCount,
			OrderPrice
		}

		private void UpdateSummary()
		{
			// 税の計算方法
			string taxCoefficient;
			if (TaxMethodType.Exclusion == App.Current.AppConfig.TaxMethod)
			{
				// A tax rate of 8 gives "1.0800"; inclusive pricing passes "1.0", so only the
				// TaxExclusive queries are needed here.
				taxCoefficient = string.Format("{0:F4}", 1 + (decimal)App.Current.AppConfig.TaxRate / 100);
			}
			else
			{
				taxCoefficient = "1.0";
			}

			object[] conds = null;
			SumSQL summarySQL;
			DateTime? startTime;
			DateTime? endTime;
			switch ((this.cmbSummaryMethod.SelectedItem as SummaryMethod).Type)
			{
				case MethodType.All:
					startTime = datePickerStart.SelectedDate;
					// Extends the picked end date to 23:59:59 so the whole last day is included;
					// with no date picked the lifted addition yields null.
					endTime = datePickerEnd.SelectedDate + new TimeSpan(23, 59, 59);
					// One (coefficient, coefficient, start, end) block for each of the three
					// services, matching the placeholders of the combined query.
					conds = new object[] { taxCoefficient, taxCoefficient, startTime, endTime, taxCoefficient, taxCoefficient, startTime, endTime, taxCoefficient, taxCoefficient, startTime, endTime };
					summarySQL = SumSQL.TaxExclusiveAll;
					break;
				case MethodType.Print:
					startTime = datePickerStart.SelectedDate;
					endTime = datePickerEnd.SelectedDate + new TimeSpan(23, 59, 59);
					conds = new object[] { taxCoefficient, taxCoefficient, startTime, endTime };
					summarySQL = SumSQL.TaxExclusivePrint;
					break;
				case MethodType.Index:
					startTime = datePickerStart.SelectedDate;
					endTime = datePickerEnd.SelectedDate + new TimeSpan(23, 59, 59);
					conds = new object[] { taxCoefficient, taxCoefficient, startTime, endTime };
					summarySQL = SumSQL.TaxExclusiveIndex;
					break;
				case MethodType.Media:
					startTime = datePickerStart.SelectedDate;
					endTime = datePickerEnd.SelectedDate + new TimeSpan(23, 59, 59);
					conds = new object[] { taxCoefficient, taxCoefficient, startTime, endTime };
					summarySQL = SumSQL.TaxExclusiveMedia;
					break;
				// Unknown kinds fall back to the all-services query.
				default:
					startTime = datePickerStart.SelectedDate;
					endTime = datePickerEnd.SelectedDate + new TimeSpan(23, 59, 59);
					conds = new object[] { taxCoefficient, taxCoefficient, startTime, endTime, taxCoefficient, taxCoefficient, startTime, endTime, taxCoefficient, taxCoefficient, startTime, endTime };
					summarySQL = SumSQL.TaxExclusiveAll;
					break;
			}
			
			// The collapsed view, not the raw rows, feeds both the grid and the totals.
			DataView summary = Excise(this._db.Execute(summarySQL.ToString(), conds) as DataView);

			this.grdSummary.ItemsSource = summary;
			UpdateTotalSummary(summary);
		}

		/// <summary>
		/// Produces one row per distinct PRESET_ID and PRINT_TYPE, sorted by both. TOTAL_NUM is
		/// summed, TOTAL_PRICE is summed after rounding each row, and PRICE and the other columns
		/// come from the group's first row.
		/// </summary>
		private DataView Excise(DataView in_summary)
		{
			DataTable exciseTable = new DataTable();
			foreach (DataColumn column in in_summary.Table.Columns)
			{
				// Dropping ORDER_ID, compared case-insensitively, is what lets per-order rows
				// merge into one per preset.
				if (string.Compare(column.ColumnName, "ORDER_ID", true) != 0)
				{
					DataColumn newColumn = new DataColumn();
					newColumn.DataType = column.DataType;
					newColumn.ColumnName = column.ColumnName;
					newColumn.ReadOnly = column.ReadOnly;
					newColumn.Unique = column.Unique;
					exciseTable.Columns.Add(newColumn);
				}
			}

			RoundingDelegate rounding = GetRounding();
			
			// Grouping relies on PortableKey's Equals and GetHashCode; PRESET_ID and PRINT_TYPE
			// must be Int64.
			var presetGroups = from row in in_summary.Table.Rows.Cast<DataRow>() group row by new PortableKey() { PresetID = (long)row["PRESET_ID"], PrintType = (long)row["PRINT_TYPE"] } into presetGroup orderby presetGroup.Key.PresetID, presetGroup.Key.PrintType select presetGroup;
			foreach (var presetGroup in presetGroups)
			{
				DataRow newRow = exciseTable.NewRow();

				foreach (DataColumn column in exciseTable.Columns)
				{
					if (string.Compare(column.ColumnName, "TOTAL_NUM", true) == 0)
					{
						double totalNum = 0;
						foreach (DataRow row in presetGroup)
						{
							totalNum += (double)row[column.ColumnName];
						}
						newRow[column] = totalNum;
					}
					else if (string.Compare(column.ColumnName, "TOTAL_PRICE", true) == 0)
					{
						double totalPrice = 0;
						foreach (DataRow row in presetGroup)
						{
							// Rounding each row before summing means prices of 10.004 and 20.006
							// at two digits total 30.01, not the rounded sum 30.01 reached another
							// way; rounding order can change the total.
							totalPrice += rounding((double)row[column.ColumnName]);
						}
						newRow[column] = totalPrice;
					}
					else if (string.Compare(column.ColumnName, "PRICE", true) == 0)
					{
						// Only the first row is read, so every row in the group is expected to
						// share one unit price.
						foreach (DataRow row in presetGroup)
						{
							newRow[column] = (double)row[column.ColumnName];
							break;
						}
					}
					else
					{
						foreach (DataRow row in presetGroup)
						{
							newRow[column] = row[column.ColumnName];
							break;
						}
					}
				}

				exciseTable.Rows.Add(newRow);
			}
			
			return new DataView(exciseTable);
		}

		/// <summary>
		/// Value-equality key for grouping. The hash joins the digits, so (1,23) and (12,3) share a
		/// hash, and Equals tells them apart.
		/// </summary>
		private class PortableKey
		{
			public long PresetID { get; set; }
			public long PrintType { get; set; }

			public override bool Equals(object obj)
			{
				PortableKey right = (PortableKey)obj;
				return (right.PresetID == PresetID && right.PrintType == PrintType);
			}

			public override int GetHashCode()
			{
				string str = string.Format("{0}{1}", PresetID, PrintType);
				return str.GetHashCode();
			}

			public override string ToString()
			{
				return string.Format("{0} {1}", PresetID, PrintType);
			}
		}

		private delegate double RoundingDelegate(double in_value);

		/// <summary>
		/// Maps the configured tax fraction mode to a rounding function; unrecognised modes use
		/// half-away-from-zero rounding.
		/// </summary>
		private static RoundingDelegate GetRounding()
		{
			RoundingDelegate rounding = null;
			switch (App.Current.AppConfig.TaxFraction)
			{
				case TaxFractionType.Rounding:
					rounding = new RoundingDelegate(RoundOff);
					break;
				case TaxFractionType.Truncate:
					rounding = new RoundingDelegate(RoundDown);
					break;
				case TaxFractionType.Revaluation:
					rounding = new RoundingDelegate(RoundOut);
					break;
				default:
					rounding = new RoundingDelegate(RoundOff);
					break;
			}
			return rounding;
		}

		private static double RoundOff(double in_value)
		{
			// With zero currency digits, 2.5 becomes 3 and -2.5 becomes -3.
			return Math.Round(in_value, _defaultCI.NumberFormat.CurrencyDecimalDigits, MidpointRounding.AwayFromZero);
		}

		private static double RoundOut(double in_value)
		{
			// With two digits, 1.231 scales to 123.1, ceils to 124 and returns 1.24; -1.239 gives
			// -1.23, because ceiling moves toward positive infinity.
			decimal y = (decimal)Math.Pow(10, _defaultCI.NumberFormat.CurrencyDecimalDigits);
			return (double)(Math.Ceiling((decimal)in_value * y) / y);
		}

		private static double RoundDown(double in_value)
		{
			decimal y = (decimal)Math.Pow(10, _defaultCI.NumberFormat.CurrencyDecimalDigits);
			// With two digits, 1.239 gives 1.23 and -1.231 gives -1.24.
			return (double)(Math.Floor((decimal)in_value * y) / y);
		}

		/// <summary>
		/// PRINT_TYPE 0 and 1 count as print copies and every other type as media copies; sales add
		/// up the already rounded group totals.
		/// </summary>
		private void UpdateTotalSummary(DataView in_summary)
		{
			double printTotalCount = 0;
			double mediaTotalCount = 0;
			double totalSales = 0;

			foreach (DataRow row in in_summary.Table.Rows)
			{
				Int64 printType = (Int64)row["PRINT_TYPE"];
				if (0 == printType || 1 == printType)
				{
					printTotalCount += (double)row["TOTAL_NUM"];
				}
				else
				{
					mediaTotalCount += (double)row["TOTAL_NUM"];
				}

				totalSales += (double)row["TOTAL_PRICE"];
			}

			this.tbxTotalPrintCopies.Text = string.Format("{0:F0}", printTotalCount);
			this.tbxTotalMediaCopies.Text = string.Format("{0:F0}", mediaTotalCount);
			this.tbxTotalSales.Text = string.Format("{0:C}", totalSales);
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			this._db.SQLDefFile = Path.Combine(App.Current.SQLFolder, SQLFile);

			this.cmbSummaryMethod.ItemsSource = this._methodList;
			// Without this, WPF bindings format numbers and currency as en-US regardless of the
			// thread culture.
			this.Language = System.Windows.Markup.XmlLanguage.GetLanguage(System.Threading.Thread.CurrentThread.CurrentCulture.IetfLanguageTag);
			InitSummaryPeriod();
			UpdateSummary();
		}

		#region event handler

		private void cmbMethod_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Skips the query while either date is still unset.
			if (null == this.datePickerStart.SelectedDate || null == this.datePickerEnd.SelectedDate)
			{
				return;
			}

			UpdateSummary();
		}

		private void btnExport_Click(object sender, RoutedEventArgs e)
		{
			System.Windows.Forms.SaveFileDialog sd = new System.Windows.Forms.SaveFileDialog();
            sd.DefaultExt = "csv";
            sd.Filter = string.Format("{0}(*.csv)|*.csv", SummarySheet.Properties.Resources.Str_Sum_Filter_ExportFile);
			if (System.Windows.Forms.DialogResult.OK != sd.ShowDialog())
			{
				return;
			}

			try
			{
				// Encoding.Unicode writes UTF-16 with a byte order mark, and the file is
				// overwritten rather than appended.
				using (StreamWriter writer = new StreamWriter(sd.FileName, false, Encoding.Unicode))//Excelでフィールド値内にカンマを含むとおかしくなるのでタブ区切りにしました。
				{
					//カンマ区切りではExcelでダブルクォーテーション文字が化けるので仕方なく毎回判定コードを記述
					PrintTypeConverter printTypeConverter = new PrintTypeConverter();
					PaperDispSizeConverter paperDispSizeConverter = new PaperDispSizeConverter();
					PaperDispLengthConverter paperDispLengthConverter = new PaperDispLengthConverter();

					// The header row uses the grid's column headers; each data row then overwrites
					// the slots named by ExportItem.
					string[] items = new string[this.grdSummary.Columns.Count];
					for (int columnIdx = 0; columnIdx < this.grdSummary.Columns.Count; ++columnIdx)
					{
						items[columnIdx] = string.Format("\"{0}\"", this.grdSummary.Columns[columnIdx].Header.ToString());
					}
					writer.WriteLine(string.Join(_exportSeparator, items));

					// Rows are written in the order the grid currently shows them.
					foreach (DataRowView row in this.grdSummary.Items)
					{
						items[(int)ExportItem.No] = row["PRESET_ID"].ToString();
						items[(int)ExportItem.PresetName] = string.Format("\"{0}\"", row["PRESET_NAME"].ToString());
						items[(int)ExportItem.ServiceName] = string.Format("\"{0}\"", printTypeConverter.Convert(row["PRINT_TYPE"], row["PRINT_TYPE"].GetType(), null, CultureInfo.CurrentCulture) as string);
						items[(int)ExportItem.PaperType] = string.Format("\"{0}\"", row["PAPER_TYPE_NAME"].ToString());//紙種、用紙名はカンマ値が入る可能性あり
						// Paper size and length are written unquoted, using the converters'
						// display helpers.
						items[(int)ExportItem.PaperSize] = paperDispSizeConverter.GetDisplayWidth(row);
						items[(int)ExportItem.PaperLength] = paperDispLengthConverter.GetDisplayLength(row);
						items[(int)ExportItem.Copies] = row["TOTAL_NUM"].ToString();
						items[(int)ExportItem.UnitPrice] = row["PRICE"].ToString();
						items[(int)ExportItem.Sales] = row["TOTAL_PRICE"].ToString();

						writer.WriteLine(string.Join(_exportSeparator, items));
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure to open or write the file is traced and reported; lines already
				// written stay in the file.
				Trace.WriteLine(ex);
				MessageBox.Show(SummarySheet.Properties.Resources.Str_Msg_FailedExport, SummarySheet.Properties.Resources.Str_Com_Export, MessageBoxButton.OK, MessageBoxImage.Error);
				return;
			}
		}

		private void btnUpdate_Click(object sender, RoutedEventArgs e)
		{
			UpdateSummary();
		}

		private void HelpButton_Click(object sender, RoutedEventArgs e)
		{
			System.Windows.Forms.Help.ShowHelp(null, App.Current.HelpFile, System.Windows.Forms.HelpNavigator.Topic, "/html/doc_4_11.htm");
		}

		/// <summary>
		/// Attached only after InitSummaryPeriod sets the initial dates; any later change to either
		/// picker re-runs the query.
		/// </summary>
		private void datePickerStartEnd_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
		{
			UpdateSummary();
		}

		#endregion
	}

	/// <summary>
	/// Shows -1 as "-" and passes other lengths, and DBNull, to PaperLenConverter.
	/// </summary>
	[ValueConversion(typeof(long), typeof(string))]
	public class SumMmInchConverter : PaperLenConverter
	{
		public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			object ret = null;
			if (false == DBNull.Value.Equals(value))
			{
				long v = (long)value;
				if (-1 == v)
				{
					ret = "-";
				}
				else
				{
					ret = base.Convert(value, targetType, parameter, culture);
				}
			}
			else
			{
				ret = base.Convert(value, targetType, parameter, culture);
			}

			return ret;
		}

		public override object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return base.ConvertBack(value, targetType, parameter, culture);
		}
	}
}

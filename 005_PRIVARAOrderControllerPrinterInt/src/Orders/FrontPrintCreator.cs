/*
 * Builds the WPF text for the date/time printed on the front surface. The DB record's date/time is
 * formatted with its own format string and drawn in the font from application settings. The size
 * is read from the config table in points and converted to pixels, and the colour also comes from
 * that table. The result is returned and kept in FrontPrint; null means hidden, no format, or
 * failure.
 */
#region Project's using
using PRIVARA.OrderController.DB.Config;
using PRIVARA.OrderController.Logging;
using PRIVARA.OrderController.PrinterInterface.Properties;
using static PRIVARA.OrderController.PrinterInterface.Utilities.Converters;
#endregion
#region C#'s using
using System;
using System.Windows.Media;
#endregion

namespace PRIVARA.OrderController.PrinterInterface.Orders
{


	/// <summary>表面印字文字列生成クラス</summary>
	internal class FrontPrintCreator
	{

		/// <summary>表面印字用文字列</summary>
		public FormattedText FrontPrint { get; private set; }


		/// <summary>表面印字文字列を生成する</summary>
		/// <param name="in_dbInfo">印字情報(DBから取得したもの)</param>
		public FormattedText Create(Image.FrontPrintInfo in_dbInfo)
		{
			// Any exception, such as one thrown by the config load or by an invalid format string,
			// is logged and turned into a null result, so callers must treat null as "nothing to
			// print".
			try
			{
				//---非表示または空ならnullを返す
				if (in_dbInfo.IsEnabled == false || String.IsNullOrEmpty(in_dbInfo.Format))
				{
					// Resetting the property keeps the text from an earlier call from outliving a
					// disabled or empty record.
					FrontPrint = null;
					return FrontPrint;
				}


				//---印字設定情報取得
				var tblConfig = new ConfigTableAdapter();
				// The config table is loaded on every call, before the size and colour are read
				// from it.
				tblConfig.Load();


				//---日時⇒文字列化
				var text = in_dbInfo.DateTime.ToString(in_dbInfo.Format);


				//---Typefaceオブジェクト作成
				var typeface = new Typeface(Settings.Default.FrontPrintFont);


				//---文字サイズ(ポイント)⇒文字サイズ(ピクセル)変換
				var size = Units.PtToPx(tblConfig.FrontPrintSize);


				//---文字色決定
				var foreground = new SolidColorBrush(tblConfig.FrontPrintColor);


				//---文字列オブジェクト作成
				FrontPrint = new FormattedText(
					text,
					System.Globalization.CultureInfo.CurrentCulture,
					System.Windows.FlowDirection.LeftToRight,
					typeface,
					size,
					foreground);
			}
			catch (Exception e)
			{
				// 例外を握りつぶして印字生成失敗(null)を返す
				FrontPrint = null;
				Log.OutputLog(LogLevel.Error, e);
			}
			return FrontPrint;
		}
	}

}

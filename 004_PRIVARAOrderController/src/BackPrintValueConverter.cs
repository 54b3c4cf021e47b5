/*
 * Turns a stored back-print string, a list of element numbers, into a comma-separated list of
 * localized labels for display. Each token is parsed as an integer, cast to BackPrintElement and
 * looked up in the SummarySheet resources. Tokens that match no handled member are dropped, and
 * conversion back is not supported.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using PRIVARA.OrderController.Properties;
using PRIVARA.OrderController.SummarySheet.Properties;
using PRIVARA.OrderController.DB;
using PRIVARA.OrderController.DB.Config;
namespace PRIVARA.OrderController
{
    /// <summary>
    /// DBに保存されているBackPrintの文字列を
    /// UIに表示する文字列に変換する
    /// </summary>
    [ValueConversion( typeof( string ), typeof( string ) )]
    public class
    BackPrintValueConverter : IValueConverter
    {
        /// <summary>
        /// IValueConverter.Convert<para/>
        /// DBに保存されているBackPrintの文字列を
        /// UIに表示する文字列に変換
        /// </summary>
        public object
        Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            List<string> list = new List<string>();
            string stringdata = value as string;
            // A null or non-string input gives an empty label rather than an exception.
            if( stringdata == null ) return string.Empty;
            // Commas and spaces both separate tokens, and empty pieces are removed, so " ,2,,5 "
            // yields just "2" and "5".
            string[] array = stringdata.Split( new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries );
            foreach( string s in array )
            {
                int ival = 0;
                // The parse result is ignored, so a non-numeric token leaves ival at 0 and is
                // treated as the element whose numeric value is 0, if there is one.
                int.TryParse( s, out ival );
                PRIVARA.OrderController.DB.Config.BackPrintElement def =
                (PRIVARA.OrderController.DB.Config.BackPrintElement)ival;

                // The stored order and any duplicates are kept, so a repeated number shows its
                // label twice.
                switch( def )
                {
                case BackPrintElement.OrderID:
                    list.Add( SummarySheet.Properties.Resources.Str_Setup_BackPrint_OrderID );
                    break;
                case BackPrintElement.Filename:
                    list.Add( SummarySheet.Properties.Resources.Str_Setup_BackPrint_FileName );
                    break;
                case BackPrintElement.IndexNo:
                    list.Add( SummarySheet.Properties.Resources.Str_Setup_BackPrint_ContactID );
                    break;
                case BackPrintElement.ColorCollection:
                    list.Add( SummarySheet.Properties.Resources.Str_Setup_BackPrint_CorrectInfo );
                    break;
                case BackPrintElement.CustomString:
                    list.Add( SummarySheet.Properties.Resources.Str_Setup_BackPrint_Custom );
                    break;
                case BackPrintElement.OrderComment:
                    list.Add( SummarySheet.Properties.Resources.Str_Com_Order_Comment );
                    break;
                case BackPrintElement.PictureComment:
                    list.Add( SummarySheet.Properties.Resources.Str_Setup_BackPrint_ExifInfo );
                    break;
                case BackPrintElement.PrintCollection:
                    list.Add( SummarySheet.Properties.Resources.Str_Setup_BackPrint_CorrectInfo2 );
                    break;
                case BackPrintElement.DPOFSetting:
                    list.Add( SummarySheet.Properties.Resources.Str_Setup_BackPrint_DpofSetting );
                    break;
                // Numbers outside the handled members add nothing, so unknown values simply do not
                // appear in the text.
                default:
                    break;
                }
            }
            // Labels are joined with a comma and a space, and if no token was recognised the
            // result is an empty string.
            return string.Join( ", ", list );
        }

        /// <summary>
        /// IValueConverter.ConvertBack
        /// </summary>
        public object
        ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            // The display text cannot be parsed back into stored numbers, so only one-way bindings
            // are supported.
            throw new NotSupportedException();
        }
    }
}

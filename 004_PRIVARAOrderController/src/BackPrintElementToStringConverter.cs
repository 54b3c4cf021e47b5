/*
 * Maps one BackPrintElement value to its localized label from the SummarySheet resources for
 * display through WPF bindings. Conversion is one-way, and any input that is not one of the
 * handled enum members yields an empty string rather than an error.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows.Data;
using PRIVARA.OrderController.Properties;
using PRIVARA.OrderController.SummarySheet.Properties;
using PRIVARA.OrderController.DB;
using PRIVARA.OrderController.DB.Config;
namespace PRIVARA.OrderController
{
    /// <summary>
    /// 背面印字項目のEnumを文字列に変更するコンバーター
    /// </summary>
    [ValueConversion( typeof( BackPrintElement ), typeof( string ) )]
    public class
    BackPrintElementToStringConverter : IValueConverter
    {
        /// <summary>
        /// IValueConverter.Convert<para/>
        /// 背面印字項目のEnumを文字列に変更して返す
        /// </summary>
        public object
        Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            // Empty is the fallback: it is kept when the value is an enum member with no matching
            // case below, and it is restored if the cast fails.
            string result = string.Empty;
            try
            {
                // This is an unboxing cast, so a null or a boxed value of another type throws here
                // and lands in the catch, which gives an empty label.
                BackPrintElement type = (BackPrintElement)value;
                switch( type )
                {
                case BackPrintElement.OrderID:
                    result = SummarySheet.Properties.Resources.Str_Setup_BackPrint_OrderID;
                    break;
                case BackPrintElement.Filename:
                    result = SummarySheet.Properties.Resources.Str_Setup_BackPrint_FileName;
                    break;
                case BackPrintElement.IndexNo:
                    // Each case reads one resource string, and the resource name does not always
                    // echo the enum member; IndexNo, for example, reads the ContactID entry.
                    result = SummarySheet.Properties.Resources.Str_Setup_BackPrint_ContactID;
                    break;
                case BackPrintElement.ColorCollection:
                    result = SummarySheet.Properties.Resources.Str_Setup_BackPrint_CorrectInfo;
                    break;
                case BackPrintElement.CustomString:
                    result = SummarySheet.Properties.Resources.Str_Setup_BackPrint_Custom;
                    break;
                case BackPrintElement.OrderComment:
                    result = SummarySheet.Properties.Resources.Str_Com_Order_Comment;
                    break;
                case BackPrintElement.PictureComment:
                    result = SummarySheet.Properties.Resources.Str_Setup_BackPrint_ExifInfo;
                    break;
                case BackPrintElement.PrintCollection:
                    result = SummarySheet.Properties.Resources.Str_Setup_BackPrint_CorrectInfo2;
                    break;
                case BackPrintElement.DPOFSetting:
                    result = SummarySheet.Properties.Resources.Str_Setup_BackPrint_DpofSetting;
                    break;
                }
            }
            catch
            {
                // Every exception from the cast or the resource lookup is swallowed and shown as
                // an empty label.
                result = string.Empty;
            }
            return result;
        }

        /// <summary>
        /// IValueConverter.ConvertBack
        /// </summary>
        public object
        ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            // A label cannot be turned back into an enum value, so this converter suits only
            // one-way bindings; a two-way binding would throw here.
            throw new NotSupportedException();
        }
    }
}

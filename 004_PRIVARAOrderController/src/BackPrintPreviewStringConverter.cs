/*
 * Builds a preview of the back-print line as a formatted TextBlock. It walks the primitives of a
 * BackPrintFormatVM in their enumeration order, keeps only the checked ones, and writes fixed
 * sample text for each, joined by commas. The custom-string item instead shows the configured text
 * from the application settings. The item whose enum value equals the view model's SelectedIndex
 * is drawn in red to mark the current selection. The converter is one-way and creates new UI
 * elements on every call.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Data;
using System.Globalization;
using PRIVARA.OrderController;
using PRIVARA.OrderController.Properties;
using PRIVARA.OrderController.SummarySheet.Properties;
using PRIVARA.OrderController.DB.Config;
namespace PRIVARA.OrderController
{
    /// <summary>
    /// 背面印字のプレビュー文字列を表示するコンバータ
    /// </summary>
    [ValueConversion( typeof( BackPrintFormatVM ), typeof( TextBlock ) )]
    public class
    BackPrintPreviewStringConverter : IValueConverter
    {
        /// <summary>
        /// These sample values stand in for real order data so that the preview reads like a
        /// printed line.
        /// </summary>
        private const string PreviewStringOrderID = "123456";
        private const string PreviewStringFilename = "DSC00007.JPG";
        private const string PreviewStringIndexNo = "1/10";
        private const string PreviewStringColorCollection = "+5+2+0+1";
        private const string PreviewStringCustomString = "";
        private const string PreviewStringOrderComment = "[order comment]";
        private const string PreviewStringPictureComment = "R-D1 F1.4 1/2000 ISO100 50mm";
        private const string PreviewStringDPOFSetting = "SureLab OrderController 6x8 Semi Glossy";
        private const string PreviewStringPrintCollection = "A180S+4B-10C+0T-1P1N1A1L+0";
        /// <summary>
        ///  IValueConverter.Convert
        /// </summary>
        public object
        Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            BackPrintFormatVM backprint = value as BackPrintFormatVM;
            TextBlock tb = new TextBlock();
            // This flag records whether a checked item has been written yet, so a comma goes
            // between items and never before the first one.
            bool firstone = false;
            foreach( BackPrintPrimitive b in backprint )
            {
                // A fresh styled Run is built for every primitive, but it is added to the
                // TextBlock only when that primitive is checked.
                Run r = new Run();
                r.Foreground = new SolidColorBrush( Colors.Black );
                r.FontFamily = new FontFamily( "Consolas" );
                r.FontWeight = FontWeights.Bold;
                r.FontSize = 16;
                if( b.IsChecked )
                {
                    if( !firstone )
                    {
                        firstone = true;
                    }
                    else
                    {
                        // The separator is added as a plain string, so it takes the TextBlock's
                        // default formatting instead of the items' bold Consolas style. For
                        // example, with OrderID and Filename checked, the preview reads
                        // 123456,DSC00007.JPG.
                        tb.Inlines.Add( "," );
                    }
                    string str = string.Empty;
                    switch( b.Type )
                    {
                    case BackPrintElement.OrderID:
                        str = PreviewStringOrderID;
                        break;
                    case BackPrintElement.Filename:
                        str = PreviewStringFilename;
                        break;
                    case BackPrintElement.IndexNo:
                        str = PreviewStringIndexNo;
                        break;
                    case BackPrintElement.ColorCollection:
                        str = PreviewStringColorCollection;
                        break;
                    case BackPrintElement.CustomString:
                        // The current setting is read on every conversion, so the preview shows
                        // the configured custom text rather than a fixed sample.
                        str = App.Current.AppConfig.BackPrintCustomString;
                        break;
                    case BackPrintElement.OrderComment:
                        str = PreviewStringOrderComment;
                        break;
                    case BackPrintElement.PictureComment:
                        str = PreviewStringPictureComment;
                        break;
                    case BackPrintElement.PrintCollection:
                        str = PreviewStringPrintCollection;
                        break;
                    case BackPrintElement.DPOFSetting:
                        str = PreviewStringDPOFSetting;
                        break;
                    }
                    r.Text = str;
                    // The element's numeric enum value is compared with SelectedIndex, not its
                    // position in the enumeration, so the highlight relies on both using the same
                    // numbering.
                    if( (int)b.Type == backprint.SelectedIndex )
                    {
                        r.Foreground = new SolidColorBrush( Colors.Red );

                    }
                    tb.Inlines.Add( r );
                }
            }
            // The TextBlock is returned even when no item is checked, and in that case it has no
            // inlines.
            return tb;
        }
        
        /// <summary>
        ///  IValueConverter.ConvertBack
        /// </summary>
        public object
        ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            // A preview cannot be mapped back to a view model, so this converter is used only in
            // one-way bindings.
            throw new NotSupportedException();
        }
    }
}

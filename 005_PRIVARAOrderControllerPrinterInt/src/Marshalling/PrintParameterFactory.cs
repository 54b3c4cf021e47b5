/*
 * Chooses a marshaller for an image and returns the print parameter it builds. A new marshaller,
 * and with it a fresh config load, is created on every call.
 */
using System.Data.SqlTypes;
using System.Diagnostics.Contracts;
using PRIVARA.OrderController.PrinterInterface.Printers;
using PRIVARA.OrderController.PrinterInterface.DB;
using Marshalling	= PRIVARA.OrderController.PrinterInterface.Marshalling;

namespace PRIVARA.OrderController.PrinterInterface.Marshalling
{
	class PrintParameterFactory
	{
		public static PrintParameter Create( OrderPrintSetting in_dbOrderPrintSetting, ImageInfo in_dbImage )
		{
			// The file-save printer ID takes precedence over the order's printer type, so such an
			// image is always saved to file, whatever printer type the setting names.
			if( in_dbImage.PrinterID == Printers.DummyPrinter.PrintServerDef.FILE_SAVE_PRINTER_ID )
			{
				return new PRIVARA.OrderController.PrinterInterface.Marshalling.DummyPrinter.FileSaveMarshaller()
					.GetPrintParameter( in_dbOrderPrintSetting, in_dbImage );
			}

			switch( in_dbOrderPrintSetting.PrinterType )
			{
				case (long)PRIVARA.OrderController.DB.DBValue.PrinterType.FileSave:
					return new Marshalling.DummyPrinter.FileSaveMarshaller()	// dummy
						.GetPrintParameter( in_dbOrderPrintSetting, in_dbImage );

				case (long)PRIVARA.OrderController.DB.DBValue.PrinterType.KayakB:	// Kayak
					return new Marshalling.KayakSeries.KayakMarshaller()
						.GetPrintParameter( in_dbOrderPrintSetting, in_dbImage );

				case (long)PRIVARA.OrderController.DB.DBValue.PrinterType.ClipperB:	// Clipper
					return new Marshalling.Clipper.ClipperMarshaller()
						.GetPrintParameter( in_dbOrderPrintSetting, in_dbImage );

				case (long)PRIVARA.OrderController.DB.DBValue.PrinterType.PIC:	// PIC
					return new Marshalling.PIC.PicMarshaller()
						.GetPrintParameter( in_dbOrderPrintSetting, in_dbImage );

				default:
					break;
			}
			// An unknown printer type yields null, so callers have to check for it.
			return null;
		}
	} // class
} // namespace

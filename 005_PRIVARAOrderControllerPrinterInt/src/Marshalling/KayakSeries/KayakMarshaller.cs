/*
 * Adds two back-print lines for Kayak printers to the common print parameters. BackPrintCreator
 * builds them from the order setting's back-print ID and the image row.
 */
using System;
using System.Data.SqlTypes;
using System.Diagnostics.Contracts;
using System.Linq;
using PRIVARA.OrderController.PrinterInterface.Printers.KayakSeries;
using PRIVARA.OrderController.PrinterInterface.Printers;
using PRIVARA.OrderController.PrinterInterface.DB;
using PRIVARA.OrderController.PrinterInterface.Orders;

namespace PRIVARA.OrderController.PrinterInterface.Marshalling.KayakSeries
{
	class KayakMarshaller : Marshaller
	{
		public KayakMarshaller() : base( new KayakPrintParameter() )
		{
		}

		public override Printers.PrintParameter GetPrintParameter( OrderPrintSetting in_dbOrderPrintSetting, ImageInfo in_dbImage )
		{
			KayakPrintParameter param = (KayakPrintParameter)base.GetPrintParameter( in_dbOrderPrintSetting, in_dbImage );
			var backPrint	= new PRIVARA.OrderController.PrinterInterface.Orders.BackPrintCreator( in_dbOrderPrintSetting.BackPrintID );
			backPrint.Create( in_dbImage );

			// Only the first two generated lines are used. A missing second line gives null
			// through ElementAtOrDefault, while a null BackPrint list gives empty strings for both
			// lines.
			param.BackPrint1st	= (backPrint.BackPrint != null) ? backPrint.BackPrint.ElementAtOrDefault( 0 ) : String.Empty;
			param.BackPrint2nd	= (backPrint.BackPrint != null) ? backPrint.BackPrint.ElementAtOrDefault( 1 ) : String.Empty;

			return param;
		}
	} // class
} // namespace

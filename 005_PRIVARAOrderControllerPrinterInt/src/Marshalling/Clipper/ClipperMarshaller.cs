/*
 * Supplies a ClipperBPrintParameter to the base Marshaller and adds nothing of its own, so Clipper
 * parameters carry only the common fields.
 */
using System.Data.SqlTypes;
using System.Diagnostics.Contracts;
using PRIVARA.OrderController.PrinterInterface.DB;
using PRIVARA.OrderController.PrinterInterface.Printers.Clipper;

namespace PRIVARA.OrderController.PrinterInterface.Marshalling.Clipper
{
	class ClipperMarshaller : Marshaller
	{
		public ClipperMarshaller() : base( new ClipperBPrintParameter() )
		{
		}

		public override Printers.PrintParameter GetPrintParameter( OrderPrintSetting in_dbOrderPrintSetting, ImageInfo in_dbImage )
		{
			return base.GetPrintParameter( in_dbOrderPrintSetting, in_dbImage );
		}
	} // class
} // namespace

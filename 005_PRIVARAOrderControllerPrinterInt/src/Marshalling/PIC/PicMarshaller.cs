/*
 * Adds the order ID, the image number and the PIC data blocks to the common print parameters. The
 * data blocks are deserialized from the order setting's stored DataInf and DataInfEx values.
 */
using System.Data.SqlTypes;
using System.Diagnostics.Contracts;
using PRIVARA.OrderController.PrinterInterface.Printers.PIC;
using PRIVARA.OrderController.PrinterInterface.Printers.PIC.SDK;
using PRIVARA.OrderController.PrinterInterface.DB;

namespace PRIVARA.OrderController.PrinterInterface.Marshalling.PIC
{
	class PicMarshaller : Marshaller
	{
		public PicMarshaller() : base( new PicPrintParameter() )
		{
		}

		public override Printers.PrintParameter GetPrintParameter( OrderPrintSetting in_dbOrderPrintSetting, ImageInfo in_dbImage )
		{
			PicPrintParameter param = (PicPrintParameter)base.GetPrintParameter( in_dbOrderPrintSetting, in_dbImage );
			param.OrderID	= in_dbImage.OrderID;
			param.ImageNo	= in_dbImage.ImageNo;

			// Both values are deserialized again on every call, and an exception from either
			// serializer reaches the caller.
			param.PrintDataInf	= new PrintDataInf
				{
					DataInf		= DataInfSerializer.Deserialize( in_dbOrderPrintSetting.DataInf ),
					DataInfEx	= DataInfExSerializer.DeserializeEx( in_dbOrderPrintSetting.DataInfEx )
				};

			return param;
		}
	} // class
} // namespace

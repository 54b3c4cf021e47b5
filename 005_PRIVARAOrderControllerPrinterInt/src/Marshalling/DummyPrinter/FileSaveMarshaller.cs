/*
 * Fills the common print fields through the base Marshaller, then adds file-save settings from the
 * loaded config (output folder and prefix) and from the image row (order name and reception time).
 */
using System.Data.SqlTypes;
using System.Diagnostics.Contracts;
using PRIVARA.OrderController.PrinterInterface.Printers.DummyPrinter;
using PRIVARA.OrderController.PrinterInterface.DB;

namespace PRIVARA.OrderController.PrinterInterface.Marshalling.DummyPrinter
{
	class FileSaveMarshaller : Marshaller
	{
		public FileSaveMarshaller() : base( new FileSaveParameter() )
		{
		}

		public override Printers.PrintParameter GetPrintParameter( OrderPrintSetting in_dbOrderPrintSetting, ImageInfo in_dbImage )
		{
			var fsParam = (FileSaveParameter)base.GetPrintParameter( in_dbOrderPrintSetting, in_dbImage );
			// OutputProfile is zero-based, so 0 becomes surface 1; this replaces the surface the
			// base took from the order setting.
			fsParam.Surface			= (int)_config.OutputProfile + 1; // not 0 base
			fsParam.SaveDir			= _config.FileSaveFolder;
			fsParam.FilePrefix		= _config.FilePrefix;
			fsParam.OrderName		= in_dbImage.OrderName;
			fsParam.ReceptionTime	= in_dbImage.ReceptionTime;
			// Origin keeps the absolute image path that the base computed.
			fsParam.Origin			= fsParam.Path;
			fsParam.EmbeddedProfile	= null;
			return fsParam;
		}
	} // class
} // namespace

/*
 * Base for the printer-specific marshallers that turn an order print setting and an image row into
 * a PrintParameter. GetPrintParameter fills the fields shared by every printer: absolute image
 * path, copies, DPI, paper size and margins, surface, quality and the image pixel rectangle.
 * Subclasses call it first and then set their own fields. The config table is loaded once, in the
 * constructor, and both the base and the subclasses read it.
 */
using System;
using System.Data.SqlTypes;
using System.Diagnostics.Contracts;
using PRIVARA.OrderController.Imaging;
using PRIVARA.OrderController.PrinterInterface.DB;
using PRIVARA.OrderController.PrinterInterface.Printers;
using static PRIVARA.OrderController.PrinterInterface.Utilities.Converters;
using PRIVARA.OrderController.PrinterInterface.Properties;

namespace PRIVARA.OrderController.PrinterInterface.Marshalling
{
	using DBCfgAdapter		= PRIVARA.OrderController.DB.Config.ConfigTableAdapter;
	using DBOrderPrintSetting	= DB.OrderPrintSetting;
	using DBImageInfo		= DB.ImageInfo;

	abstract class Marshaller
	{
		/// <summary>
		/// The same parameter object is filled and returned on every call, so reusing one
		/// marshaller for a second image overwrites the first result.
		/// </summary>
		protected readonly PrintParameter	_param;
		protected readonly DBCfgAdapter		_config = new DBCfgAdapter();

		public Marshaller( PrintParameter in_param )
		{
			_param	= in_param;
			_config.Load();
		}

		public virtual PrintParameter GetPrintParameter( DBOrderPrintSetting in_dbOrderPrintSetting, DBImageInfo in_dbImage )
		{
			_param.Path		= Units.RelativeToAbsolutePath( in_dbImage.ImagePath, _config.OrderDataFolder );
			_param.Copies	= (int)in_dbImage.PrintNum;
			_param.DPI		= (int)Settings.Default.InputResolution;

			// Auto-fit applies only when the setting enables it and the image's print type is
			// Image; otherwise the stored paper width and length are used as they are.
			bool isAutoFitPrint	= in_dbOrderPrintSetting.AutoFitPrintEnabled && (in_dbImage.PrintType == (long)PRIVARA.OrderController.DB.DBValue.ImagePrintType.Image);
			if( isAutoFitPrint )
			{
				var transform	= new TransformData();
				try
				{
					transform.FromDBValues( new double[]{ in_dbImage.OffsetX, in_dbImage.OffsetY, in_dbImage.Scale, in_dbImage.Angle } );
				}
				catch
				{
					// Any failure while parsing the stored transform counts as no edit.
					transform	= TransformData.NotInitialized;
				}
				bool noEdit	= transform.Equals( TransformData.NotInitialized );

				// Without edits AutoFit gets a null angle; with edits it gets the image's stored
				// rotate angle.
				var angle		= noEdit ? (long?)null : in_dbImage.ImageRotateAngle;
				var autoFitRect	=ImageSourceControllerUtilities.AutoFit
						(	in_dbImage.ImageWidth
						,	in_dbImage.ImageHeight
						,	in_dbOrderPrintSetting.AutoFitPrintWidth
						,	in_dbOrderPrintSetting.AutoFitPrintBaseLength
						,	in_dbOrderPrintSetting.PaperWidth
						,	in_dbOrderPrintSetting.AutoFitPrintMinLength
						,	in_dbOrderPrintSetting.AutoFitPrintMaxLength
						,	in_dbOrderPrintSetting.PrintMarginLeft
						,	in_dbOrderPrintSetting.PrintMarginTop
						,	in_dbOrderPrintSetting.PrintMarginRight
						,	in_dbOrderPrintSetting.PrintMarginBottom
						,	angle
						);
				// Only the first item of the auto-fit result, the paper size, is used.
				_param.mmPaper	= autoFitRect.Item1;
			}
			else
			{
				_param.mmPaper	= new System.Windows.Size( in_dbOrderPrintSetting.PaperWidth, in_dbOrderPrintSetting.PaperLength );
			}
			_param.mmPaperMargin = new System.Windows.Thickness
			( in_dbOrderPrintSetting.PaperMarginLeft
			, in_dbOrderPrintSetting.PaperMarginTop
			, in_dbOrderPrintSetting.PaperMarginRight
			, in_dbOrderPrintSetting.PaperMarginBottom
			);

			_param.Surface	= in_dbOrderPrintSetting.PaperSurface;
			_param.Quality	= GetAppPrintQuality( in_dbOrderPrintSetting.PrintQuality );
			// This runs last because it depends on mmPaper, mmPaperMargin and DPI set above.
			_param.pixImage	= PrintParameter.GetImageRect( _param.mmPaper, _param.mmPaperMargin, _param.DPI );

			return _param;
		}

		/// <summary>
		/// Maps stored quality to the app value: Standard (1) to Normal (1), Quality (2) to High (2),
		/// Fast (3) to Low (4), and anything else to Undefined (0).
		/// </summary>
		long GetAppPrintQuality( long in_dbQuality )
		{
			switch( in_dbQuality )
			{
				case (long)PRIVARA.OrderController.DB.DBValue.PrintQuality.Standard:	return (long)Printer.PrintQualities.Normal;
				case (long)PRIVARA.OrderController.DB.DBValue.PrintQuality.Quality:	return (long)Printer.PrintQualities.High;
				case (long)PRIVARA.OrderController.DB.DBValue.PrintQuality.Fast:		return (long)Printer.PrintQualities.Low;
				default:	return (long)Printer.PrintQualities.Undefined;
			}
		}
	} // class
} // namespace

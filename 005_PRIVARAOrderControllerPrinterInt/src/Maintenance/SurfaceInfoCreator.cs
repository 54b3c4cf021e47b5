/*
 * Builds the supported-surface rows for a printer. It asks the printer accessor for the supported
 * info, then turns each entry into a DB.SupportedSurfaceInfo whose quality and back-print fields
 * are comma-separated ID strings. The back-print IDs come from the config table, which is reloaded
 * for every entry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;

namespace PRIVARA.OrderController.PrinterInterface.Maintenance
{
	class SurfaceInfoCreator
	{
		const string SEPARATOR = ",";

		public DB.SupportedSurfaceInfo[] GetSupportedSurfaceInfos( long in_printerIDs )
		{
			Printers.Printer.SupportedInfo[] surfaceInfos;
			Printers.PrinterAccessor.GetSupportedInfo( in_printerIDs, out surfaceInfos );
			return surfaceInfos
				.Select(
					i => new DB.SupportedSurfaceInfo
					{
						SurfaceID		= i.AppSurface,
						SurfaceName		= i.SurfaceName,
						MediaID			= i.SysSurface,
						PrintQualityIDs	= ToString( i.Qualities ),
						BackPrintIDs	= ToString( i.BackPrint )
					} ).ToArray();
		}

		/// <summary>
		/// Quality IDs are emitted in the order Low, Normal, High as 3, 1, 2, so Normal plus High
		/// gives "1,2" and no flags give an empty string.
		/// </summary>
		string ToString( Printers.Printer.PrintQualities in_Qualities )
		{
			var items = new List<string>();
			if( in_Qualities.HasFlag( Printers.Printer.PrintQualities.Low ) )
			{
				items.Add( (3).ToString() );
			}
			if( in_Qualities.HasFlag( Printers.Printer.PrintQualities.Normal ) )
			{
				items.Add( (1).ToString() );
			}
			if( in_Qualities.HasFlag( Printers.Printer.PrintQualities.High ) )
			{
				items.Add( (2).ToString() );
			}
			return String.Join( SEPARATOR, items.ToArray() );
		}

		/// <summary>
		/// Returns an empty string if the config fails to load. With back print enabled it lists
		/// every configured ID; otherwise it lists only entries whose Line1 and Line2 elements are
		/// all None.
		/// </summary>
		string ToString( bool in_isBackPrintEnabled )
		{
			var configAdapter	= new PRIVARA.OrderController.DB.Config.ConfigTableAdapter();
			var loadResult		= configAdapter.Load();

			if( loadResult )
			{
				if( in_isBackPrintEnabled )
				{
					var items = configAdapter.BackPrintList.Select( bk => bk.BackPrintID ).ToArray();
					return String.Join( SEPARATOR, items );
				}

				var enabled = configAdapter.BackPrintList
								.Where( x =>
								{
									// An entry with no elements in either line stays true and is
									// included.
									var result = true;
									x.Line1.ForEach( i => result &= (i == PRIVARA.OrderController.DB.Config.BackPrintElement.None) );
									x.Line2.ForEach( i => result &= (i == PRIVARA.OrderController.DB.Config.BackPrintElement.None) );
									return result;
								} )
								.Select( bk => bk.BackPrintID ).ToArray();
				return String.Join( SEPARATOR, enabled );
			}
			else
			{
				return String.Empty;
			}
		}
	} // class
} // namespace

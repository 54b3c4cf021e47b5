/*
 * Reads the printer's current settings from the SDK into a PrintDataInf. The main structure comes
 * from one GetData call. Extended items are then queried by ID through the extension functions and
 * are kept only when they differ from what the main structure already holds. Restorable is left
 * unset.
 */
using PRIVARA.OrderController.PIC;
using PRIVARA.OrderController.PrinterInterface.Properties;
using PRIVARA.OrderController.PrinterInterface.Utilities.PIC;
using System.Collections.Generic;

namespace PRIVARA.OrderController.PrinterInterface.Printers.PIC.SDK
{
    using Error = PRIVARA.OrderController.PIC.Error;
    internal class PrintDataInfGetter
    {
        private readonly ManagedPicSDK      _sdk;
        private readonly ExFunctions        _ext;

        public PrintDataInfGetter( ManagedPicSDK in_sdk, ExFunctions in_ext )
        {
            _sdk = in_sdk;
            _ext = in_ext;
        }

        public PrintDataInf GetPrintDataInf() => new PrintDataInf
        {
            DataInf = _sdk.GetData(),
            DataInfEx = GetDataInfEx()
        };

        /// <summary>
        /// Returns null rather than an empty dictionary when reading extended items is unsupported,
        /// and GetPrintDataInf stores that null as DataInfEx.
        /// </summary>
        private IDictionary<int, Data<int>> GetDataInfEx()
        {
            if ( !_ext.IsGetDataOfExtendedItemSupported )
                return null;

            // A second read of the main structure, used only as the reference for deciding which
            // extended items are redundant.
            var inf = _sdk.GetData();
            var infEx = new Dictionary<int, Data<int>>();

            // The bound is inclusive: with MaxPicExItemID set to 3, IDs 0, 1, 2 and 3 are each
            // queried.
            for ( int itemID = 0; itemID <= Settings.Default.MaxPicExItemID; ++itemID )
            {
                Data<int> data = null;
                var err = _ext.GetDataOfExtendedItem<int>((ExItemID)itemID, ref data);
                // An item is kept only when the read succeeded, a reference structure exists and
                // the item differs from the matching field. If inf is null, no item is kept at
                // all.
                if ( err == Error.ERROR_OK && inf != null && !Exists(inf, data, (ExItemID)itemID) )
                    infEx.Add(itemID, data);
            }

            return infEx;
        }

        /// <summary>
        /// Returns true when the extended item equals the main-structure field of the same kind.
        /// IDs without a case return false, so any other successfully read ID is always kept.
        /// </summary>
        private bool Exists( DataInf in_inf, Data<int> in_infEx, ExItemID in_exItemID )
        {
            switch ( in_exItemID )
            {
                case ExItemID.ID_EXTEND_ITEM_COLOR_MANAGEMENT_EX: return in_inf.stColorManagementEx.EqualsEx<ColorManagementEx, int>(in_infEx);
                case ExItemID.ID_EXTEND_ITEM_SOURCE: return in_inf.stSource.EqualsEx<Source, int>(in_infEx);
                case ExItemID.ID_EXTEND_ITEM_MARGINS: return in_inf.stMargins.EqualsEx<Margins, int>(in_infEx);
                case ExItemID.ID_EXTEND_ITEM_SOURCE_OPTION: return in_inf.stSourceOption.EqualsEx<SourceOption, int>(in_infEx);
                case ExItemID.ID_EXTEND_ITEM_PAGE: return in_inf.stPage.EqualsEx<Page, int>(in_infEx);
                case ExItemID.ID_EXTEND_ITEM_INK: return in_inf.stInk.EqualsEx<Ink, int>(in_infEx);
                case ExItemID.ID_EXTEND_ITEM_MEDIA: return in_inf.stMedia.EqualsEx<Media, int>(in_infEx);
                case ExItemID.ID_EXTEND_ITEM_QUALITY: return in_inf.stQuality.EqualsEx<Quality, int>(in_infEx);
                case ExItemID.ID_EXTEND_ITEM_COLOR_MANAGEMENT: return in_inf.stColorManagement.EqualsEx<ColorManagement, int>(in_infEx);
                case ExItemID.ID_EXTEND_ITEM_ROLL_AUTOCUT: return in_inf.stRollAutocut.EqualsEx<RollAutocut, int>(in_infEx);
                case ExItemID.ID_EXTEND_ITEM_ADJUST_NO_MARGINS: return in_inf.stAdjustNoMargins.EqualsEx<AdjustNoMargins, int>(in_infEx);
                case ExItemID.ID_EXTEND_ITEM_MULTIPAGE: return in_inf.stMultipage.EqualsEx<Multipage, int>(in_infEx);
                case ExItemID.ID_EXTEND_ITEM_MULTIPAGE_OPTION: return in_inf.stMultipageOption.EqualsEx<MultipageOption, int>(in_infEx);
                case ExItemID.ID_EXTEND_ITEM_TRIM_MODE: return in_inf.stTrimMode.EqualsEx<TrimMode, int>(in_infEx);
            }
            return false;
        }
    }
}

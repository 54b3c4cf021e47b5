/*
 * Writes a PrintDataInf back to the printer: the main structure first, then its extended items in
 * a fixed order. Both writes are attempted even if the first fails. A main-structure error takes
 * priority over an extended-item error.
 */
using PRIVARA.OrderController.PIC;
using PRIVARA.OrderController.PrinterInterface.Utilities.PIC;
using System.Collections.Generic;
using System.Linq;

namespace PRIVARA.OrderController.PrinterInterface.Printers.PIC.SDK
{
    using Error = PRIVARA.OrderController.PIC.Error;
    internal class PrintDataInfSetter
    {
        private readonly ManagedPicSDK   _sdk;
        private readonly ExFunctions      _ext;

        public PrintDataInfSetter( ManagedPicSDK in_sdk, ExFunctions in_ext )
        {
            _sdk = in_sdk;
            _ext = in_ext;
        }

        public Error SetPrintDataInf( PrintDataInf in_inf )
        {
            var err1 = _sdk.SetData(in_inf.DataInf);
            var err2 = SetDataInfEx(in_inf.DataInf, in_inf.DataInfEx);
            if ( err1 == Error.ERROR_OK ) return err2;
            return err1;
        }

        private Error SetDataInfEx( DataInf in_inf, IDictionary<int, Data<int>> in_infEx )
        {
            // Returns FunctionNotSupported (-1) when extended items cannot be read, without writing
            // any of them.
            if ( !_ext.IsGetDataOfExtendedItemSupported )
                return Error.FunctionNotSupported;

            // Sets the write order for extended items: IDs that appear both here and in the
            // dictionary are sent first, in the order of this list.
            var orderedIDs = new[] 
            {
                (int)ExItemID.ID_EXTEND_ITEM_SOURCE,
                (int)ExItemID.ID_EXTEND_ITEM_MARGINS,
                (int)ExItemID.ID_EXTEND_ITEM_SOURCE_OPTION,
                (int)ExItemID.ID_EXTEND_ITEM_PAGE,
                (int)ExItemID.ID_EXTEND_ITEM_INK,
                (int)ExItemID.ID_EXTEND_ITEM_MEDIA,
                (int)ExItemID.ID_EXTEND_ITEM_QUALITY,
                (int)ExItemID.ID_EXTEND_ITEM_COLOR_MANAGEMENT,
                (int)ExItemID.ID_EXTEND_ITEM_COLOR_MANAGEMENT_EX,

                (int)ExItemID.ID_EXTEND_ITEM_ROLL_AUTOCUT,
                (int)ExItemID.ID_EXTEND_ITEM_ADJUST_NO_MARGINS,
                (int)ExItemID.ID_EXTEND_ITEM_MULTIPAGE,
                (int)ExItemID.ID_EXTEND_ITEM_MULTIPAGE_OPTION,
                (int)ExItemID.ID_EXTEND_ITEM_TRIM_MODE,

                50, 51, 52, 70, 71, 72, 90, 91, 110,
                40, 41, 42, 43, 44, 45, 46, 47,
                150, 190, 210, 230, 48, 270
            };

            var unsupportedIDs = new[]
            {
                92, 130, 170, 250, 264
            };

            // Intersect yields IDs in orderedIDs order and drops listed IDs that are absent from
            // the dictionary. It is lazy, so each Contains call below evaluates it again.
            var definedIDs = orderedIDs.Intersect(in_infEx.Keys);

            // The remaining dictionary keys, minus the excluded IDs, are sent after the ordered
            // ones in the dictionary's enumeration order. The excluded IDs are filtered out of
            // this group only.
            var sendOEDIDs = in_infEx.Keys.Where( k => !unsupportedIDs.Contains(k) && 
                                                       !definedIDs.Contains(k) ).ToArray();

            var makeMarginIDs = definedIDs.Concat(sendOEDIDs);
            var err = Error.ERROR_OK;
            bool escape;
            foreach ( var id in makeMarginIDs )
            {
                escape = false;
                // The item with ID 150 is written only when the main structure's stQuality.lValue
                // is -1, and it is skipped for any other value.
                escape |= (id == 150 && (int)in_inf.stQuality.lValue != -1);
                if ( escape ) continue;

                var e = _ext.SetDataOfExtendedItem<int>((ExItemID)id, in_infEx[id]);
                // Writing continues after a failure, but only the first non-OK result is kept; for
                // example, results OK, A, B return A.
                if ( err == Error.ERROR_OK ) err = e;
            }
            return err;
        }
    }
}

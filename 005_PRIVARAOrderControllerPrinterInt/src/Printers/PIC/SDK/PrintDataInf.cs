/*
 * Holds one snapshot of printer settings: the main DataInf structure, a dictionary of extended
 * items keyed by integer item ID, and a nullable Restorable flag. GetData prefers an extended
 * entry and falls back to converting the matching DataInf field. Clone copies both parts, and
 * EqualsEx compares two snapshots key by key. Restorable is neither read by GetData nor compared
 * by EqualsEx.
 */
using PRIVARA.OrderController.PIC;
using PRIVARA.OrderController.PrinterInterface.Properties;
using PRIVARA.OrderController.PrinterInterface.Utilities.PIC;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PRIVARA.OrderController.PrinterInterface.Printers.PIC.SDK
{
    internal class PrintDataInf : ICloneable
    {
        public bool?                            Restorable { get; set; }
        public DataInf                          DataInf { get; set; }
        public IDictionary<int, Data<int>>      DataInfEx { get; set; }

        /// <summary>
        /// Looks the item up by the enum's integer value. An entry in DataInfEx takes precedence
        /// and is returned through Clone&lt;int&gt;() rather than as the stored instance. Otherwise
        /// the matching DataInf field is converted with Cast, and an ID outside the fourteen listed
        /// cases returns null.
        /// </summary>
        public Data<int> GetData( ExItemID in_exItemID )
        {
            var exItemID = (int)in_exItemID;
            if ( DataInfEx.ContainsKey(exItemID) )
                return DataInfEx[exItemID].Clone<int>();

            switch ( in_exItemID )
            {
                case ExItemID.ID_EXTEND_ITEM_COLOR_MANAGEMENT_EX: return DataInf.stColorManagementEx.Cast<ColorManagementEx, int>();
                case ExItemID.ID_EXTEND_ITEM_SOURCE: return DataInf.stSource.Cast<Source, int>();
                case ExItemID.ID_EXTEND_ITEM_MARGINS: return DataInf.stMargins.Cast<Margins, int>();
                case ExItemID.ID_EXTEND_ITEM_SOURCE_OPTION: return DataInf.stSourceOption.Cast<SourceOption, int>();
                case ExItemID.ID_EXTEND_ITEM_PAGE: return DataInf.stPage.Cast<Page, int>();
                case ExItemID.ID_EXTEND_ITEM_INK: return DataInf.stInk.Cast<Ink, int>();
                case ExItemID.ID_EXTEND_ITEM_MEDIA: return DataInf.stMedia.Cast<Media, int>();
                case ExItemID.ID_EXTEND_ITEM_QUALITY: return DataInf.stQuality.Cast<Quality, int>();
                case ExItemID.ID_EXTEND_ITEM_COLOR_MANAGEMENT: return DataInf.stColorManagement.Cast<ColorManagement, int>();
                case ExItemID.ID_EXTEND_ITEM_ROLL_AUTOCUT: return DataInf.stRollAutocut.Cast<RollAutocut, int>();
                case ExItemID.ID_EXTEND_ITEM_ADJUST_NO_MARGINS: return DataInf.stAdjustNoMargins.Cast<AdjustNoMargins, int>();
                case ExItemID.ID_EXTEND_ITEM_MULTIPAGE: return DataInf.stMultipage.Cast<Multipage, int>();
                case ExItemID.ID_EXTEND_ITEM_MULTIPAGE_OPTION: return DataInf.stMultipageOption.Cast<MultipageOption, int>();
                case ExItemID.ID_EXTEND_ITEM_TRIM_MODE: return DataInf.stTrimMode.Cast<TrimMode, int>();
            }
            return null;
        }


        #region ICloneable members

        /// <summary>
        /// The DataInfEx entries are cloned one by one into a new dictionary with the same keys.
        /// Restorable is a nullable bool, so it is copied by value.
        /// </summary>
        public object Clone() => new PrintDataInf
        {
            Restorable = Restorable,
            DataInf = DataInf.Clone(),
            DataInfEx = DataInfEx.ToDictionary(k => k.Key, v => v.Value.Clone<int>())
        };

        #endregion


        #region Equals

        /// <summary>
        /// Two nulls count as equal and a single null as unequal; otherwise both the main
        /// structures and the extended dictionaries must match.
        /// </summary>
        public static bool EqualsEx( PrintDataInf in_inf1, PrintDataInf in_inf2 )
        {
            if ( in_inf1 == null && in_inf2 == null )
                return true;
            if ( in_inf1 == null || in_inf2 == null )
                return false;
            return in_inf1.DataInf.EqualsEx(in_inf2.DataInf)
                && EqualsEx(in_inf1.DataInfEx, in_inf2.DataInfEx);
        }

        private static bool EqualsEx( IDictionary<int, Data<int>> in_infEx1, IDictionary<int, Data<int>> in_infEx2 )
        {
            if ( in_infEx1 == null && in_infEx2 == null )
                return true;
            if ( in_infEx1 == null || in_infEx2 == null )
                return false;
            // Walks the union of both key sets in ascending order, so a key present on only one
            // side is still compared, against null. All stops at the first key that does not
            // match; for example, keys {3, 7} and {7, 9} are checked as 3, 7, 9.
            return in_infEx1.Keys.Union(in_infEx2.Keys)
                                 .OrderBy(k => k)
                                 .All(k => AssertEqualsEx(k, in_infEx1, in_infEx2) );
        }

        private static bool AssertEqualsEx( int in_id, IDictionary<int, Data<int>> in_dataEx1, IDictionary<int, Data<int>> in_dataEx2 )
        {
            // A missing key is passed as null, which leaves the verdict on one-sided entries to
            // DataExtensions.EqualsEx.
            var ret = DataExtensions.EqualsEx<int, int>( in_dataEx1.ContainsKey(in_id) ? in_dataEx1[in_id] : null,
                                                         in_dataEx2.ContainsKey(in_id) ? in_dataEx2[in_id] : null );
            return ret;
        }

        #endregion
    }
}

/*
 * Provides helpers for the SDK's Data<T> setting records and for the nineteen DataInf groups these
 * methods handle. DataExtensions copies one record field by field, copies it across types, merges,
 * compares and formats it for logs. DataInfExtensions runs the same merge, clone and comparison
 * over every group. ManagedPicSDKExtensions.SetData relies on Merge: it copies a record's values
 * in and reports through bIsSetting whether anything differed.
 */
using System;
using System.Windows;
using PRIVARA.OrderController.PIC;

namespace PRIVARA.OrderController.PrinterInterface.Utilities.PIC
{
    static class DataExtensions
    {
        /// <summary>
        /// Bit 0x02 of lAttribute flags roll paper, whatever the other bits hold; for example, 0x03
        /// gives true and 0x01 gives false.
        /// </summary>
        public static bool IsRollPaper(this Data<Source> in_data)
        {
            return ((in_data.lAttribute & 0x02) != 0);
        }

        /// <summary>
        /// Copies every shared field except lValue into a new Data&lt;TAfter&gt;. The value crosses
        /// over through nValue, and stPaperSize is assigned as is rather than through LongSize
        /// Clone.
        /// </summary>
        public static Data<TAfter> Cast<TBefore, TAfter>(this Data<TBefore> in_data)
            where TBefore : struct
            where TAfter : struct
        {
            return new Data<TAfter>()
            {
                bIsFixValue = in_data.bIsFixValue,
                bIsSetting = in_data.bIsSetting,
                lAttribute = in_data.lAttribute,
                lResult = in_data.lResult,
                nOption1 = in_data.nOption1,
                nOption2 = in_data.nOption2,
                nValue = in_data.nValue,
                stPaperSize = in_data.stPaperSize,
            };
        }

        /// <summary>
        /// Copies lValue, lAttribute, both options and the paper size from in_data2 into in_data1,
        /// and ORs into bIsSetting whether any of them differed. bIsSetting is never cleared here,
        /// so a record already flagged returns true even when nothing differs; bIsFixValue and
        /// lResult are left alone. Example: equal values but nOption1 0 versus 1 sets the flag and
        /// returns true.
        /// </summary>
        public static bool Merge<T>(this Data<T> in_data1, Data<T> in_data2)
            where T : struct
        {
            in_data1.bIsSetting |= !in_data1.lValue.Equals(in_data2.lValue);
            in_data1.lValue = in_data2.lValue;
            in_data1.bIsSetting |= !in_data1.lAttribute.Equals(in_data2.lAttribute);
            in_data1.lAttribute = in_data2.lAttribute;
            in_data1.bIsSetting |= !in_data1.nOption1.Equals(in_data2.nOption1);
            in_data1.nOption1 = in_data2.nOption1;
            in_data1.bIsSetting |= !in_data1.nOption2.Equals(in_data2.nOption2);
            in_data1.nOption2 = in_data2.nOption2;
            // The paper size counts as different when either width or height differs; the sizes
            // are compared by value before the whole stPaperSize is replaced.
            in_data1.bIsSetting |= !in_data1.stPaperSize.width.Equals(in_data2.stPaperSize.width) || !in_data1.stPaperSize.height.Equals(in_data2.stPaperSize.height);
            in_data1.stPaperSize = in_data2.stPaperSize;
            return in_data1.bIsSetting;
        }

        /// <summary>
        /// Unlike Cast, this copies lValue and builds the copy's paper size afresh through
        /// LongSizeExtensions.Clone.
        /// </summary>
        public static Data<T> Clone<T>(this Data<T> in_data)
            where T : struct
        {
            return new Data<T>()
            {
                bIsFixValue = in_data.bIsFixValue,
                bIsSetting = in_data.bIsSetting,
                lAttribute = in_data.lAttribute,
                lResult = in_data.lResult,
                lValue = in_data.lValue,
                nOption1 = in_data.nOption1,
                nOption2 = in_data.nOption2,
                stPaperSize = in_data.stPaperSize.Clone(),
            };
        }

        /// <summary>
        /// Compares nValue rather than the typed lValue, which lets records with different type
        /// parameters be compared; bIsSetting, bIsFixValue and lResult do not count. All six checks
        /// run, because &amp;= does not short-circuit. Only the case where both records are null is
        /// answered without reading fields.
        /// </summary>
        public static bool EqualsEx<T1, T2>(this Data<T1> in_data1, Data<T2> in_data2)
            where T1 : struct
            where T2 : struct
        {
            if (in_data1 == null && in_data2 == null) return true;

            bool flag = true;
            flag &= in_data1.lAttribute == in_data2.lAttribute;
            flag &= in_data1.nValue == in_data2.nValue;
            flag &= in_data1.nOption1 == in_data2.nOption1;
            flag &= in_data1.nOption2 == in_data2.nOption2;
            flag &= in_data1.stPaperSize.width == in_data2.stPaperSize.width;
            flag &= in_data1.stPaperSize.height == in_data2.stPaperSize.height;
            return flag;
        }

        /// <summary>
        /// A null record gives an empty string. Otherwise the value part shows nValue first, then
        /// lValue in parentheses, then typeof(T).Name.
        /// </summary>
        public static string ToStringEx<T>(this Data<T> in_data)
            where T : struct
        {
            if (in_data == null) return string.Empty;

            return string.Format("lAttribute:[{0}], lValue:[{1}({2}) - {3}], nOption1:[{4}], nOption2:[{5}], stPaperSize:[{6}x{7}]"
                                , in_data.lAttribute, in_data.nValue, in_data.lValue, typeof(T).Name
                                , in_data.nOption1, in_data.nOption2, in_data.stPaperSize.width, in_data.stPaperSize.height);
        }

    }

    static class DataInfExtensions
    {
        /// <summary>
        /// Merges all nineteen groups; |= does not short-circuit, so every group is merged even
        /// after one has returned true. The result is true when any group ends with bIsSetting set.
        /// Unlike SetData, nothing is sent to the SDK.
        /// </summary>
        public static bool Merge(this DataInf in_inf1, DataInf in_inf2)
        {
            bool flag = false;
            flag |= in_inf1.stAdjustNoMargins.Merge(in_inf2.stAdjustNoMargins);
            flag |= in_inf1.stBiDirectional.Merge(in_inf2.stBiDirectional);
            flag |= in_inf1.stColorManagement.Merge(in_inf2.stColorManagement);
            flag |= in_inf1.stColorManagementEx.Merge(in_inf2.stColorManagementEx);
            flag |= in_inf1.stCopies.Merge(in_inf2.stCopies);
            flag |= in_inf1.stInk.Merge(in_inf2.stInk);
            flag |= in_inf1.stMargins.Merge(in_inf2.stMargins);
            flag |= in_inf1.stMedia.Merge(in_inf2.stMedia);
            flag |= in_inf1.stMultipage.Merge(in_inf2.stMultipage);
            flag |= in_inf1.stMultipageOption.Merge(in_inf2.stMultipageOption);
            flag |= in_inf1.stOrientation.Merge(in_inf2.stOrientation);
            flag |= in_inf1.stPage.Merge(in_inf2.stPage);
            flag |= in_inf1.stPIMPrintable.Merge(in_inf2.stPIMPrintable);
            flag |= in_inf1.stQuality.Merge(in_inf2.stQuality);
            flag |= in_inf1.stRollAutocut.Merge(in_inf2.stRollAutocut);
            flag |= in_inf1.stRollLength.Merge(in_inf2.stRollLength);
            flag |= in_inf1.stSource.Merge(in_inf2.stSource);
            flag |= in_inf1.stSourceOption.Merge(in_inf2.stSourceOption);
            flag |= in_inf1.stTrimMode.Merge(in_inf2.stTrimMode);
            return flag;
        }

        /// <summary>
        /// Each group goes through Data&lt;T&gt;.Clone, so the new DataInf shares no group record
        /// with in_inf.
        /// </summary>
        public static DataInf Clone(this DataInf in_inf)
        {
            return new DataInf()
            {
                stAdjustNoMargins = in_inf.stAdjustNoMargins.Clone(),
                stBiDirectional = in_inf.stBiDirectional.Clone(),
                stColorManagement = in_inf.stColorManagement.Clone(),
                stColorManagementEx = in_inf.stColorManagementEx.Clone(),
                stCopies = in_inf.stCopies.Clone(),
                stInk = in_inf.stInk.Clone(),
                stMargins = in_inf.stMargins.Clone(),
                stMedia = in_inf.stMedia.Clone(),
                stMultipage = in_inf.stMultipage.Clone(),
                stMultipageOption = in_inf.stMultipageOption.Clone(),
                stOrientation = in_inf.stOrientation.Clone(),
                stPage = in_inf.stPage.Clone(),
                stPIMPrintable = in_inf.stPIMPrintable.Clone(),
                stQuality = in_inf.stQuality.Clone(),
                stRollAutocut = in_inf.stRollAutocut.Clone(),
                stRollLength = in_inf.stRollLength.Clone(),
                stSource = in_inf.stSource.Clone(),
                stSourceOption = in_inf.stSourceOption.Clone(),
                stTrimMode = in_inf.stTrimMode.Clone(),
            };
        }

        /// <summary>
        /// Returns true only when every group matches by DataExtensions.EqualsEx; as there, only
        /// the case where both inputs are null is handled before the groups are read.
        /// </summary>
        public static bool EqualsEx(this DataInf in_inf1, DataInf in_inf2)
        {
            if (in_inf1 == null && in_inf2 == null) return true;

            bool flag = true;
            flag &= in_inf1.stAdjustNoMargins.EqualsEx(in_inf2.stAdjustNoMargins);
            flag &= in_inf1.stBiDirectional.EqualsEx(in_inf2.stBiDirectional);
            flag &= in_inf1.stColorManagement.EqualsEx(in_inf2.stColorManagement);
            flag &= in_inf1.stColorManagementEx.EqualsEx(in_inf2.stColorManagementEx);
            flag &= in_inf1.stCopies.EqualsEx(in_inf2.stCopies);
            flag &= in_inf1.stInk.EqualsEx(in_inf2.stInk);
            flag &= in_inf1.stMargins.EqualsEx(in_inf2.stMargins);
            flag &= in_inf1.stMedia.EqualsEx(in_inf2.stMedia);
            flag &= in_inf1.stMultipage.EqualsEx(in_inf2.stMultipage);
            flag &= in_inf1.stMultipageOption.EqualsEx(in_inf2.stMultipageOption);
            flag &= in_inf1.stOrientation.EqualsEx(in_inf2.stOrientation);
            flag &= in_inf1.stPage.EqualsEx(in_inf2.stPage);
            flag &= in_inf1.stPIMPrintable.EqualsEx(in_inf2.stPIMPrintable);
            flag &= in_inf1.stQuality.EqualsEx(in_inf2.stQuality);
            flag &= in_inf1.stRollAutocut.EqualsEx(in_inf2.stRollAutocut);
            flag &= in_inf1.stRollLength.EqualsEx(in_inf2.stRollLength);
            flag &= in_inf1.stSource.EqualsEx(in_inf2.stSource);
            flag &= in_inf1.stSourceOption.EqualsEx(in_inf2.stSourceOption);
            flag &= in_inf1.stTrimMode.EqualsEx(in_inf2.stTrimMode);
            return flag;
        }

    }

}

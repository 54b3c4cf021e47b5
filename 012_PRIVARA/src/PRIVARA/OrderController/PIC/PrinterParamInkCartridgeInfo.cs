/*
 * Holds one ink cartridge's details copied out of a native PICEX_PRINTERPARAM_ICINFOW: two strings
 * plus a set of numeric and enum values. Set, run by the constructor, copies every field at once,
 * and the private setters keep the object read-only afterwards. PrinterParamCommand and
 * PrinterParamStatus receive arrays of these from Module1.ReadInkCartridgeInfos.
 */
using System.Runtime.ExceptionServices;

namespace PRIVARA.OrderController.PIC
{
    /// <summary>
    /// プリンタパラメータのインク・カートリッジ情報構造体
    /// </summary>
    public class PrinterParamInkCartridgeInfo
    {
        private string __pszName;
        /// <summary>
        /// The native value is cast without any check, so whatever combination of bits it holds is
        /// kept as is.
        /// </summary>
        private InkCartridgeColorBit __ulColorBit;
        /// <summary>
        /// Copied as received, with no clamping to a percentage range.
        /// </summary>
        private int __lRemain;
        private InkCartridgeCondition __lCondition;
        private InkCartridgeGenuine __lGenuine;
        private int __lCapacity;
        /// <summary>
        /// lYear and lMonth are stored as separate raw integers; nothing here combines or validates
        /// them as a date.
        /// </summary>
        private int __lYear;
        private int __lMonth;
        private int __lManufactureResult;
        private string __pszManufacture;

        #pragma warning disable 0067

        /// <summary>
        /// インク・カートリッジ名
        /// </summary>
        public string pszName
        {
            get { return __pszName; }
            private set { __pszName = value; }
        }

        /// <summary>
        /// インク・カートリッジの色ビットマスク
        /// </summary>
        public InkCartridgeColorBit ulColorBit
        {
            get { return __ulColorBit; }
            private set { __ulColorBit = value; }
        }        

        /// <summary>
        /// インク・カートリッジの残量[パーセント]
        /// </summary>
        public int lRemain
        {
            get { return __lRemain; }
            private set { __lRemain = value; }
        }

        /// <summary>
        /// インク・カートリッジの状態
        /// </summary>
        public InkCartridgeCondition lCondition
        {
            get { return __lCondition; }
            private set { __lCondition = value; }
        }

        /// <summary>
        /// インク・カートリッジの純正情報
        /// </summary>
        public InkCartridgeGenuine lGenuine
        {
            get { return __lGenuine; }
            private set { __lGenuine = value; }
        }

        /// <summary>
        /// インク・カートリッジの容量
        /// </summary>
        public int lCapacity
        {
            get { return __lCapacity; }
            private set { __lCapacity = value; }
        }

        /// <summary>
        /// インク・カートリッジの製造期限（年）
        /// </summary>
        public int lYear
        {
            get { return __lYear; }
            private set { __lYear = value; }
        }

        /// <summary>
        /// インク・カートリッジの製造期限（月）
        /// </summary>
        public int lMonth
        {
            get { return __lMonth; }
            private set { __lMonth = value; }
        }

        /// <summary>
        /// 製造元BDCコードのダウンロード結果(製造元BDCコードがFFFFFFFFの場合以外)
        /// </summary>
        public int lManufactureResult
        {
            get { return __lManufactureResult; }
            private set { __lManufactureResult = value; }
        }

        /// <summary>
        /// 製造元のメーカー名(製造元BDCコードがFFFFFFFFの場合以外)
        /// </summary>
        public string pszManufacture
        {
            get { return __pszManufacture; }
            private set { __pszManufacture = value; }
        }
       
        #pragma warning restore 0067

        internal unsafe PrinterParamInkCartridgeInfo(PICEX_PRINTERPARAM_ICINFOW* in_obj)
        {
            Set(in_obj);
        }

        internal unsafe void Set(PICEX_PRINTERPARAM_ICINFOW* in_obj)
        {
            // Both strings are read from UTF-16 pointers up to their '\0' into new managed
            // strings, so this object stays valid after the native strings are freed.
            __pszName = new string((char*)(in_obj->pszName));
            __ulColorBit = (InkCartridgeColorBit)in_obj->ulColorBit;
            __lRemain = in_obj->lRemain;
            // lCondition and lGenuine are cast from the native integers without checking that the
            // values are defined in their enums.
            __lCondition = (InkCartridgeCondition)in_obj->lCondition;
            __lGenuine = (InkCartridgeGenuine)in_obj->lGenuine;
            __lCapacity = in_obj->lCapacity;
            __lYear = in_obj->lYear;
            __lMonth = in_obj->lMonth;
            __lManufactureResult = in_obj->lManufactureResult;
            __pszManufacture = new string((char*)(in_obj->pszManufacture));
        }
    }
}

/*
 * Describes a printer model as reported by the driver. Set copies a PIC_PRINTERTYPEW into one
 * property per field it reads, casting most integers to their enums and wrapping the
 * extension-function table pointer in an ExFunctions object. All setters are private, so values
 * change only through Set. The ExFunctions instance is the one member holding unmanaged memory,
 * which a caller frees by disposing pExFunctions.
 */
using System.Runtime.ExceptionServices;

namespace PRIVARA.OrderController.PIC 
{
    /// <summary>
    /// プリンタ情報
    /// </summary>
    public class PrinterSpecifies
    {
        private Extension __lEpsonParam;
        private PrinterType __lPrinterType;
        private TypeEx __lPrinterTypeEx;
        private TypeCD __lPrinterTypeCD;
        /// <summary>
        /// Kept as a plain int, the only value here not cast to an enum, so any number the driver
        /// reports is stored unchanged.
        /// </summary>
        private int __lPrinterYear;
        private PIMSupport __lPIMPrintSupportFunc;
        private TypeAPF __lPrinterTypeAPF;
        /// <summary>
        /// Owns a native copy of the driver's function table, freed when a caller disposes the
        /// object returned by pExFunctions; PrinterSpecifies itself is not IDisposable.
        /// </summary>
        private ExFunctions __pExFunctions;
        private TypeEC __lPrinterTypeEC;
        private IccProfile __lPrinterTypeICCProfile;
        private InkSet __lPrinterTypeInkSet;
        private TypeDoubleSided __lPrinterTypeDoubleSided;
        private InternalVersion __lExtensionFunction;
        private TypeEC2004 __lPrinterTypeEC2004;

        #pragma warning disable 0067

        /// <summary>
        /// プリンタの提供元
        /// </summary>
        public Extension lEpsonParam 
        {
            get { return __lEpsonParam; }
            private set { __lEpsonParam = value; }
        }

        /// <summary>
        /// プリンタの機種名
        /// </summary>
        public PrinterType lPrinterType
        {
            get { return __lPrinterType; }
            private set { __lPrinterType = value; }
        }

        /// <summary>
        /// プリンタの機種名での、製品分類の提供元固有文字
        /// </summary>
        public TypeEx lPrinterTypeEx
        {
            get { return __lPrinterTypeEx; }
            private set { __lPrinterTypeEx = value; }
        }
    
        /// <summary>
        /// プリンタの機種分類記号
        /// </summary>
        public TypeCD lPrinterTypeCD
        {
            get { return __lPrinterTypeCD; }
            private set { __lPrinterTypeCD = value; }
        }

        /// <summary>
        /// プリンタの製品発表時の西暦下2桁
        /// </summary>
        public int lPrinterYear
        {
            get { return __lPrinterYear; }
            private set { __lPrinterYear = value; }
        }

        /// <summary>
        /// PIMの直接印刷機能で使用されている拡張機能のサポートを示す
        /// </summary>
        public PIMSupport lPIMPrintSupportFunc
        {
            get { return __lPIMPrintSupportFunc; }
            private set { __lPIMPrintSupportFunc = value; }
        }

        /// <summary>
        /// 袋用紙名の有効無効
        /// </summary>
        public TypeAPF lPrinterTypeAPF
        {
            get { return __lPrinterTypeAPF; }
            private set { __lPrinterTypeAPF = value; }
        }

        /// <summary>
        /// 各拡張関数のサポートフィールド
        /// </summary>
        public ExFunctions pExFunctions
        {
            // Returns the same ExFunctions instance each time; once a caller disposes it, every
            // Is…Supported check on it returns false.
            get { return __pExFunctions; }
            private set { __pExFunctions = value; }
        }

        /// <summary>
        /// プリンタの機種分類記号
        /// </summary>
        public TypeEC lPrinterTypeEC
        { 
            get { return __lPrinterTypeEC; }
            private set { __lPrinterTypeEC = value; }
        }

        /// <summary>
        /// 対応Icc種別
        /// </summary>
        public IccProfile lPrinterTypeICCProfile 
        { 
            get { return __lPrinterTypeICCProfile; }
            private set { __lPrinterTypeICCProfile = value; }
        }

        /// <summary>
        /// 対応インクセット
        /// </summary>
        public InkSet lPrinterTypeInkSet 
        { 
            get { return __lPrinterTypeInkSet; }
            private set { __lPrinterTypeInkSet = value; }
        }

        /// <summary>
        /// 対応両面印刷機能
        /// </summary>
        public TypeDoubleSided lPrinterTypeDoubleSided
        {
            get { return __lPrinterTypeDoubleSided; }
            private set { __lPrinterTypeDoubleSided = value; }
        }

        /// <summary>
        /// 拡張設定機能対応バージョン
        /// </summary>
        public InternalVersion lExtensionFunction
        {
            get { return __lExtensionFunction; }
            private set { __lExtensionFunction = value; }
        }

        /// <summary>
        /// 機種分類記号[2004]
        /// </summary>
        public TypeEC2004 lPrinterTypeEC2004
        {
            get { return __lPrinterTypeEC2004; }
            private set { __lPrinterTypeEC2004 = value; }
        }

        #pragma warning restore 0067

        /// <summary>
        /// Set does all the copying, so the object is complete as soon as construction returns.
        /// </summary>
        internal unsafe PrinterSpecifies(PIC_PRINTERTYPEW* in_obj)
        {
            Set(in_obj);
        }

        internal unsafe void Set(PIC_PRINTERTYPEW* in_obj)
        {
            // Each enum cast keeps the native number even when the enum defines no member for it,
            // so code that switches on these properties should handle unknown values with a
            // default case.
            __lEpsonParam = (Extension)in_obj->lEpsonParam;
            __lPrinterType = (PrinterType)in_obj->lPrinterType;
            __lPrinterTypeEx = (TypeEx)in_obj->lPrinterTypeEx;
            __lPrinterTypeCD = (TypeCD)in_obj->lPrinterTypeCD;
            __lPrinterYear = in_obj->lPrinterYear;
            __lPIMPrintSupportFunc = (PIMSupport)in_obj->lPIMPrintSupportFunc;
            __lPrinterTypeAPF = (TypeAPF)in_obj->lPrinterTypeAPF;
            // The wrapper created here owns the function table, so calling Set again replaces it
            // without disposing the previous one.
            __pExFunctions = new ExFunctions((nint)in_obj->pExFunctions);
            __lPrinterTypeEC = (TypeEC)in_obj->lPrinterTypeEC;
            __lPrinterTypeICCProfile = (IccProfile)in_obj->lPrinterTypeICCProfile;
            __lPrinterTypeInkSet = (InkSet)in_obj->lPrinterTypeInkSet;
            __lPrinterTypeDoubleSided = (TypeDoubleSided)in_obj->lPrinterTypeDoubleSided;
            __lExtensionFunction = (InternalVersion)in_obj->lExtensionFunction;
            // lPrinterTypeEC2004 and lPrinterTypeEC come from separate native fields and go into
            // separate enums; nothing here relates the two.
            __lPrinterTypeEC2004 = (TypeEC2004)in_obj->lPrinterTypeEC2004;
        }
    }
}

/*
 * Copies a native printer-parameter command record into managed form: two ink-cartridge counts and
 * an array of PrinterParamInkCartridgeInfo read by Module1.ReadInkCartridgeInfos. Set, called by
 * the constructor, is the only writer.
 */
using System.Runtime.ExceptionServices;

namespace PRIVARA.OrderController.PIC
{
    /// <summary>
    /// プリンタパラメータのコマンド構造体
    /// </summary>
    public class PrinterParamCommand
    {
        private int __lIcCount;
        private int __lIcCountGet;
        private PrinterParamInkCartridgeInfo[] __pstIcInfo;

        #pragma warning disable 0067

        /// <summary>
        /// ユーザ指定した_stIcInfoの配列数
        /// </summary>
        public int lIcCount
        {
            get { return __lIcCount; }
            private set { __lIcCount = value; }
        }

        /// <summary>
        /// 実際に、ユーザから取得したインク・カートリッジの数
        /// </summary>
        public int lIcCountGet
        {
            get { return __lIcCountGet; }
            private set { __lIcCountGet = value; }
        }

        /// <summary>
        /// 検出したインク・カートリッジのインク・カートリッジ情報配列
        /// </summary>
        public PrinterParamInkCartridgeInfo[] pstIcInfo
        {
            get { return __pstIcInfo; }
            private set { __pstIcInfo = value; }
        }

        #pragma warning restore 0067

        internal unsafe PrinterParamCommand(PICEX_PRINTERPARAM_COMMANDW* in_obj)
        {
            Set(in_obj);
        }

        internal unsafe void Set(PICEX_PRINTERPARAM_COMMANDW* in_obj)
        {
            __lIcCount = in_obj->lIcCount;
            __lIcCountGet = in_obj->lIcCountGet;
            // The element count handed to the reader is lIcCount, not lIcCountGet. With lIcCount 4
            // and lIcCountGet 2, it is asked for 4 entries.
            __pstIcInfo = Module1.ReadInkCartridgeInfos((int)in_obj->pstIcInfo, in_obj->lIcCount);
        }
    }
}

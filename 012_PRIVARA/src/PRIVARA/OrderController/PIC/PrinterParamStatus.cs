/*
 * Builds the managed form of a native printer status. Set casts the genuine-check mode, stores the
 * cartridge and tank counts, and has Module1 read an array of PrinterParamInkCartridgeInfo and an
 * array of PrinterParamTankInfo using those counts. It then copies the serial number.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace PRIVARA.OrderController.PIC
{
    /// <summary>
    /// プリンタパラメータのステータス構造体
    /// </summary>
    public class PrinterParamStatus
    {
        private StatusGenuineCheckMode __lGenuineCheckMode;
        private int __lIcCount;
        private PrinterParamInkCartridgeInfo[] __pstIcInfo;
        private int __lTankCount;
        private PrinterParamTankInfo[] __pstTankInfo;
        private string __pucSerialNo;

        #pragma warning disable 0067

        /// <summary>
        /// 純正インク・カートリッジ/タンク使用モード
        /// </summary>
        public StatusGenuineCheckMode lGenuineCheckMode
        {
            get { return __lGenuineCheckMode; }
            private set { __lGenuineCheckMode = value; }
        }

        /// <summary>
        /// 検出したインク・カートリッジの数
        /// </summary>
        public int lIcCount
        {
            get { return __lIcCount; }
            private set { __lIcCount = value; }
        }

        /// <summary>
        /// 検出したインク・カートリッジのインク・カートリッジ情報配列
        /// </summary>
        public PrinterParamInkCartridgeInfo[] pstIcInfo
        {
            get { return __pstIcInfo; }
            private set { __pstIcInfo = value; }
        }

        /// <summary>
        /// 検出したインクタンクの数
        /// </summary>
        public int lTankCount
        {
            get { return __lTankCount; }
            private set { __lTankCount = value; }
        }

        /// <summary>
        /// 検出したインクタンクのインクタンク情報配列
        /// </summary>
        public PrinterParamTankInfo[] pstTankInfo
        {
            get { return __pstTankInfo; }
            private set { __pstTankInfo = value; }
        }

        /// <summary>
        /// シリアルNo
        /// </summary>
        public string pucSerialNo
        {
            get { return __pucSerialNo; }
            private set { __pucSerialNo = value; }
        }
       
        #pragma warning restore 0067

        internal unsafe PrinterParamStatus(PICEX_PRINTERPARAM_STATUSW* in_obj)
        {
            Set(in_obj);
        }

        internal unsafe void Set(PICEX_PRINTERPARAM_STATUSW* in_obj)
        {
            // The mode is cast without a range check, so undefined values are kept.
            __lGenuineCheckMode = (StatusGenuineCheckMode)in_obj->lGenuineCheckMode;
            __lIcCount = in_obj->lIcCount;
            // Each array is read with the count stored on the line before it, so lIcCount and
            // lTankCount are exactly the sizes handed to the readers.
            __pstIcInfo = Module1.ReadInkCartridgeInfos((int)in_obj->pstIcInfo, in_obj->lIcCount);
            __lTankCount = in_obj->lTankCount;
            __pstTankInfo = Module1.ReadTankInfos((int)in_obj->pstTankInfo, in_obj->lTankCount);
            // The serial number is read as an ANSI string through Marshal.PtrToStringAnsi, unlike
            // the UTF-16 char* strings elsewhere in these wrappers. The native field must
            // therefore point at single-byte text ending in '\0'.
            __pucSerialNo = Marshal.PtrToStringAnsi((IntPtr) in_obj->pucSerialNo);
        }
    };
}

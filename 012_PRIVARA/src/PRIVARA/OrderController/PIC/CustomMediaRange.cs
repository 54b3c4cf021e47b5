/*
 * Turns a native PICEX_CUSTOMMEDIARANGE into a changed flag, a count and an array of CustomMedia
 * objects. Set converts the flag and stores the count, then has Module1.ReadCustomMedia build the
 * array from the native pointer and that same count.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace PRIVARA.OrderController.PIC
{
    /// <summary>
    /// カスタムメディア設定対象用紙一覧情報
    /// </summary>
    public class CustomMediaRange
    {
        private bool __bIsChanged;
        private int __lDataCount;
        private CustomMedia[] __pData;

        #pragma warning disable 0067

        /// <summary>
        /// 最後に取得した一覧より情報が変更されていれば、true（カスタムメディアの場合のみ）
        /// </summary>
        public bool bIsChanged
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return __bIsChanged; }
            [param: MarshalAs(UnmanagedType.U1)]
            private set { __bIsChanged = value; }
        }     

        /// <summary>
        /// カスタムメディアIDの数
        /// </summary>
        public int lDataCount
        {
            get { return __lDataCount; }
            private set { __lDataCount = value; }
        }

        /// <summary>
        /// カスタムメディアID配列
        /// </summary>
        public CustomMedia[] pData
        {
            get { return __pData; }
            private set { __pData = value; }
        }

        #pragma warning restore 0067

        internal unsafe CustomMediaRange(PICEX_CUSTOMMEDIARANGE* in_obj)
        {
            Set(in_obj);
        }

        internal unsafe void Set(PICEX_CUSTOMMEDIARANGE* in_obj)
        {
            // Same flag rule as CustomMedia: any nonzero value becomes true and only 0 becomes
            // false.
            int tmp = (Convert.ToInt32((in_obj->bIsChanged != 0)));
            __bIsChanged = (tmp == 0) ? false : true;
            // The native count is stored as received and is also the element count handed to
            // ReadCustomMedia on the next line.
            __lDataCount = in_obj->lDataCount;
            __pData = Module1.ReadCustomMedia((int)in_obj->pData, in_obj->lDataCount);
        }
    }
}

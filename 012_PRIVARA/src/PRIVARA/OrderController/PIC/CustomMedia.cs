/*
 * Copies one custom-media entry, an enable flag and a numeric ID, out of a native
 * PICEX_CUSTOMMEDIA into read-only properties; only Set, run by the constructor, writes them.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace PRIVARA.OrderController.PIC
{
    /// <summary>
    /// カスタムメディア設定情報
    /// </summary>
    public class CustomMedia
    {
        private bool __bIsEnable;
        private int __lCustomMediaID;

        #pragma warning disable 0067

        /// <summary>
        /// カスタムメディア設定の有無
        /// </summary>
        public bool bIsEnable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return __bIsEnable; }
            [param: MarshalAs(UnmanagedType.U1)]
            private set { __bIsEnable = value; }
        }

        /// <summary>
        /// カスタムメディアID
        /// </summary>
        public int lCustomMediaID
        {
            get { return __lCustomMediaID; }
            private set { __lCustomMediaID = value; }
        }

        #pragma warning restore 0067

        internal unsafe CustomMedia(PICEX_CUSTOMMEDIA* in_obj)
        {
            Set(in_obj);
        }

        internal unsafe void Set(PICEX_CUSTOMMEDIA* in_obj)
        {
            // Any nonzero native flag becomes true: for 2, (2 != 0) is true, ToInt32 gives 1, and
            // 1 maps to true. Only 0 gives false.
            int tmp = (Convert.ToInt32((in_obj->bIsEnable!=0)));
            __bIsEnable = (tmp == 0) ? false : true;
            __lCustomMediaID = in_obj->lCustomMediaID;
        }
    }
}

/*
 * Holds a managed copy of a native PICEX_CUSTOM_BACKPRINTW back-printing record. Set fills it, and
 * the constructor calls Set. ToNative passes a caller-supplied struct to Get and returns it.
 * Unlike the other wrappers here, every property has a public setter, so callers may change any
 * value after construction.
 */
using System;
using System.Runtime.ExceptionServices;

namespace PRIVARA.OrderController.PIC
{
    /// <summary>
    /// 裏面印刷情報
    /// </summary>
    public partial class BackPrint
    {
        private BackPrintOption __ulOption;
        private Int16 __nMaxChar;
        private Int16 __nMaxDataSize;
        private string __szTextFirst;
        private string __szTextSecond;

        #pragma warning disable 0067

         /// <summary>
         /// ulOptionでの設定可能な値
         /// </summary>
         public BackPrintOption ulOption
         {
             get {return __ulOption;}
             set { __ulOption = value; }
         }

         /// <summary>
         /// 裏面印刷設定可能文字数
         /// 文字コード UTF-16
         /// 文字列は\0を1文字と考えたときの、文字数で指定する
         /// </summary>
         public Int16 nMaxChar
         {
             get {return __nMaxChar;}
             set { __nMaxChar = value; }
         }

         /// <summary>
         /// DeviceContext::BackPrintDataの サイズ情報。
         /// 固定値 256
         /// </summary>
         public Int16 nMaxDataSize
         {
             get {return __nMaxDataSize;}
             set { __nMaxDataSize = value; }
         }

         /// <summary>
         /// ulOptionがBACKPRINTCUSTOMのとき、設定可能な1行目の文字列の最大文字数
         /// ulOptionが上記以外のとき、2行目の文字列は-1に設定。
         /// </summary>
         public string szTextFirst
         {
             get {return __szTextFirst;}
             set { __szTextFirst = value; }
         }

         /// <summary>
         /// ulOptionがBACKPRINTCUSTOMのとき、設定可能な2行目の文字列の最大文字数
         /// ulOptionが上記以外のとき、2行目の文字列は-1に設定。
         /// </summary>
         public string szTextSecond
         {
            get { return __szTextSecond; }
            set { __szTextSecond = value; }
         }

        #pragma warning restore 0067

        internal unsafe BackPrint(PICEX_CUSTOM_BACKPRINTW* in_obj)
        {
            Set(in_obj);
        }

        /// <summary>
        /// Writes into the struct the caller passes instead of allocating one, and returns that
        /// same pointer, so the caller owns that memory and must keep it alive while the pointer is
        /// used.
        /// </summary>
        internal unsafe PICEX_CUSTOM_BACKPRINTW* ToNative(PICEX_CUSTOM_BACKPRINTW* s)
        {
            Get(s);
            return s;
        }

        internal unsafe void Set(PICEX_CUSTOM_BACKPRINTW* in_obj)
        {
            // The cast to BackPrintOption does not check that the value is defined in the enum, so
            // an unknown number is kept as it is.
            __ulOption = (BackPrintOption)in_obj->ulOption;
            __nMaxChar = in_obj->nMaxChar;
            __nMaxDataSize = in_obj->nMaxDataSize;
            // Both text lines sit inline in the native struct, so their address is taken and read
            // as UTF-16 up to the first '\0'. The managed strings are copies and stay valid after
            // the struct is freed.
            __szTextFirst = new string((char*)&(in_obj->szTextFirst));
            __szTextSecond = new string((char*)&(in_obj->szTextSecond));
        }
    };
}

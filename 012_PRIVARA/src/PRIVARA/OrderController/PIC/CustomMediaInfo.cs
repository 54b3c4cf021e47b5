/*
 * Copies one custom-media item, a numeric key plus a key name and a value string, out of a native
 * PICEX_CUSTOMMEDIAINFO. The setters are private, so Set, called by the constructor, is the only
 * writer.
 */
using System.Runtime.ExceptionServices;

namespace PRIVARA.OrderController.PIC
{
    /// <summary>
    /// カスタムメディア対象情報
    /// </summary>
    public class CustomMediaInfo
    {
        private int __lKey;
        private string __pszKey;
        private string __pszValue;

        #pragma warning disable 0067

        /// <summary>
        /// カスタムメディアの対象となる項目
        /// </summary>
        public int lKey
        {
            get { return __lKey; }
            private set { __lKey = value; }
        }

        /// <summary>
        /// 項目名
        /// </summary>
        public string pszKey
        {
            get { return __pszKey; }
            private set { __pszKey = value; }
        }

        /// <summary>
        /// 設定値
        /// </summary>
        public string pszValue
        {
            get { return __pszValue; }
            private set { __pszValue = value; }
        }

        #pragma warning restore 0067

        internal unsafe CustomMediaInfo(PICEX_CUSTOMMEDIAINFO* in_obj)
        {
            Set(in_obj);
        }

        internal unsafe void Set(PICEX_CUSTOMMEDIAINFO* in_obj)
        {
            __lKey = in_obj->lKey;
            // pszKey and pszValue are pointers to UTF-16 text. Each is read up to its '\0' into a
            // new managed string, so the native buffers may be freed afterwards without affecting
            // this object.
            __pszKey = new string((char*)(in_obj->pszKey));
            __pszValue = new string((char*)(in_obj->pszValue));
        }
    }
}

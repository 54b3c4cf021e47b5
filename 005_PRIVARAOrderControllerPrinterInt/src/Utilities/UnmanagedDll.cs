namespace PRIVARA.OrderController.PrinterInterface.Utilities
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Dllを読み込むクラス。
    /// Dllがなくてもエラーが出ないように処理する
    /// </summary>
    internal partial class UnmanagedDll : SafeHandle
    {
        /// <summary>
        /// ライブラリーのハンドルを返します。
        /// </summary>
        /// <param name="in_lpFileName"> ファイル名 </param>
        /// <returns> モジュールのハンドル </returns>
        [DllImport("kernel32", SetLastError = true)]
        private static extern IntPtr LoadLibrary(string in_lpFileName);

        /// <summary> 
        /// 指定されたモジュールを開放します。
        /// </summary>
        /// <param name="in_hModule"> 解放するモジュール </param>
        /// <returns> 関数が正常に終了した場合、戻り値は TRUE になります。最後に GetLastError を呼び出し、
        /// 関数失敗の原因となったエラーのエラー コードを取得します。 </returns>
        [DllImport("kernel32", SetLastError = true)]
        private static extern bool FreeLibrary(IntPtr in_hModule);

        /// <summary>
        /// 指定された Dynamic-Link ライブラリ (DLL) からエクスポートされている関数 (プロシージャ) のアドレスを取得します。
        /// </summary>
        /// <param name="in_hModule">
        /// 呼び出し先プリンタ独自アプリケーションのモジュールを識別するハンドル。
        /// LoadLibrary または GetModuleHandle によって返されます。GetModuleHandle によって返されたハンドルには
        /// GET_MODULE_HANDLE_EX_FLAG_PIN フラグを設定しないでください。
        /// これにより、プリンタ独自アプリケーションの参照カウントが増加し、参照カウントが悪影響を受ける可能性があります。
        /// </param>
        /// <param name="in_lpProcName">
        /// 呼び出し先プリンタ独自アプリケーションの名前
        /// </param>
        /// <returns>
        /// 正常に終了した場合、戻り値は DLL でエクスポートされている関数のアドレスです。
        /// 失敗した場合、NULL になります。
        /// さらに情報を得るには、GetLastError を呼び出します。
        /// </returns>
        [DllImport("kernel32", SetLastError = true)]
        private static extern IntPtr GetProcAddress(IntPtr in_hModule, string in_lpProcName);

        /// <summary>
        /// Dll読み込み失敗時
        /// </summary>
        public override bool IsInvalid
        {
            // A zero handle means LoadLibrary failed, for example because the DLL is absent. The
            // constructor does not throw, so callers check IsInvalid.
            get { return this.IsClosed || handle == IntPtr.Zero; }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="in_library"> DLL文字列 </param>
        public UnmanagedDll(string in_library)
            : base(IntPtr.Zero, true)
        {
            // Returns zero on failure. SetLastError lets Marshal.GetLastWin32Error report the
            // reason.
            var dll = IsLoaderAvailable ? LoadLibrary(in_library) : LoadStandIn(in_library);

            // Stored in SafeHandle, which calls ReleaseHandle only when IsInvalid is false, so a
            // failed load is never freed.
            this.SetHandle(dll);
        }

        /// <summary>
        /// Dllを閉じる
        /// </summary>
        /// <returns> 開放</returns>
        protected override bool ReleaseHandle()
        {
            // After this runs, delegates from GetFunction point into a possibly unloaded module
            // and must not be called.
            return _isStandIn || FreeLibrary(handle);
        }

        /// <summary>
        /// delegateを定義する
        /// </summary>
        /// <typeparam name="TDelegate"> voidまたはtypedef</typeparam>
        /// <param name="in_entryPoint"> 関数名</param>
        /// <returns> 引数内容 </returns>
        public TDelegate GetFunction<TDelegate>(string in_entryPoint) where TDelegate : class
        {

            // The class constraint cannot require a delegate type, so it is checked at run time.
            if (!typeof(TDelegate).IsSubclassOf(typeof(Delegate)))
            {
                throw new ArgumentException();
            }

            // With an invalid handle or an unexported name this yields zero, and the method
            // returns null.
            var fnPtr = _isStandIn ? GetStandInFunction(in_entryPoint, typeof(TDelegate)) : GetProcAddress(handle, in_entryPoint);

            if (fnPtr != IntPtr.Zero)
            {
                return Marshal.GetDelegateForFunctionPointer(fnPtr, typeof(TDelegate)) as TDelegate;
            }
            else
            {
                return null;
            }
        }
    }
}

namespace PRIVARA.OrderController {
	using System;
	using System.Text;
	using System.Threading;
	using System.Diagnostics;
	using System.Runtime.InteropServices;
	internal class AppDomainKicker : IAppKicker {
		#region "プライベート変数"
		/// <summary>
		/// 同期オブジェクト
		/// </summary>
		private readonly object _lock = new object();
		/// <summary>
		/// スレッド
		/// </summary>
		private Thread _startupThread;

		/// <summary>
		/// アプリケーションドメイン
		/// </summary>
		private AppDomain _appDomain;
		#endregion
		#region 変数宣言、インポートライブラリ宣言
		/// <summary>
		/// WM_CLOSE
		/// </summary>
		private const int WM_CLOSE = 0x10;
		/// <summary>
		/// WM_DESTROY
		/// </summary>
		private const int WM_DESTROY = 0x02;
		/// <summary>
		/// WM_QUIT
		/// </summary>
		private const int WM_QUIT = 0x12;

		/// <summary>
		/// コールバック
		/// </summary>
		/// <param name="hwnd"></param>
		/// <param name="lParam"></param>
		/// <returns></returns>
		private delegate int WNDENUMPROC(IntPtr hwnd, int lParam);

		/// <summary>
		/// トップレベルウィンドウの列挙
		/// </summary>
		/// <param name="lpEnumFunc"></param>
		/// <param name="lParam"></param>
		/// <returns></returns>
		[DllImport("user32.dll", EntryPoint = "EnumWindows")]
		private static extern int EnumWindows(WNDENUMPROC lpEnumFunc, int lParam);
		/// <summary>
		/// クラス名取得
		/// </summary>
		/// <param name="hWnd"></param>
		/// <param name="lpClassName"></param>
		/// <param name="nMaxCount"></param>
		/// <returns></returns>
		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		private static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);
		/// <summary>
		/// ウィンドウのハンドルに対して、指定されたメッセージを送信
		/// </summary>
		/// <param name="hwnd"></param>
		/// <param name="wMsg"></param>
		/// <param name="wParam"></param>
		/// <param name="lParam"></param>
		/// <returns></returns>
		[DllImport("user32.dll")]
		private static extern int PostMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);
		#endregion
		#region IAppKicker の実装
		/// <summary>
		///	メッセージを送信するプロセスの有無
		/// </summary>
		public bool IsAnotherProcess {
			get {
				return false;
			}
		}
		/// <summary>
		/// 起動
		/// </summary>
		/// <param name="in_param"></param>
		public void Startup(string in_appName, params string[] in_params) {
			// Only one launch at a time: a call while the thread or domain still exists does
			// nothing.
			if (null == _startupThread && null == _appDomain) {
				// ExecuteAssembly blocks until the assembly's entry point returns, so it runs on
				// its own thread to keep the caller free.
				_startupThread = new Thread(() => {
					_appDomain = AppDomain.CreateDomain(in_appName);
					try {
						_appDomain.ExecuteAssembly(in_appName, in_params);
						Trace.WriteLine(_appDomain.FriendlyName, "AppDomain Close");
					} catch (AppDomainUnloadedException) {
						Trace.WriteLine("AppDomain is already unloaded.", "AppDomainUnloadedException");
					} finally {
						// Cleared under the lock KillAppDomain holds, so the field is not cleared
						// in the middle of an unload.
						lock (_lock) {
							_appDomain = null;
						}
					}
				});
				// STA is needed for WPF or Windows Forms UI in the launched assembly.
				_startupThread.SetApartmentState(ApartmentState.STA);
				_startupThread.Start();
			}
		}
		/// <summary>
		/// 終了
		/// </summary>
		/// <param name="in_isForce"></param>
		public void Shutdown(bool in_isForce = false) {
			// Unloading first lets ExecuteAssembly end on the startup thread, so Join below can
			// return.
			KillAppDomain(in_isForce);

			if (null != _startupThread && true == _startupThread.IsAlive) {
				_startupThread.Interrupt();
				_startupThread.Join();
			}
			_startupThread = null;
		}
		#endregion
		#region プライベートメソッド
		/// <summary>
		/// コンストラクター
		/// </summary>
		public AppDomainKicker()
			: base() {
		}
		/// <summary>
		/// App Domain終了
		/// </summary>
		/// <param name="in_isForce"></param>
		private void KillAppDomain(bool in_isForce) {
			try {
				lock (_lock) {
					if (null != _appDomain) {
						if (null != _appDomain) {
							// Windows are asked to close before the unload only when forced.
							if (true == in_isForce) {
								CloseWindow();
							}
							Trace.WriteLine(_appDomain.FriendlyName, "AppDomain Unload (Request)");
							AppDomain.Unload(_appDomain);
						}
					}
				}
			} catch (CannotUnloadAppDomainException) {
				Trace.WriteLine(_appDomain.FriendlyName, "AppDomain Unload - CannotUnloadAppDomainException");
			} finally {
			}
		}

		/// <summary>
		/// App Domainに表示されているウィンドウに終了を送信
		/// </summary>
		private void CloseWindow() {
			// Runs under the lock with _appDomain set; it matches top-level windows whose class
			// name contains the friendly name, which is the assembly name given to Startup.
			EnumWindows((hwnd, lParam) => {
				StringBuilder sb = new StringBuilder(255);
				GetClassName(hwnd, sb, sb.Capacity);

				if (sb.ToString().Contains(_appDomain.FriendlyName)) {
					PostMessage(hwnd, WM_CLOSE, 0, 0);
					PostMessage(hwnd, WM_DESTROY, 0, 0);
					PostMessage(hwnd, WM_QUIT, 0, 0);
				}

				// Nonzero keeps EnumWindows going, so every matching window gets the messages.
				return 1;
			}, 0);
		}
		#endregion
	}
}

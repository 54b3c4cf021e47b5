namespace PRIVARA.OrderController {
	internal class AppKicker {
		/// <summary>
		/// インスタンス取得
		/// </summary>
		/// <param name="in_isAnotherProcess"></param>
		/// <returns></returns>
		public static IAppKicker GetKicker(bool in_isAnotherProcess = false) {
			// The default false gives the in-process AppDomain kicker; true gives ProcessKicker.
			if (in_isAnotherProcess) {
				return new ProcessKicker();
			} else {
				return new AppDomainKicker();
			}
		}
		/// <summary>
		/// コンストラクター
		/// </summary>
		private AppKicker() {
		}
	}
}

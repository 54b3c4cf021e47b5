/*
 * Holds one lazily created ConfigTableAdapter for the summary sheet code; a failed Load sets it
 * back to null, so the next access tries again. CurrencyStringFormat is "C" plus the current
 * culture's currency digits, e.g. "C2".
 */
using System.Globalization;
using PRIVARA.OrderController.DB;
using PRIVARA.OrderController.DB.Config;

namespace PRIVARA.OrderController.SummarySheet {
	static class Config {
		private static ConfigTableAdapter _config = null;

		public static ConfigTableAdapter Adapter {
			get {
				if (_config == null) {
					_config = new ConfigTableAdapter ();
					var success = _config.Load ();
					if (!success)
						_config = null;
				}
				return _config;
			}
		}

		public static void Reload () {
			var adapter = Adapter;
			var success = adapter != null && adapter.Load ();
			if (!success)
				_config = null;
		}

		public static readonly string CurrencyStringFormat = "C" + NumberFormatInfo.CurrentInfo.CurrencyDecimalDigits;
	}
}

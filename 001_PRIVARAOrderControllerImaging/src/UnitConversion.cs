namespace PRIVARA.OrderController.Imaging {
	/// <summary>
	/// Sizes are micrometres throughout the suite (152400 is 6 inches); these turn them into inches
	/// and WPF units.
	/// </summary>
	public static class UnitConversion {
		/// <summary>
		/// Converts micrometres to WPF units at 96 per inch, e.g. 25400 gives 96.
		/// </summary>
		public static double ToPx (this double in_MicroMm) {
			return 96 * (in_MicroMm / 25400);
		}

		public static double ToInch (this double microm) {
			return microm / 25400;
		}
	}
}

using System;
using System.Diagnostics;

namespace PRIVARA.OrderController.SummarySheet {
	/// <summary>
	/// Helpers of the contact sheet's rendering: freeing the memory of dropped bitmaps, and loading
	/// an image without letting one failure stop the sheet.
	/// </summary>
	static class Utilities {
		/// <summary>
		/// Collects twice around the finalizers, so bitmaps released by finalizers are freed too.
		/// </summary>
		public static void MemoryCleanup () {
			GC.Collect ();
			GC.WaitForPendingFinalizers ();
			GC.Collect ();
		}

		/// <summary>
		/// Returns the function's result, or the type's default when it throws (the failure is traced).
		/// </summary>
		public static T TryInvoke<T> (Func<T> in_func) {
			try {
				return in_func ();
			} catch (Exception ex) {
				Trace.WriteLine (ex);
				return default (T);
			}
		}
	}
}

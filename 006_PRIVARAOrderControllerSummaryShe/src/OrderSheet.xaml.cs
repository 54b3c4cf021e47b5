/*
 * Renders an order's summary sheet to a file. It builds the sheet window with sizes given in
 * micrometres and shows it, which lays out Target, then captures Target into a bitmap at the
 * requested dpi. Create serialises calls through a static lock; off the dispatcher thread it runs
 * the work on a new STA thread, waits for it, and rethrows any failure to the caller. The output
 * is either a BMP file or raw RGB rows with no header.
 */
using System;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PRIVARA.OrderController.DB;
using PRIVARA.OrderController.Imaging;

namespace PRIVARA.OrderController.SummarySheet {
	public partial class OrderSheet : Window, IDisposable {
		private static readonly object _lock = new object ();
		public static void Create (long in_orderID, Size in_MicroMmSize, Thickness in_MicroMmMargin, Point in_dpi, string in_path, bool in_isBitmap) {
			lock (_lock) {
				if (Application.Current.Dispatcher.CheckAccess ())
					CreateOrderSheet (in_orderID, in_MicroMmSize, in_MicroMmMargin, in_dpi, in_path, in_isBitmap);
				else {
					ExceptionDispatchInfo error = null;
					// WPF windows need an STA thread; capturing with ExceptionDispatchInfo lets
					// error.Throw() keep the original stack trace.
					var thread = new Thread (new ThreadStart (() => {
						try {
							CreateOrderSheet (in_orderID, in_MicroMmSize, in_MicroMmMargin, in_dpi, in_path, in_isBitmap);
						} catch (Exception ex) {
							error = ExceptionDispatchInfo.Capture (ex);
						}
					}));
					thread.SetApartmentState (ApartmentState.STA);
					thread.Start ();
					thread.Join ();
					if (error != null)
						error.Throw ();
				}
			}
		}

		private static void CreateOrderSheet (long in_orderID, Size in_MicroMmSize, Thickness in_MicroMmMargin, Point in_dpi, string in_path, bool in_isBitmap) {
			// Disposing the sheet closes its window once the file is written.
			using (var sheet = new OrderSheet (in_orderID, in_MicroMmSize, in_MicroMmMargin)) {
				sheet.Show ();
				sheet.Save (in_dpi, in_path, in_isBitmap);
			}
		}

		internal OrderSheet (long in_orderID, Size in_MicroMmSize, Thickness in_MicroMmMargin) {
			InitializeComponent ();

			// Micrometres become 96-per-inch units, e.g. 152400 is 6 inches and gives 576.
			Target.Width = in_MicroMmSize.Width.ToPx ();
			Target.Height = in_MicroMmSize.Height.ToPx ();
			Target.SheetMargin = new Thickness (
				in_MicroMmMargin.Left.ToPx (),
				in_MicroMmMargin.Top.ToPx (),
				in_MicroMmMargin.Right.ToPx (),
				in_MicroMmMargin.Bottom.ToPx ());
			Target.OrderID = in_orderID;
		}

		public void Dispose () {
			this.Close ();
		}

		private void Save (Point in_dpi, string in_path, bool in_isBitmap) {
			Target.SetInfo ();

			var isRotate = (Target.RenderTransform is RotateTransform);
			// The pixel size is the laid-out size times dpi over 96, e.g. 576 at 300 dpi gives
			// 1800.
			var dpiRateX = (int)Math.Round (Target.ActualWidth * in_dpi.X / 96, MidpointRounding.AwayFromZero);
			var dpiRateY = (int)Math.Round (Target.ActualHeight * in_dpi.Y / 96, MidpointRounding.AwayFromZero);

			// A RotateTransform on Target swaps the pixel width and height of the capture.
			var dpiW = isRotate ? dpiRateY : dpiRateX;
			var dpiH = isRotate ? dpiRateX : dpiRateY;
			var bitmap = new RenderTargetBitmap (dpiW, dpiH, in_dpi.X, in_dpi.Y, PixelFormats.Pbgra32);
			bitmap.Render (Target);

			// FileMode.Create overwrites any existing file at the path.
			using (var file = new FileStream (in_path, FileMode.Create, FileAccess.Write)) {
				if (in_isBitmap) {
					var sheet = new FormatConvertedBitmap (bitmap, PixelFormats.Bgr24, null, 0);
					var e = new BmpBitmapEncoder () {
						Frames = { BitmapFrame.Create (sheet) }
					};
					e.Save (file);
				} else {
					var sheet = new FormatConvertedBitmap (bitmap, PixelFormats.Rgb24, null, 0);
					RawSave (sheet, file);
				}
			}
		}

		/// <summary>
		/// Writes the image one row at a time, top to bottom, at 3 bytes per pixel, with no padding
		/// and no header; the row buffer's length serves as the stride.
		/// </summary>
		private void RawSave (FormatConvertedBitmap in_bmp, Stream in_stream) {
			var rect = new Int32Rect (0, 0, in_bmp.PixelWidth, 1);
			var buf = new byte[in_bmp.PixelWidth * 3];
			for (rect.Y = 0; rect.Y < in_bmp.PixelHeight; rect.Y++) {
				in_bmp.CopyPixels (rect, buf, buf.Length, 0);
				in_stream.Write (buf, 0, buf.Length);
			}
		}
	}
}

/*
 * Caches decoded contact-sheet images by image number and loads them in windows of several files,
 * not one file at a time. A cache miss in GetImage empties the cache and loads, in parallel, up to
 * MaxLoadCount consecutive files starting at the requested one, so the requests that follow within
 * that window are served from the cache. An image is either decoded from disk, preferring an
 * intermediate file, then optionally replaced by its thumbnail, shrunk and turned to landscape, or
 * rendered through ImageSourceController with the order's correction and preset parameters. Each
 * bitmap is frozen before it is cached.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PRIVARA.OrderController.Imaging;
using PRIVARA.OrderController.DB.Config;

namespace PRIVARA.OrderController.SummarySheet {
	internal class ContactSheetImages : IDisposable {
		private readonly ConfigTableAdapter _config;
		/// <summary>
		/// Order matters: a reload takes a run of consecutive entries, each keyed by image number
		/// with a path relative to OrderDataFolder.
		/// </summary>
		private readonly KeyValuePair<long, string>[] _files;
		private readonly ConcurrentDictionary<long, BitmapSource> _bmpSrcCollection = new ConcurrentDictionary<long, BitmapSource>();

		public int MaxLoadCount { get; set; }
		/// <summary>
		/// Size.Empty means no pixel limit, in which case Reduce and GetMaxPixelSize leave images
		/// at full size.
		/// </summary>
		public Size MaxLoadPixelSize { get; set; }

		public ContactSheetImages (ConfigTableAdapter in_config, KeyValuePair<long, string>[] in_files) {
			MaxLoadCount = 10;
			MaxLoadPixelSize = Size.Empty;
			_config = in_config;
			_files = in_files;
		}

		/// <summary>
		/// Only empties the cache, so the object stays usable afterwards; Reload calls it to drop
		/// the previous window before loading the next.
		/// </summary>
		public void Dispose () {
			_bmpSrcCollection.Clear ();
			Utilities.MemoryCleanup ();
		}

		public BitmapSource GetImage (long in_orderID, long in_imageNo) {
			if (!_bmpSrcCollection.ContainsKey (in_imageNo))
				Reload (in_orderID, in_imageNo);
			return _bmpSrcCollection[in_imageNo];
		}

		private void Reload (long in_orderID, long in_imageNo) {
			Dispose ();
			// Example: with 25 files and MaxLoadCount 10, a request at index 20 gives loadCount
			// min(5, 10) = 5 and indices 20 to 24; Parallel.For's upper bound is exclusive, hence
			// endIndex + 1.
			var startIndex = Array.FindIndex (_files, f => (f.Key == in_imageNo));
			var loadCount = Math.Min (_files.Length - startIndex, MaxLoadCount);
			var endIndex = startIndex + loadCount - 1;

			var stopwatchA = Stopwatch.StartNew ();
			Parallel.For (startIndex, endIndex + 1, (i) => {
				var stopwatchL = Stopwatch.StartNew ();
				var path = Path.Combine (_config.OrderDataFolder, _files[i].Value);
				var bmpSrc = Utilities.TryInvoke (() => Load (in_orderID, _files[i].Key, new Uri (path)));
				// Iterations add entries from several threads at once, which the concurrent
				// dictionary allows.
				_bmpSrcCollection.TryAdd (_files[i].Key, bmpSrc);
				stopwatchL.Stop ();
				Trace.WriteLine (string.Format (@"Load:<{0}-{1}> {2}[msec] ""{3}""", in_orderID, _files[i].Key, stopwatchL.ElapsedMilliseconds, path));
			});
			stopwatchA.Stop ();
			Trace.WriteLine (string.Format (@"Reload:<{0}-{1}>[+{2}] {3}[msec]", in_orderID, in_imageNo, loadCount - 1, stopwatchA.ElapsedMilliseconds));
		}

		private BitmapSource Load (long in_orderID, long in_imageNo, Uri in_uriSource) {
			BitmapSource bmpSrc = null;
			if (_config.IndexRefCorrection)
				bmpSrc = RenderImage (in_orderID, in_imageNo, in_uriSource);
			else
				bmpSrc = LoadImage (in_orderID, in_imageNo, in_uriSource);
			// A frozen bitmap can be read on threads other than the pool thread that created it.
			bmpSrc.Freeze();
			return bmpSrc;
		}

		private BitmapSource LoadImage (long in_orderID, long in_imageNo, Uri in_uriSource) {
			var frame = LoadFile (in_uriSource);
			frame.Freeze ();
			BitmapSource bmpSrc = null;
			// CropThumbnail returns null when the file has no embedded thumbnail, and the full
			// frame is used instead.
			if (_config.IndexUseThumb)
				bmpSrc = CropThumbnail (frame);
			if (bmpSrc == null)
				bmpSrc = frame;
			frame = null;
			bmpSrc = Reduce (bmpSrc);
			if (_config.IndexMatchOrientation)
				bmpSrc = Rotate (bmpSrc);
			return bmpSrc;
		}

		private BitmapFrame LoadFile (Uri in_uriSource) {
			BitmapFrame frame = null;
			// An intermediate image is tried first; if it is absent or fails to decode, the
			// original file is opened and any exception from that propagates.
			string path = ImageSourceController.GetIntermediateImagePath (in_uriSource.LocalPath);
			if (File.Exists (path)) {
				try {
					// BitmapCacheOption.None leaves decoding until the pixels are needed.
					frame = BitmapFrame.Create (new Uri (path), BitmapCreateOptions.None, BitmapCacheOption.None);
				} catch (Exception ex) {
					Trace.WriteLine (ex);
				}
			}
			if (frame == null) {
				frame = BitmapFrame.Create (in_uriSource, BitmapCreateOptions.None, BitmapCacheOption.None);
			}
			return frame;
		}

		private BitmapSource CropThumbnail (BitmapFrame in_frame) {
			BitmapSource thumbnailSource = in_frame.Thumbnail;
			if (thumbnailSource != null) {
				var ratio = (double)thumbnailSource.PixelWidth / (double)thumbnailSource.PixelHeight;

				var wid = (double)thumbnailSource.PixelWidth;
				var hei = (double)thumbnailSource.PixelHeight;
				var cwid = wid;
				var chei = cwid / ratio;
				var cx = 0;
				var cy = 0;
				if (chei < hei)
					cy = (int)((hei - chei) / 2 + 0.5);
				else {
					chei = hei;
					cwid = chei * ratio;
					cx = (int)((wid - cwid) / 2 + 0.5);
				}
				thumbnailSource = new CroppedBitmap (thumbnailSource, new Int32Rect (cx, cy, (int)cwid, (int)chei));
			}
			return thumbnailSource;
		}

		private BitmapSource Reduce (BitmapSource in_source) {
			BitmapSource bmpSrc = in_source;
			if (!MaxLoadPixelSize.IsEmpty) {
				// Scaling is applied only when the rate is below 1, so small images are never
				// enlarged.
				var inscribeRate = GetInscribeRate (new Size (in_source.PixelWidth, in_source.PixelHeight), MaxLoadPixelSize);
				if (inscribeRate < 1)
					bmpSrc = new TransformedBitmap (bmpSrc, new ScaleTransform (inscribeRate, inscribeRate));
			}
			return bmpSrc;
		}

		/// <summary>
		/// Landscape and square images pass through; portrait ones are turned 270 degrees to lie
		/// landscape.
		/// </summary>
		private BitmapSource Rotate (BitmapSource in_source) {
			if (in_source.PixelWidth >= in_source.PixelHeight)
				return in_source;
			return new TransformedBitmap (in_source, new RotateTransform (270));
		}

		private BitmapSource RenderImage (long in_orderID, long in_imageNo, Uri in_uriSource) {
			var paramTable = ImageSourceControllerUtilities.GetParam (in_orderID, in_imageNo);
			var imgSource = new ImageSourceController ();
			ImageSourceControllerUtilities.CreateCorrectionParam (imgSource, paramTable[0]);
			ImageSourceControllerUtilities.CreatePresetParam (imgSource, paramTable[0]);
			imgSource.Path = in_uriSource;
			imgSource.Parameter.Step = (ImageCorrectionStep)_config.CorrectionStep;
			imgSource.UseFixedInputDpi = _config.FixInputDpi;
			imgSource.InputDpi = _config.InputDpi;
			imgSource.UseThumbnail = _config.IndexUseThumb;
			imgSource.UseIntermediateImage = true;
			imgSource.EditedImageOnly = true;
			imgSource.ImageForViewDisabled = true;
			// With auto fit the pixel limit comes from the order's new paper size, otherwise from
			// the controller's rendering size.
			if (imgSource.AutoFitPrint != ImageSourceController.AutoFitType.None) {
				imgSource.PaperSize = ImageSourceControllerUtilities.GetNewPaperSize (in_orderID, in_imageNo, imgSource.Rotate);
				imgSource.MaxPixelSize = GetMaxPixelSize (imgSource.PaperSize);
			} else
				imgSource.MaxPixelSize = GetMaxPixelSize (imgSource.RenderingSize);
			Trace.WriteLine (string.Format (@"MaxPixelSize:<{0}-{1}> {2}[pixel]", in_orderID, in_imageNo, imgSource.MaxPixelSize));
			imgSource.LoadImage (false);
			var angle = (int)GetRotateAngle (imgSource);
			// The rendered image is fitted into a square of MaxPixelSize per side, turned by
			// GetRotateAngle and converted to Bgr24.
			var bmpSrc = imgSource.ToComposableImage (360).ResizeFitin (imgSource.MaxPixelSize, imgSource.MaxPixelSize).Rotate (angle).ToBitmapSource ();
			return ConvertFormat (bmpSrc, PixelFormats.Bgr24);
		}

		private BitmapSource ConvertFormat (BitmapSource source, PixelFormat format) {
			var sourceReformat = new FormatConvertedBitmap (source, format, null, 0);
			sourceReformat.Freeze ();
			// Stride rounds bits up to whole bytes: width 101 at 24 bits gives (2424 + 7) / 8 =
			// 303.
			var stride = (sourceReformat.PixelWidth * sourceReformat.Format.BitsPerPixel + 7) / 8;
			var bufferSize = sourceReformat.PixelHeight * stride;
			var bufferSrc = IntPtr.Zero;
			BitmapSource destination;
			try {
				bufferSrc = System.Runtime.InteropServices.Marshal.AllocHGlobal (bufferSize);
				sourceReformat.CopyPixels (Int32Rect.Empty, bufferSrc, bufferSize, stride);
				destination = BitmapSource.Create (
				 sourceReformat.PixelWidth, sourceReformat.PixelHeight,
				 sourceReformat.DpiX, sourceReformat.DpiY,
				 sourceReformat.Format, null,
				 bufferSrc, bufferSize, stride);
				destination.Freeze ();
			} finally {
				// The unmanaged buffer is released even when copying or creating the bitmap
				// throws.
				System.Runtime.InteropServices.Marshal.FreeHGlobal (bufferSrc);
			}
			return destination;
		}

		/// <summary>
		/// Returns 0 when there is no limit; otherwise the long side times the inscribe rate, e.g.
		/// 4000x3000 under 1000x800 gives 4000 * 0.25 = 1000.
		/// </summary>
		private int GetMaxPixelSize (Size in_imageSize) {
			if (MaxLoadPixelSize.IsEmpty)
				return 0;
			var size = in_imageSize;
			var inscribeRate = GetInscribeRate (size, MaxLoadPixelSize);
			var length = Math.Max (size.Width, size.Height);
			return (int)(length * inscribeRate);
		}

		/// <summary>
		/// Short side is compared with short side and long with long, so orientation does not
		/// matter: 4000x3000 into 1000x800 gives 800/3000 = 0.267 and 1000/4000 = 0.25, so 0.25,
		/// and the result is capped at 1.
		/// </summary>
		private double GetInscribeRate (Size in_inscribee, Size in_inscriber) {
			var vrate = Math.Min (in_inscriber.Width, in_inscriber.Height) / Math.Min (in_inscribee.Width, in_inscribee.Height);
			var hrate = Math.Max (in_inscriber.Width, in_inscriber.Height) / Math.Max (in_inscribee.Width, in_inscribee.Height);
			return Math.Min (1, Math.Min (vrate, hrate));
		}

		/// <summary>
		/// With IndexMatchOrientation set, no turn is added here. Without auto fit, a rotation of
		/// 90 or 270 gives 90. With auto fit, a portrait edited image gets -90 when its rotation is
		/// a multiple of 180 and 90 otherwise, and a landscape one stays.
		/// </summary>
		private double GetRotateAngle (ImageSourceController in_imgSource) {
			if (_config.IndexMatchOrientation)
				return 0;
			if (in_imgSource.AutoFitPrint == ImageSourceController.AutoFitType.None)
				return (in_imgSource.Rotate % 180 == 0) ? 0 : 90;

			var vertical = (in_imgSource.EditedImage.Height > in_imgSource.EditedImage.Width);
			if (vertical)
				return (in_imgSource.Rotate % 180 == 0) ? -90 : 90;
			return 0;
		}
	}

}

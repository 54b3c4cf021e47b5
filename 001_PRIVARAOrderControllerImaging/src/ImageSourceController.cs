/*
 * Holds one photo for order editing. It loads the photo from disk, or from a cached intermediate
 * file, into Bgr24 WriteableBitmaps in the Adobe RGB context, runs image correction from an
 * original buffer into an edited buffer, and exposes lazily built view-format copies for display.
 * Callers set Path, and optionally the DPI and size settings, then call LoadImage; it rebuilds the
 * buffers, runs one synchronous correction and sets up the placement transform. Later UpdateImage
 * calls lock the buffers in PrepareUpdateImage, correct in UpdateImageCore and unlock in
 * OnCompleteUpdateImage, queuing any request that arrives while a run is in flight. Rotation,
 * paper size, margins and Transform describe where the edited image sits on the paper; Transform
 * changes are clamped by the validation routines, and the render methods compose the result into
 * clipped drawings.
 */
using BaseLibrary.Common;
using FluentBitmap.BitmapBuffers;
using FluentBitmap.Effects;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.Versioning;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace PRIVARA.OrderController.Imaging
{
	/// <summary>
	/// Change notifications keep bound views current. Clone copies settings and effect state but
	/// never pixels, so a clone has no image until its own LoadImage.
	/// </summary>
	public class ImageSourceController : INotifyPropertyChanged, ICloneable
	{
		#region constants

		private const double ThresholdMargin = 10; //mm

		/// <summary>
		/// Rotation that LoadImage gives a portrait image, taller than wide, when Transform is
		/// still TransformData.NotInitialized.
		/// </summary>
		public static readonly int AutoRotationAngle = 270;

		#endregion

		#region redeyeCommand

		/// <summary>
		/// Red-eye positions in OriginalImage device-independent units; ConvertRedEyeCoordinate
		/// scales them to pixel units for the correction parameters.
		/// </summary>
		private ObservableCollection<Point> redEyeList;
		private bool skipRedeyeRemove;

		/// <summary>
		/// The setter copies the items into a fresh collection, so the caller's collection stays
		/// independent (Clone and CopyParameters rely on this), and hooks it so each later add,
		/// remove or clear rewrites Parameter.Pivo.EyeList. Assigning the property does not itself
		/// write EyeList; CopyParameters does that next. A null value throws in the collection
		/// constructor.
		/// </summary>
		public ObservableCollection<Point> RedEyeList
		{
			get { return redEyeList; }
			set
			{
				redEyeList = new ObservableCollection<Point>(value);
				OnPropertyChanged(this.GetPropSym(o => o.RedEyeList));
				// Every change converts the whole list again, so a Clear followed by N Adds
				// converts N+1 times.
				redEyeList.CollectionChanged += (_, __) =>
				{
					Parameter.Pivo.EyeList = ConvertRedEyeCoordinate(RedEyeList);
				};
			}
		}

		/// <summary>
		/// Replaces the list with detected points in detection order. A null max keeps all of them;
		/// a max above the count also keeps all, because Take stops early; a zero or negative max
		/// keeps none. ManualCorrect is set even when nothing was found.
		/// </summary>
		public void DetectAndSetRedEyePoint(int? max = null)
		{
			var points = DetectRedEyePoint();
			var redEyeListLength = max
				?? points.Count;
			RedEyeList.Clear();

			foreach (var point in points.Take(redEyeListLength))
			{
				RedEyeList.Add(point);
			}
			Parameter.Pivo.ManualCorrect = true;
		}

		/// <summary>
		/// Detection runs on the OriginalImage DIP size. IsRedEyeDetected only ever becomes true
		/// here and is never reset, so an empty result leaves an earlier true in place.
		/// </summary>
		public List<Point> DetectRedEyePoint()
		{
			var result = _apfFx.DoRedEyeDetection(OriginalImage.Width, OriginalImage.Height);
			// 彩度が小さすぎるなどして赤目判定されない場合、削除取り消し不能になるのを防止する.
			if (result.Count != 0)
			{
				IsRedEyeDetected = true;
			}
			return result;

		}

		/// <summary>
		/// Needs a loaded OriginalImage. Each coordinate is scaled by PixelWidth/Width and then
		/// truncated. Example: 1000 px at 300 dpi is 320 DIPs wide, so X=160 gives 160/320*1000 =
		/// 500.
		/// </summary>
		private SpecifiedEyePoint[] ConvertRedEyeCoordinate(ObservableCollection<Point> in_eyeList)
		{
			SpecifiedEyePoint[] redEyeListResult = new SpecifiedEyePoint[in_eyeList.Count];
			for (int i = 0; i < in_eyeList.Count; i++)
			{
				redEyeListResult[i] = new SpecifiedEyePoint()
				{
					PosX = (int)(in_eyeList[i].X / OriginalImage.Width * OriginalImage.PixelWidth),
					PosY = (int)(in_eyeList[i].Y / OriginalImage.Height * OriginalImage.PixelHeight),
				};
			}
			return redEyeListResult;
		}

		/// <summary>
		/// Passed to the effect in LoadImage and before each correction run; changing it does not
		/// start a run.
		/// </summary>
		public bool SkipRedeyeRemove
		{
			get { return skipRedeyeRemove; }
			set { skipRedeyeRemove = value; }
		}

		#endregion

		#region fields

		/// <summary>
		/// Non-null only while an asynchronous correction is in flight. Correcting reads it and
		/// OnCompleteUpdateImage clears it.
		/// </summary>
		private Task _updateImageTask;
		/// <summary>
		/// Set by UpdateImage and reset by LoadImage. With EditedImageOnly it allows one correction
		/// per load.
		/// </summary>
		private bool _updated_once;
		/// <summary>
		/// Pixel wrapper that correction reads from. With EditedImageOnly it is the same object as
		/// _editedBuffer.
		/// </summary>
		private WriteableBitmapBuffer _originBuffer;
		/// <summary>
		/// Pixel wrapper that correction writes into.
		/// </summary>
		private WriteableBitmapBuffer _editedBuffer;
		/// <summary>
		/// Wraps the view copy of the edited image. After each successful correction
		/// UpdateImageCore translates the edited pixels into it.
		/// </summary>
		private WriteableBitmapBuffer _editedViewBuffer;
		/// <summary>
		/// Snapshot of _editedViewBuffer taken when locking. The buffer that gets unlocked is the
		/// one that was locked, even if ViewFormat clears the field mid-run.
		/// </summary>
		private WriteableBitmapBuffer _lockedViewBuffer;
		/// <summary>
		/// Correction pipeline. Its Param is re-pointed whenever Parameter is replaced.
		/// </summary>
		private ApfEffect<WriteableBitmapBuffer> _apfFx;
		private PixelFormat _viewFormat;
		private BitmapSource _editedImage;
		private BitmapSource _editedImageView;
		private BitmapSource _originalImage;
		private BitmapSource _originalImageView;
		private FittingType fittingMode;
		private Color marginColor;
		private TransformData transform;
		/// <summary>
		/// Re-entrancy guard: validation edits Transform, which fires OnTransformChanged again.
		/// </summary>
		private bool isVaridating;
		private int _rotate;
		private AutoFitType _autoFitPrint;
		private Size paperSize;
		private CorrectionParam _parameter;
		private bool _isFrontPrint;
		private bool isRedEyeDetected;
		private Uri _path;
		private bool _dirty;
		/// <summary>
		/// Replaced at the start of every correction run; WaitForCorrecting cancels the current
		/// one.
		/// </summary>
		private CancellationTokenSource operationCancelToken = new CancellationTokenSource();
		/// <summary>
		/// Actions deferred until the running correction completes.
		/// </summary>
		private IList<Action> _waitForCorrectingDelegates = new List<Action>();
		/// <summary>
		/// Output resolution used for paper rectangles, actual-size scaling and the low-resolution
		/// threshold.
		/// </summary>
		private double _printDpi = 360;
		/// <summary>
		/// WPF device-independent resolution, used for display DPI and clip sizes.
		/// </summary>
		private double _displayDpi = 96;
		private int _count = 1;
		/// <summary>
		/// When false, parameter changes do not trigger corrections.
		/// </summary>
		private bool _autoUpdate = true;

		public ImageSourceController()
		{
			Initialize();
		}

		/// <summary>
		/// Defaults go through the public setters so event handlers get wired. Parameter must be
		/// set before Transform, because the Transform setter writes Dirty and Dirty reads
		/// Parameter. _apfFx is still null when Parameter is first assigned, so the effect gets the
		/// parameters through its constructor instead.
		/// </summary>
		private void Initialize()
		{
			_originalImage = null;
			_editedImage = null;

			_count = 1;

			UseThumbnail = false;
			MaxPixelSize = 0;
			ViewFormat = PixelFormats.Bgr24;
			Path = null;

			FittingMode = FittingType.Fill;
			MarginColor = Colors.White;
			Parameter = new CorrectionParam();
			_apfFx = new ApfEffect<WriteableBitmapBuffer>(new ImageCorrection(), Parameter);
			PaperSize = new Size(4, 3);

			ActualImageSize = Size.Empty;
			ActualDpiX = double.NaN;
			ActualDpiY = double.NaN;

			UseFixedInputDpi = false;
			InputDpi = double.NaN;
			ThresholdDpi = 180;

			RedEyeList = new ObservableCollection<Point>();
			
			// Zero means "not computed"; LoadImage fills it on first load.
			InitialMagnitude = default(double);

			// Starts as Identity rather than NotInitialized, so the auto-rotate and fitting branch
			// in LoadImage runs only if a caller assigns TransformData.NotInitialized.
			Transform = TransformData.Identity;

		}

		/// <summary>
		/// Transform is deep-cloned so placement edits stay separate. The Parameter contents are
		/// copied into the clone's own instance, then both dirty flags are cleared so the clone
		/// starts clean.
		/// </summary>
		public object Clone()
		{
			var newImEditor = new ImageSourceController();
			newImEditor.MaxPixelSize = this.MaxPixelSize;
			newImEditor.ViewFormat = this.ViewFormat;
			newImEditor.PaperMargin = this.PaperMargin;
			newImEditor.Rotate = this.Rotate;
			newImEditor.AutoFitPrint = this.AutoFitPrint;
			newImEditor.Transform = (TransformData)this.Transform.Clone();
			newImEditor.FittingMode = this.FittingMode;
			newImEditor.MarginColor = this.MarginColor;
			newImEditor.Count = this.Count;
			newImEditor.PaperSize = this.PaperSize;
			newImEditor.Parameter.Copy(this.Parameter);
			newImEditor.RedEyeList = this.RedEyeList;
			newImEditor.Parameter.Dirty = false;
			newImEditor.Dirty = false;
			// The Path setter calls ClearSampling on the effect when the path changes, so it runs
			// before the effect state below is copied, not after.
			newImEditor.Path = this.Path;
			newImEditor.ActualImageSize = this.ActualImageSize;
			newImEditor.ActualDpiX = this.ActualDpiX;
			newImEditor.ActualDpiY = this.ActualDpiY;
			newImEditor.UseFixedInputDpi = this.UseFixedInputDpi;
			newImEditor.InputDpi = this.InputDpi;
			newImEditor.ThresholdDpi = this.ThresholdDpi;
			// Param is re-pointed afterwards so the copied effect uses the clone's own parameters.
			if (newImEditor._apfFx != null && _apfFx != null)
			{
				newImEditor._apfFx.CopyCorrection(_apfFx);
				newImEditor._apfFx.SamplingPath = _apfFx.SamplingPath;
				newImEditor._apfFx.OriginalPath = _apfFx.OriginalPath;
				newImEditor._apfFx.Param = newImEditor.Parameter;

			}
			// Written to the field, bypassing the AutoUpdate setter, so cloning starts no
			// correction.
			newImEditor._autoUpdate = _autoUpdate;
			newImEditor.Orientation = this.Orientation;
			newImEditor.isRedEyeDetected = isRedEyeDetected;
			newImEditor.InitialMagnitude = InitialMagnitude;
			return newImEditor;
		}

		/// <summary>
		/// Copies the groups selected by flags. _autoUpdate is held false so the individual
		/// parameter changes do not each schedule a correction. Afterwards it takes the source's
		/// value, not this controller's previous value. One UpdateImage follows, which returns
		/// early when no image is loaded.
		/// </summary>
		public void CopyParameters(
			ImageSourceController in_org,
			CopyParameterOptions in_options = CopyParameterOptions.All)
		{
			_autoUpdate = false;

			if ((in_options & CopyParameterOptions.Trimming) != 0)
			{
				this.PaperMargin = in_org.PaperMargin;
				this.Rotate = in_org.Rotate;
				this.AutoFitPrint = in_org.AutoFitPrint;
				this.Transform = (TransformData)in_org.Transform.Clone();
				this.FittingMode = in_org.FittingMode;
				this.MarginColor = in_org.MarginColor;
				this.ActualImageSize = in_org.ActualImageSize;
				this.ActualDpiX = in_org.ActualDpiX;
				this.ActualDpiY = in_org.ActualDpiY;
				this.UseFixedInputDpi = in_org.UseFixedInputDpi;
				this.InputDpi = in_org.InputDpi;
				this.ThresholdDpi = in_org.ThresholdDpi;
				this.InitialMagnitude = in_org.InitialMagnitude;
			}

			if ((in_options & CopyParameterOptions.Count) != 0)
			{
				this.Count = in_org.Count;
			}

			if ((in_options & CopyParameterOptions.PaperSize) != 0)
			{
				this.PaperSize = in_org.PaperSize;
			}

			if ((in_options & CopyParameterOptions.Correct) != 0)
			{
				// Red-eye data is excluded here; the Redeye flag copies it separately.
				this.Parameter.CopyWithoutRedEye(in_org.Parameter);
			}

			if ((in_options & CopyParameterOptions.Sampling) != 0)
			{
				_apfFx.CopyCorrection(in_org._apfFx);
				// Keeps the effect bound to this controller's parameters after taking over the
				// source's correction state.
				_apfFx.Param = this.Parameter;
			}

			if ((in_options & CopyParameterOptions.Redeye) != 0)
			{
				// The setter does not write EyeList, so the next line converts the list
				// explicitly.
				RedEyeList = in_org.RedEyeList;
				this.Parameter.Pivo.EyeList = ConvertRedEyeCoordinate(RedEyeList);
				this.Parameter.Pivo.ManualCorrect = in_org.Parameter.Pivo.ManualCorrect;
			}

			_autoUpdate = in_org._autoUpdate;
			// Sync selects a synchronous run. An empty property name makes WPF bindings refresh
			// every property.
			UpdateImage((in_options & CopyParameterOptions.Sync) == 0);
			OnPropertyChanged(string.Empty);
		}

		/// <summary>
		/// Combinable bit flags. All is 0xff, so it includes Sync (1 &lt;&lt; 6), which makes the
		/// default CopyParameters call update synchronously. Hold is Count plus Correct.
		/// </summary>
		[Flags]
		public enum CopyParameterOptions
		{
			Trimming = 1 << 0,
			Count = 1 << 1,
			PaperSize = 1 << 2,
			Correct = 1 << 3,
			Sampling = 1 << 4,
			Redeye = 1 << 5,
			Sync = 1 << 6,

			Hold = Count | Correct,
			All = 0xff
		}

		#endregion

		#region methods

		/// <summary>
		/// Decodes the file and picks the full image or its embedded thumbnail. The source is
		/// cropped and scaled, forced to Bgr24 and converted to the Adobe context, then its pixels
		/// are copied into a WriteableBitmap with one retry on memory failure. After that it
		/// rebuilds buffers, corrects synchronously, initializes the transform and magnitude, and
		/// raises notifications. Path must be set beforehand.
		/// </summary>
		public void LoadImage(bool in_bCache = true)
		{
			var original = LoadFile(in_bCache);
			// Only BitmapMetadata supports the query; other metadata leaves Orientation unchanged,
			// and a missing tag gives 0.
			if (original.Metadata is BitmapMetadata metadata)
			{
				// 画像の向きを取得
				Orientation = (ushort)(metadata.GetQuery("/app1/ifd/{ushort=274}") ?? (ushort)0);

			}
			// Frozen so the derived bitmaps below can wrap it and other threads can read it.
			original.Freeze();

			var useThumbnail = false;
			var origFmt = original.Format;
			// The thumbnail is used only if requested, present, and the correction needs no
			// sampling. The flag is written back so UseThumbnail reports what was actually used.
			if (UseThumbnail && original.Thumbnail != null && !Parameter.Apf.NeedsSampling)
			{
				useThumbnail = true;
				var thumbFmt = original.Thumbnail.Format;
			}
			UseThumbnail = useThumbnail;

			bool useOriginalEditColor = false;
			try
			{
				// Reading the embedded profiles can throw; any exception counts as having none.
				useOriginalEditColor = original.ColorContexts!=null? original.ColorContexts.Count > 0:false;
			}
			catch(Exception)
			{
			}
			// The file's embedded profiles come first, then one slot for the default. With a
			// thumbnail the embedded profiles are not copied and only slot 0 receives the default.
			var contextPlusDefaults = new ColorContext[useOriginalEditColor ? original.ColorContexts.Count + 1 : 1];
			var plusIndex = 0;
			if (!useThumbnail)
			{
				if (useOriginalEditColor)
				{
					original.ColorContexts.CopyTo(contextPlusDefaults, 0);
					plusIndex = original.ColorContexts.Count;
				}
			}
			contextPlusDefaults[plusIndex]
				= DefaultColorContext;
			// No DefaultColorContext set falls back to a plain Bgr24 context.
			if (null == contextPlusDefaults[plusIndex])
			{
				contextPlusDefaults[plusIndex] = new ColorContext(PixelFormats.Bgr24);
			}
			var source = useThumbnail ? original.Thumbnail : (BitmapSource)original;

			double displayDpiScaleX = 1.0;
			double displayDpiScaleY = 1.0;

			// サムネイルは元画像からトリミングする場合があるため調整する
			if (useThumbnail)
			{
				// Crops the thumbnail to the original aspect ratio. Example: original 4000x3000
				// and thumbnail 160x160 give h1 = 120 < 160 and oY = 20, so the crop is 160x120 at
				// (0,20) and both scales are 0.04. A 160x100 thumbnail takes the else branch
				// instead: w1 = 133.3, oX = 13, crop 133x100.
				var ratio = (double)original.PixelWidth / original.PixelHeight;
				var w0 = source.PixelWidth;
				var h0 = source.PixelHeight;
				var w1 = (double)w0;
				var h1 = w1 / ratio;
				var oX = 0;
				var oY = 0;
				if (h1 < h0)
				{
					oY = (int)((h0 - h1) / 2.0 + 0.5);
					displayDpiScaleX = (double)w0 / original.PixelWidth;
					displayDpiScaleY = (int)h1 / (double)original.PixelHeight;
				}
				else
				{
					h1 = h0;
					w1 = h1 * ratio;
					oX = (int)((w0 - w1) / 2.0 + 0.5);
					displayDpiScaleY = (double)h0 / original.PixelHeight;
					displayDpiScaleX = (int)w1 / (double)original.PixelWidth;
				}
				source = new CroppedBitmap(source, new Int32Rect(oX, oY, (int)w1, (int)h1));
				source.Freeze();
			}
			// Loaded pixels per original-file pixel. An intermediate file of 2000 px for a 4000 px
			// original gives 0.5.
			var actualDipScaleX = original.PixelWidth / ActualImageSize.Width;
			var actualDipScaleY = original.PixelHeight / ActualImageSize.Height;

			original = null; //free

			// These DPIs make the bitmap's DIP size equal the original file's pixel size. Example:
			// 2000 px loaded for a 4000 px original gives 96*0.5 = 48 dpi, and 2000*96/48 = 4000
			// DIPs. A 160 px thumbnail of 4000 gives 3.84 dpi, again 4000 DIPs.
			var displayDpiX = _displayDpi * displayDpiScaleX * actualDipScaleX;
			var displayDpiY = _displayDpi * displayDpiScaleY * actualDipScaleY;
			// A positive MaxPixelSize caps the longer side and only ever shrinks. Example:
			// 4000x3000 with cap 1000 gives scale min(0.25, 0.333) = 0.25, so 1000x750. The DPI is
			// multiplied by the same ratio to keep the DIP size.
			if (MaxPixelSize > 0)
			{
				var w = source.PixelWidth;
				var h = source.PixelHeight;
				var w_scale = (double)MaxPixelSize / w;
				var h_scale = (double)MaxPixelSize / h;
				var scale = Math.Min(w_scale, h_scale);
				if (scale < 1)
				{
					var trans = new ScaleTransform(scale, scale);
					source = new TransformedBitmap(source, trans);
					source.Freeze();
					displayDpiX *= source.PixelWidth / (double)w;
					displayDpiY *= source.PixelHeight / (double)h;
				}
			}

			// 画素形式が勝手におかしなことになるのを防ぐためにbmpで落とす
			if (source.Format.BitsPerPixel != PixelFormats.Bgr24.BitsPerPixel)
			{
				// The check compares bit depth only, so any other 24-bpp format skips this
				// conversion.
				source = new FormatConvertedBitmap(source, PixelFormats.Bgr24, null, 0);
				source.Freeze();
			}

			//Exif色空間で読み込んでから、規定色空間に落とす
			foreach (var c in contextPlusDefaults)
			{
				// Tries each source profile in order and stops at the first that converts, so
				// embedded profiles win over the default. If every attempt throws, the source
				// stays unconverted.
				try
				{
					source = new ColorConvertedBitmap(source, c, AdobeColorContext, PixelFormats.Bgr24);
					source.Freeze();
				}
				catch (Exception)
				{
					continue;
				}
				break;
			}

			WriteableBitmap bitmap = null; //GCされないようにスタック上に持つ
			// Two attempts. A memory-type failure collects garbage and retries once, and the
			// second such failure throws InsufficientMemoryException; any other exception
			// propagates unchanged.
			var tryCount = 2;
			while (tryCount > 0)
			{
				try
				{
					bitmap = new WriteableBitmap(source.PixelWidth, source.PixelHeight, displayDpiX, displayDpiY, source.Format, null);

					bitmap.Lock();
					Int32Rect rect = new Int32Rect(0, 0, bitmap.PixelWidth, bitmap.PixelHeight);
					// The buffer size passed is stride times height, the whole back buffer.
					source.CopyPixels(rect, bitmap.BackBuffer, bitmap.BackBufferStride * bitmap.PixelHeight, bitmap.BackBufferStride);
					bitmap.AddDirtyRect(rect);
					bitmap.Unlock();
				}
				catch (Exception e)
				{
					// XPSだとメモリリソースが足りないとき、OutOfMemoryではなくCOMExceptionが発生する
					if (e is InsufficientMemoryException || e is OutOfMemoryException || e is COMException)
					{
						GC.Collect();
						GC.WaitForPendingFinalizers();
						GC.Collect();
						if (--tryCount <= 0)
						{
							throw new InsufficientMemoryException();
						}
					}
					else
					{
						throw;
					}
					continue;
				}
				break;

			}

			source = null;
			// A fresh load starts with clean correction parameters.
			_parameter.Dirty = false;
			// With EditedImageOnly, original and edited share one bitmap and buffer and correction
			// works in place; otherwise the edited image starts as a clone.
			if (EditedImageOnly)
			{
				_editedImage = _originalImage = bitmap;
				_editedBuffer = _originBuffer = new WriteableBitmapBuffer(bitmap);
			}
			else
			{
				_originalImage = bitmap;
				_editedImage = _originalImage.Clone();
				var e = _editedImage as WriteableBitmap;
				var o = _originalImage as WriteableBitmap;
				_originBuffer = new WriteableBitmapBuffer(o);
				_editedBuffer = new WriteableBitmapBuffer(e);
			}
			// View copies are dropped; the OriginalImage and EditedImage getters rebuild them on
			// demand.
			_originalImageView = null;
			_editedImageView = null;
			_editedViewBuffer = null;
			_updated_once = false;

			if (RedEyeList.Count != 0)
			{
				// Rescales stored red-eye points to the new image. Auto-update is suspended so any
				// parameter notification from this assignment starts no correction.
				var prev = _autoUpdate;
				_autoUpdate = false;
				Parameter.Pivo.EyeList = ConvertRedEyeCoordinate(RedEyeList);
				Parameter.Dirty = false;
				_autoUpdate = prev;
			}
			// IntermediateImagePath is null when Path is null, so Path must be set.
			_apfFx.SamplingPath = IntermediateImagePath.LocalPath;
			_apfFx.OriginalPath = _path.LocalPath;
			_apfFx.SkipRedeyeRemove = SkipRedeyeRemove;


			UpdateImage(false);

			// Divides by 1000 and by 25.4 mm per inch, then multiplies by 360 dpi. Example: a
			// width of 127000 gives 127, then 5, then 1800.
			var dpiX = RenderingSize.Width / 1000 / 25.4 * 360;
			var dpiY = RenderingSize.Height / 1000 / 25.4 * 360;

			// 画像の初期化
			// transformの初期化は画像の読込時にのみ行う
			if(Transform.Equals(TransformData.NotInitialized))
			{
				// Portrait images get AutoRotationAngle. Rotate must be set before the scalings,
				// since RenderingSize can depend on it through IsPortraitPaper.
				if(_originalImage.Height > _originalImage.Width)
				{
					Rotate = AutoRotationAngle;
				}
				else
				{
					Rotate = 0;
				}
				dpiX = RenderingSize.Width / 1000 / 25.4 * 360;
				dpiY = RenderingSize.Height / 1000 / 25.4 * 360;
				var boundScaling = TransformData.CalculateDefaultScaling(Rotate, EditedImage.Width, EditedImage.Height, dpiX, dpiY, true);
				var fillScaling = TransformData.CalculateDefaultScaling(Rotate, EditedImage.Width, EditedImage.Height, dpiX, dpiY, false);

				double z;
				switch (FittingMode)
				{
					case FittingType.WholeImage:
						z = boundScaling;
						break;
					case FittingType.Fill:
						z = fillScaling;
						break;
					case FittingType.ActualSize:
						z = ActualSizeScaling;
						break;
					default:
						z = 0f;
						break;
				}
				// Keeps the vector's phase and replaces only its magnitude with the chosen
				// scaling; an unknown FittingMode gives 0.
				Transform.TransVector = Complex.FromPolarCoordinates(z, Transform.TransVector.Phase);
			}

			// マグニファイの初期化ここから-----
			if (InitialMagnitude == default(double))
			{
				// Computed once per controller as the fill scaling; Magnify is measured against
				// it. Clone and CopyParameters carry it over.
				InitialMagnitude = TransformData.CalculateDefaultScaling(Rotate, EditedImage.Width, EditedImage.Height, dpiX, dpiY, false);
			}
			// ------ここまで

			_dirty = false;
			// _dirty was cleared through the field, so no Dirty notification is raised and
			// Parameter.Dirty, already cleared above, is not touched again.
			OnPropertyChanged(this.GetPropSym(o => o.OriginalImage));
			OnPropertyChanged(this.GetPropSym(o => o.EditedImage));
			OnPropertyChanged(this.GetPropSym(o => o.HasImage));
			OnPropertyChanged(this.GetPropSym(o => o.IsFaceDetected));
		}

		/// <summary>
		/// Prefers the intermediate file when enabled and present; a load failure there is traced
		/// and falls back. The original is also opened when the real size or DPI is still unknown,
		/// to record them; UseFixedInputDpi overrides the file DPI. With IgnoreColorProfile the
		/// decoder leaves profiles to LoadImage, and with in_bCache false no memory copy is kept,
		/// so reads go to the file.
		/// </summary>
		private BitmapFrame LoadFile(bool in_bCache = true)
		{
			BitmapFrame frame = null;
			var createOptions = BitmapCreateOptions.DelayCreation | BitmapCreateOptions.IgnoreColorProfile;
			var cacheOption = in_bCache ? BitmapCacheOption.OnLoad : BitmapCacheOption.None;

			var useIntermediate = UseIntermediateImage && File.Exists(IntermediateImagePath.LocalPath);
			if (useIntermediate)
			{
				try
				{
					frame = BitmapFrame.Create(IntermediateImagePath, createOptions, cacheOption);
				}
				catch (Exception e)
				{
					Trace.WriteLine(e);
				}
			}

			BitmapFrame originalFrame = null;
			var loadOriginal = frame == null || ActualImageSize == Size.Empty || double.IsNaN(ActualDpiX) || double.IsNaN(ActualDpiY);
			if (loadOriginal)
			{
				originalFrame = BitmapFrame.Create(Path, createOptions, cacheOption);
				ActualImageSize = new Size(originalFrame.PixelWidth, originalFrame.PixelHeight);
				if (UseFixedInputDpi)
				{
					ActualDpiX = ActualDpiY = InputDpi;
				}
				else
				{
					ActualDpiX = originalFrame.DpiX;
					ActualDpiY = originalFrame.DpiY;
				}
			}

			if (frame == null)
			{
				frame = originalFrame;
			}
			originalFrame = null;
			return frame;
		}

		#region correction

		/// <summary>
		/// True only between the start of an asynchronous run and its completion.
		/// </summary>
		public bool Correcting { get { return !(null == _updateImageTask); } }
		/// <summary>
		/// Returns early when EditedImageOnly has already corrected, or when no image is loaded.
		/// While a run is in flight, the call cancels that run and queues itself with the same mode
		/// for after it ends. The synchronous path runs the core and the completion on the caller's
		/// thread.
		/// </summary>
		public void UpdateImage(bool in_async = true)
		{
			if (EditedImageOnly && _updated_once)
			{
				return;
			}
			if (null == _editedImage || null == _originalImage)
			{
				return;
			}
			if (!WaitForCorrecting(true, () => UpdateImage(in_async)))
			{
				return;
			}
			_updated_once = true;

			PrepareUpdateImage();
			if (in_async)
			{
				// The continuation runs on the caller's synchronization context, so async updates
				// must start on the UI thread. A false result, a fault or a cancellation of the
				// core is reported as a cancellation, so the buffers are always unlocked.
				_updateImageTask = Task.Run(() => UpdateImageCore())
					.ContinueWith(t => OnCompleteUpdateImage(t.IsFaulted || t.IsCanceled || !t.Result), CancellationToken.None,
									 TaskContinuationOptions.None,
									 TaskScheduler.FromCurrentSynchronizationContext());

				// Raised after the task is stored, so listeners see Correcting as true.
				OnPropertyChanged(this.GetPropSym(o => o.Correcting));
			}
			else
			{
				UpdateImageCore();
				OnCompleteUpdateImage(false);
			}
		}

		/// <summary>
		/// Locks every buffer the run touches. A new cancellation source per run keeps the cancel
		/// aimed at the previous run from affecting this one.
		/// </summary>
		private void PrepareUpdateImage()
		{
			_editedBuffer.Lock();
			if (!EditedImageOnly)
			{
				_originBuffer.Lock();
			}
			_lockedViewBuffer = _editedViewBuffer;
			if (_lockedViewBuffer != null)
			{
				_lockedViewBuffer.Lock();
			}

			operationCancelToken = new CancellationTokenSource();
		}

		/// <summary>
		/// Returns false when cancelled before starting. In EditedImageOnly mode the effect runs in
		/// place on the shared buffer.
		/// </summary>
		private bool UpdateImageCore()
		{
			ImageCorrectionError correctionError = 0;
			if (operationCancelToken.IsCancellationRequested)
			{
				return false;
			}
			_apfFx.SkipRedeyeRemove = SkipRedeyeRemove;
			if (!EditedImageOnly)
			{
				_apfFx.Effect(_originBuffer, _editedBuffer, operationCancelToken.Token);
			}
			else
			{
				// 全くEffect処理を加えないと、特にARGB系の画像で
				// 端っこに変な斜め線が入ったりして元画像と異なる画像になることがある.
				_apfFx.Effect(_editedBuffer, _editedBuffer, operationCancelToken.Token);
			}

			// The view copy is refreshed by color translation into ViewFormat only when a view
			// buffer was locked, that is, once EditedImage has been read.
			if (correctionError == ImageCorrectionError.Success && _lockedViewBuffer != null)
			{
				var tran = new TranslateColorEffect<WriteableBitmapBuffer>(ViewFormat);
				tran.Effect(_editedBuffer, _lockedViewBuffer, operationCancelToken.Token);
			}

			return correctionError == ImageCorrectionError.Success;
		}

		/// <summary>
		/// Unlocks what PrepareUpdateImage locked, clears the task and notifies. EditedImage is
		/// announced only for an uncancelled run with an existing view image. Queued actions run
		/// last.
		/// </summary>
		private void OnCompleteUpdateImage(bool isCanceled)
		{
			var view = _editedImageView as WriteableBitmap;

			_editedBuffer.Unlock();
			if (!EditedImageOnly)
			{
				_originBuffer.Unlock();
			}
			if (_lockedViewBuffer != null)
			{
				_lockedViewBuffer.Unlock();
				_lockedViewBuffer = null;
			}

			_updateImageTask = null;
			OnPropertyChanged(this.GetPropSym(o => o.Correcting));

			if (!isCanceled && view != null)
			{
				OnPropertyChanged(this.GetPropSym(o => o.EditedImage));
			}

			if (0 < _waitForCorrectingDelegates.Count)
			{
				// The list is swapped before running, so an action that queues again, such as a
				// re-issued UpdateImage, lands in the new list.
				var delegates = _waitForCorrectingDelegates;
				_waitForCorrectingDelegates = new List<Action>();
				foreach (var item in delegates)
				{
					item?.Invoke();
				}
				delegates.Clear();
			}
		}

		/// <summary>
		/// Returns true when idle, so the caller may proceed. Otherwise it optionally cancels the
		/// run, queues in_delegate and returns false; the delegate runs from OnCompleteUpdateImage.
		/// </summary>
		public bool WaitForCorrecting(bool in_bCancel, Action in_delegate = null)
		{
			if (Correcting)
			{
				if (in_bCancel)
				{
					operationCancelToken.Cancel();
				}

				if (in_delegate != null)
				{
					_waitForCorrectingDelegates.Add(in_delegate);
				}
				return false;
			}
			else
			{
				return true;
			}
		}
		#endregion

		#region view

		/// <summary>
		/// Creates the output as a ViewFormat WriteableBitmap the size of the input if none exists,
		/// returning quietly if that fails. The input must be a WriteableBitmap.
		/// </summary>
		private void ConvertColorForView(
			BitmapSource in_input,
			ref BitmapSource out_output)
		{
			if (null == in_input)
			{
				return;
			}

			var viewFormat = ViewFormat;

			if (null == out_output)
			{
				try
				{
					out_output = new WriteableBitmap(
						in_input.PixelWidth,
						in_input.PixelHeight,
						in_input.DpiX,
						in_input.DpiY,
						viewFormat,
						null);
				}
				catch (Exception)
				{
					return;
				}
			}


			// While correcting, waits up to 100 ms and then reposts itself at Background priority.
			// The output bitmap already exists and is stored through the ref, so the deferred call
			// fills that same object.
			if (Correcting)
			{
				_updateImageTask.Wait(100);
				_editedImage.Dispatcher.BeginInvoke(
					new ConvertColorForViewDelegate(ConvertColorForView),
					DispatcherPriority.Background,
					in_input, out_output);
				return;
			}

			var inBuf = new WriteableBitmapBuffer(in_input as WriteableBitmap);
			var outBuf = new WriteableBitmapBuffer(out_output as WriteableBitmap);
			var tran = new TranslateColorEffect<WriteableBitmapBuffer>(ViewFormat);
			tran.Effect(inBuf, outBuf, operationCancelToken.Token);
			// Both wrappers are unlocked once translation ends.
			outBuf.Unlock();
			inBuf.Unlock();
		}

		/// <summary>
		/// A new format drops the cached view images so the getters rebuild them in that format.
		/// </summary>
		public PixelFormat ViewFormat
		{
			get { return _viewFormat; }
			set
			{
				if (value != _viewFormat)
				{
					_viewFormat = value;
					_originalImageView = null;
					_editedImageView = null;
					_editedViewBuffer = null;

					OnPropertyChanged(this.GetPropSym(o => o.OriginalImage));
					OnPropertyChanged(this.GetPropSym(o => o.EditedImage));
				}
			}
		}

		/// <summary>
		/// Matches ConvertColorForView so it can be posted through Dispatcher.BeginInvoke.
		/// </summary>
		private delegate void ConvertColorForViewDelegate(
			BitmapSource in_input,
			ref BitmapSource out_output);

		/// <summary>
		/// Looks up the system color directory through mscms with a 512-character buffer and loads
		/// AdobeRGB1998.icc from it. Any failure falls back to a Bgr24 context.
		/// </summary>
		static ImageSourceController()
		{
			try
			{
				var colorDirectory = new StringBuilder();
				uint size = 512;
				colorDirectory.Capacity = (int)size;
				GetColorDirectory(null, colorDirectory, ref size);
				AdobeColorContext = new ColorContext(new Uri(System.IO.Path.Combine(colorDirectory.ToString(), "AdobeRGB1998.icc")));
			}
			catch (Exception)
			{
				AdobeColorContext = new ColorContext(PixelFormats.Bgr24);
			}
		}

		/// <summary>
		/// Target color space for loading and for intermediate-image generation.
		/// </summary>
		public static ColorContext AdobeColorContext { get; private set; }
		/// <summary>
		/// Fallback source profile for files whose embedded profiles fail; null is replaced by a
		/// Bgr24 context in LoadImage.
		/// </summary>
		public static ColorContext DefaultColorContext { get; set; }

		/// <summary>
		/// Editer自身では、内部的にview形式に変換しない
		/// </summary>
		public bool ImageForViewDisabled { get; set; }

		/// <summary>
		/// Builds the view copy and its buffer on first read. Later corrections refresh it through
		/// _editedViewBuffer instead of rebuilding it.
		/// </summary>
		public BitmapSource EditedImage
		{
			get
			{
				if (ImageForViewDisabled)
				{
					return _editedImage;
				}
				else
				{
					if (null == _editedImageView && null != _editedImage)
					{
						ConvertColorForView(_editedImage, ref _editedImageView);
						_editedViewBuffer = new WriteableBitmapBuffer(_editedImageView as WriteableBitmap);
						_editedViewBuffer.Unlock();
					}
					return _editedImageView;
				}
			}
		}

		/// <summary>
		/// 補正後の画像だけをedit対象とする場合はtrue.このとき、補正前画像は枠取りなど必要なく変化しないことを意味する。
		/// </summary>
		public bool EditedImageOnly { get; set; }

		/// <summary>
		/// The view copy is built once; corrections never change the original, so it needs no
		/// refresh. It is null while no image is loaded.
		/// </summary>
		public BitmapSource OriginalImage
		{
			get
			{
				if (ImageForViewDisabled)
				{
					return _originalImage;
				}
				else
				{
					if (null == _originalImageView)
					{
						ConvertColorForView(_originalImage, ref _originalImageView);
					}
					return _originalImageView;
				}
			}
		}

		#endregion


		/// <summary>
		/// Renders the edited image at in_dpi into RenderingSize, with a white rectangle beneath,
		/// clipped to the RenderingSize area at display DPI.
		/// </summary>
		public ComposableImage ToComposableImage(double in_dpi)
		{

			var renderingSize = new Size(
				Math.Round(UnitConversion.ToInch(RenderingSize.Width) * in_dpi),
				Math.Round(UnitConversion.ToInch(RenderingSize.Height) * in_dpi));
			// Reads the raw back buffer, so _editedImage must be a WriteableBitmap.
			var bitmap = _editedImage as WriteableBitmap;
			// WPFの仕様?みたいので編集画像の大きさが10万×10万くらいでエラーが出るため、
			// プリントサイズ基準のEditedImageをもとにcreateする
			var image = BitmapSource.Create(
				_editedImage.PixelWidth,
				_editedImage.PixelHeight,
				_editedImage.DpiX,
				_editedImage.DpiY,
				_editedImage.Format,
				null,
				bitmap.BackBuffer,
				bitmap.BackBufferStride * bitmap.PixelHeight,
				bitmap.BackBufferStride);
			var drawingImage = TransformedImage.RenderDrawing(
				image,
				ViewingRotate,
				renderingSize.Width,
				renderingSize.Height,
				Transform.Value,
				in_dpi);

			var renderSize = new Size(
			UnitConversion.ToInch(RenderingSize.Width) * _displayDpi,
			UnitConversion.ToInch(RenderingSize.Height) * _displayDpi);

			//今までのClipの代わり
			var g = new DrawingGroup();
			// The same rectangle serves as background and clip.
			var r = new RectangleGeometry(new Rect(0, 0, renderSize.Width, renderSize.Height));
			var g1 = new SolidColorBrush(Colors.White);
			g.Children.Add(new GeometryDrawing(g1, null, r));
			g.Children.Add(drawingImage);
			g.ClipGeometry = r;
			var composedImage = new ComposableImage(g, RenderingSize, in_dpi);

			return composedImage;
		}

		/// <summary>
		/// Differs from ToComposableImage in using PaperSize as is, with no margin subtraction and
		/// no portrait swap, and in adding no background.
		/// </summary>
		public ComposableImage ToComposableImageWithoutRotate(double in_dpi)
		{
			var renderingSize = new Size(
				Math.Round(UnitConversion.ToInch(PaperSize.Width) * in_dpi),
				Math.Round(UnitConversion.ToInch(PaperSize.Height) * in_dpi));
			var bitmap = _editedImage as WriteableBitmap;
			// WPFの仕様?みたいので編集画像の大きさが10万×10万くらいでエラーが出るため、
			// プリントサイズ基準のEditedImageをもとにcreateする
			var image = BitmapSource.Create(
				_editedImage.PixelWidth,
				_editedImage.PixelHeight,
				_editedImage.DpiX,
				_editedImage.DpiY,
				_editedImage.Format,
				null,
				bitmap.BackBuffer,
				bitmap.BackBufferStride * bitmap.PixelHeight,
				bitmap.BackBufferStride);
			var drawingImage = TransformedImage.RenderDrawing(
				image,
				ViewingRotate,
				renderingSize.Width,
				renderingSize.Height,
				Transform.Value,
				in_dpi);

			//　暫定処理としてクリップの大きさはページサイズに合わせることにした
			var renderSize = new Size(
			UnitConversion.ToInch(PaperSize.Width) * _displayDpi,
			UnitConversion.ToInch(PaperSize.Height) * _displayDpi);

            var composedImage = new ComposableImage(
				new DrawingGroup
				{
					Children = { drawingImage },
					ClipGeometry = new RectangleGeometry(new Rect(0, 0, renderSize.Width, renderSize.Height)),
				},
				PaperSize,
				in_dpi);

			return composedImage;
		}

		/// <summary>
		/// Preview at a fixed 360 dpi using the view-format EditedImage. The transparent rectangle
		/// makes the drawing's bounds span the whole paper even when the image covers less.
		/// </summary>
		public DrawingImage Drawing
		{
			get
			{
				var renderingSize = new Size(
					Math.Round(UnitConversion.ToInch(PaperSize.Width) * 360),
					Math.Round(UnitConversion.ToInch(PaperSize.Height) * 360));

				var drawingImage = TransformedImage.RenderDrawing(
					EditedImage,
					ViewingRotate,
					renderingSize.Width,
					renderingSize.Height,
					Transform.Value,
					360);

				//　暫定処理としてクリップの大きさはページサイズに合わせることにした
				var renderSize = new Size(
				UnitConversion.ToInch(PaperSize.Width) * _displayDpi,
				UnitConversion.ToInch(PaperSize.Height) * _displayDpi);

				return new DrawingImage(new DrawingGroup
				{
					Children = 
					{
						new GeometryDrawing(Brushes.Transparent,null,new RectangleGeometry(new Rect(0,0,renderSize.Width,renderSize.Height))),
						drawingImage,
					},
					ClipGeometry = new RectangleGeometry(new Rect(0, 0, renderSize.Width, renderSize.Height)),
				});
			}
		}

		/// <summary>
		/// Zero or less disables downscaling in LoadImage.
		/// </summary>
		public int MaxPixelSize { get; set; }
		public bool UseThumbnail { get; set; }
		public bool HasImage { get { return null != _originalImage; } }

		public FittingType FittingMode
		{
			get { return fittingMode; }
			set
			{
				if (value != fittingMode)
				{
					fittingMode = value;
					OnPropertyChanged(this.GetPropSym(o => o.FittingMode));
				}
			}
		}

		public Color MarginColor
		{
			get { return marginColor; }
			set
			{
				if (value != marginColor)
				{
					marginColor = value;
					OnPropertyChanged(this.GetPropSym(o => o.MarginColor));
				}
			}
		}

		/// <summary>
		/// Moves the change subscription from the old TransformData to the new one, marks dirty and
		/// notifies dependants. Assigning does not validate; only change events raised by the
		/// TransformData do.
		/// </summary>
		public TransformData Transform
		{
			get { return transform; }
			set
			{
				if (Transform != null)
				{
					Transform.PropertyChanged -= OnTransformChanged;
				}
				transform = value;
				Dirty = true;
				Transform.PropertyChanged += OnTransformChanged;
				OnPropertyChanged(this.GetPropSym(o => o.Transform));
				OnPropertyChanged(this.GetPropSym(o => o.Magnify));
				OnPropertyChanged(this.GetPropSym(o => o.IsLowResolusionWarning));
				OnPropertyChanged(this.GetPropSym(o => o.IsTrimmedWarning));
				OnPropertyChanged(this.GetPropSym(o => o.IsMarginWarning));
				OnPropertyChanged(this.GetPropSym(o => o.Drawing));
			}
		}

		/// <summary>
		/// Validation can edit Transform and re-enter here. The guard skips nested validation, but
		/// nested calls still mark dirty and notify.
		/// </summary>
		private void OnTransformChanged(object in_sender, PropertyChangedEventArgs in_e)
		{
			if (!isVaridating)
			{
				isVaridating = true;
				VaridateImageTransform();
				isVaridating = false;
			}

			Dirty = true;
			OnPropertyChanged(this.GetPropSym(o => o.Transform));
			OnPropertyChanged(this.GetPropSym(o => o.Magnify));
			OnPropertyChanged(this.GetPropSym(o => o.IsLowResolusionWarning));
			OnPropertyChanged(this.GetPropSym(o => o.IsTrimmedWarning));
			OnPropertyChanged(this.GetPropSym(o => o.IsMarginWarning));
			OnPropertyChanged(this.GetPropSym(o => o.Drawing));
		}

		public Thickness PaperMargin { get; set; }

		/// <summary>
		/// Normalized into 0..359. Example: -90 gives 270 and 450 gives 90. The change test runs
		/// before normalizing, so 360 over 0 still notifies.
		/// </summary>
		public int Rotate
		{
			get { return _rotate; }
			set
			{
				if (value != _rotate)
				{
					_rotate = value % 360;
					if ((_rotate < 0)) _rotate += 360;
					OnPropertyChanged(this.GetPropSym(o => o.Rotate));
					OnPropertyChanged(this.GetPropSym(o => o.IsPortraitPaper));
					OnPropertyChanged(this.GetPropSym(o => o.Direction));
					OnPropertyChanged(this.GetPropSym(o => o.ViewingRotate));

				}
			}
		}

		// fitting時に画像の向きによって向きを変える
		public int ViewingRotate
		{
			// Without auto-fit this is Rotate. Otherwise it adds ±90 when the image orientation
			// and the rotation parity disagree. Example: Direction Horizontal, portrait image,
			// Rotate 0 gives -90. The result can fall outside 0..359, and it needs a loaded image.
			get
			{
				if (AutoFitPrint == AutoFitType.None)
				{
					return Rotate;
				}
				var orientationAngle = Direction == PrintDirection.Horizontal ? -90 : 90;
				if (OriginalImage.Height > OriginalImage.Width)
				{
					if (Rotate % 180 == 0)
						return Rotate + orientationAngle;
					return Rotate;
				}
				else
				{
					if (Rotate % 180 == 0)
						return Rotate;
					return Rotate + orientationAngle;
				}
			}
		}

		public AutoFitType AutoFitPrint
		{
			get { return _autoFitPrint; }
			set
			{
				if (value != _autoFitPrint)
				{
					_autoFitPrint = value;
					OnPropertyChanged(this.GetPropSym(o => o.AutoFitPrint));
				}
			}
		}

		public Size PaperSize
		{
			get { return paperSize; }
			set
			{
				if (paperSize != value)
				{
					paperSize = value;
					OnPropertyChanged(this.GetPropSym(o => o.PaperSize));
					OnPropertyChanged(this.GetPropSym(o => o.IsPortraitPaper));
					OnPropertyChanged(this.GetPropSym(o => o.RenderingSize));
					OnPropertyChanged(this.GetPropSym(o => o.Direction));
					OnPropertyChanged(this.GetPropSym(o => o.ViewingRotate));
				}
			}
		}

		public enum AutoFitType : int
		{
			None = 0,
			Portrait = 1,
			Landscape = 2
		}

		public bool IsPortraitPaper
		{
			get
			{
				// A portrait image counts as rotated by an extra 90. Example: Rotate 270 on a
				// portrait image gives 360, a multiple of 180, so Portrait mode reports true.
				if (AutoFitPrint != AutoFitType.None)
				{
					var rotate = OriginalImage.Height > OriginalImage.Width
					? Rotate + 90 : Rotate;
					if (AutoFitPrint == AutoFitType.Portrait)
						return (rotate % 180) == 0;
					else
						return (rotate % 180) != 0;
				}
				else
					return PaperSize.Height > PaperSize.Width;
			}
		}
		/// <summary>
		/// Paper minus margins, swapped when IsPortraitPaper. Example: PaperSize (3,4) with no
		/// margins and no auto-fit is portrait, giving (4,3).
		/// </summary>
		public Size RenderingSize
		{
			get
			{
				var size = PaperSize;
				size.Width = size.Width - (PaperMargin.Left + PaperMargin.Right);
				size.Height = size.Height - (PaperMargin.Top + PaperMargin.Bottom);

				if (IsPortraitPaper)
				{
					size = new Size(size.Height, size.Width);
				}

				return size;
			}
		}

		public double PrintDpi
		{
			get { return _printDpi; }
			set { _printDpi = value; }
		}

		public Size ActualImageSize { get; set; }
		public double ActualDpiX { get; set; }
		public double ActualDpiY { get; set; }

		/// <summary>
		/// Example: 360 print dpi over a 72 dpi file gives 5. NaN until LoadFile records the DPI.
		/// </summary>
		public double ActualSizeScaling
		{
			get
			{
				return PrintDpi / ActualDpiX;
			}
		}

		public bool UseFixedInputDpi { get; set; }

		public double InputDpi { get; set; }

		public bool UseIntermediateImage { get; set; }

		public double InitialMagnitude { get; private set; }

		/// <summary>
		/// Example: a vector magnitude of 2 against an initial 0.5 gives 4.
		/// </summary>
		public double Magnify
		{
			get { return Transform.TransVector.Magnitude / InitialMagnitude; }
		}

		/// <summary>
		/// Moves the change subscription and keeps the effect's Param pointing at the current
		/// instance.
		/// </summary>
		public CorrectionParam Parameter
		{
			get { return _parameter; }
			set
			{
				if (value != _parameter)
				{
					if (null != Parameter)
					{
						Parameter.PropertyChanged -= OnParamChanged;
					}
					_parameter = value;
					if (_apfFx != null)
					{
						_apfFx.Param = value;
					}
					Parameter.PropertyChanged += OnParamChanged;
					OnPropertyChanged(this.GetPropSym(o => o.Parameter));
				}
			}
		}

		/// <summary>
		/// Clamped to 0..CountMax. Example: 1500 gives 999 and -3 gives 0. Any accepted change
		/// marks dirty.
		/// </summary>
		public int Count
		{
			get { return _count; }
			set
			{
				if (_count != value)
				{
					if (value < 0)
					{
						_count = 0;
					}
					else if (CountMax <= value)
					{
						_count = CountMax;
					}
					else
					{
						_count = value;
					}
					Dirty = true;
					OnPropertyChanged(this.GetPropSym(o => o.Count));
				}
			}

		}

        public bool IsFrontPrint
        {
            get { return _isFrontPrint; }
            set
            {
                // Notifies on every assignment, even an unchanged one.
                _isFrontPrint = value;
                OnPropertyChanged(this.GetPropSym(o => o.IsFrontPrint));
            }
        }

        public int CountMax { get { return 999; } }

		public enum VaridationType : int
		{
			/// <summary>
			/// バリデーションを行わない
			/// </summary>
			None = 0,
			/// <summary>
			/// paperかimageのどちらかがbound外に出ないこと
			/// </summary>
			Default = 1,
			/// <summary>
			/// paperにimageが完全にfillされること
			/// </summary>
			KeepFill = 2,
			/// <summary>
			/// imageにpaperが完全に収まっていること
			/// </summary>
			KeepWholeImage = 3
		}

		/// <summary>
		/// Defaults to None, in which case VaridateImageTransform computes rectangles but changes
		/// nothing.
		/// </summary>
		public VaridationType VaridationMode { get; set; }

		/// <summary>
		/// Image rectangles are in DIPs centred on the origin and swapped by a 90° rotation when
		/// ViewingRotate is an odd quarter turn; for example 4000x3000 becomes
		/// (-1500,-2000,3000,4000). Paper rectangles are RenderingSize at PrintDpi. The "bounding"
		/// rectangles map paper into image space through the inverse transform, or image into paper
		/// space through the transform; a non-invertible transform is used uninverted.
		/// </summary>
		public void VaridateImageTransform()
		{
			var rendering = RenderingSize;
			if (null == EditedImage) return;
			var renderingSize = new Size(
					UnitConversion.ToInch(RenderingSize.Width) * PrintDpi,
					UnitConversion.ToInch(RenderingSize.Height) * PrintDpi);

			var imageRect = new Rect(-EditedImage.Width / 2, -EditedImage.Height / 2, EditedImage.Width, EditedImage.Height);
			var rotate = ViewingRotate % 180 != 0;
			if (rotate)
			{
				imageRect.Transform((new RotateTransform(90f, 0, 0)).Value);
			}

			var paperBoundingRect = new Rect(
				-renderingSize.Width / 2,
				-renderingSize.Height / 2,
				renderingSize.Width,
				renderingSize.Height);
			var inverseTransForm = Transform.Value;
			if (inverseTransForm.HasInverse)
			{
				inverseTransForm.Invert();
			}
			paperBoundingRect.Transform(inverseTransForm);

			var paperRect = new Rect(
				-renderingSize.Width / 2,
				-renderingSize.Height / 2,
				renderingSize.Width,
				renderingSize.Height);
			var imageBoundingRect = new Rect(
					-EditedImage.Width / 2,
					-EditedImage.Height / 2,
					EditedImage.Width,
					EditedImage.Height);
			if (rotate)
			{
				imageBoundingRect.Transform((new RotateTransform(90f, 0, 0)).Value);
			}
			imageBoundingRect.Transform(Transform.Value);

			switch (VaridationMode)
			{
				case VaridationType.None:
					break;
				case VaridationType.Default:
					VaridateDefault(imageRect, paperRect);
					break;
				case VaridationType.KeepFill:
					VaridateKeepFill(imageRect, paperBoundingRect);
					break;
				case VaridationType.KeepWholeImage:
					VaridateKeepWholeImage(paperRect, imageBoundingRect);
					break;
			}
		}

		/// <summary>
		/// When the paper area is at least the scaled image area, the transform's offset is clamped
		/// inside paperRect. Example: paper (-900,-600,1800,1200) with offset (1000,0) gives
		/// (900,0). Otherwise the point the inverse transform places at the origin is clamped
		/// inside imageRect, then mapped back to a new offset.
		/// </summary>
		private void VaridateDefault(Rect imageRect, Rect paperRect)
		{
			var inverseTransForm = Transform.Value;
			if (inverseTransForm.HasInverse)
			{
				inverseTransForm.Invert();
			}

			double paperArea = paperRect.Width * paperRect.Height;
			double viewarea = imageRect.Width * imageRect.Height * Math.Pow(Transform.Scale, 2);

			if (paperArea >= viewarea)
			{
				// paper before image
				Point zero = new Point(Transform.OffsetPoint.Real, Transform.OffsetPoint.Imaginary);

				if (zero.X < paperRect.Left) zero.X = paperRect.Left;
				if (zero.X > paperRect.Right) zero.X = paperRect.Right;
				if (zero.Y < paperRect.Top) zero.Y = paperRect.Top;
				if (zero.Y > paperRect.Bottom) zero.Y = paperRect.Bottom;

				var zeroComp = new Complex(zero.X, zero.Y);
				if (!Transform.OffsetPoint.Equals(zeroComp))
				{
					Transform.OffsetPoint = zeroComp;
				}

			}
			else
			{
				// image before paper
				Point zero = new Point(inverseTransForm.OffsetX, inverseTransForm.OffsetY);
				if (zero.X < imageRect.Left) zero.X = imageRect.Left;
				if (zero.X > imageRect.Right) zero.X = imageRect.Right;
				if (zero.Y < imageRect.Top) zero.Y = imageRect.Top;
				if (zero.Y > imageRect.Bottom) zero.Y = imageRect.Bottom;

				var zeroComp = new Complex(zero.X, zero.Y);
				if (inverseTransForm.OffsetX != zero.X || inverseTransForm.OffsetY != zero.Y)
				{
					inverseTransForm.OffsetX = zero.X;
					inverseTransForm.OffsetY = zero.Y;
					inverseTransForm.Invert();
					var offset = new Complex(inverseTransForm.OffsetX, inverseTransForm.OffsetY);
					Transform.OffsetPoint = offset;
				}
			}
		}

		/// <summary>
		/// z is the enlargement needed for the image to cover the paper. Example: paper 5000 wide
		/// in image space against an image 4000 wide gives 1.25. When the paper is not covered,
		/// each uncovered edge shifts the point, which is mapped back to an offset, and the
		/// magnitude is multiplied by z.
		/// </summary>
		private void VaridateKeepFill(Rect imageRect, Rect paperBoundingRect)
		{
			var inverseTransForm = Transform.Value;
			if (inverseTransForm.HasInverse)
			{
				inverseTransForm.Invert();
			}

			var ratioW = 1.0;
			var ratioH = 1.0;
			if (paperBoundingRect.Width > imageRect.Width)
			{
				ratioW = paperBoundingRect.Width / imageRect.Width;
			}
			if (paperBoundingRect.Height > imageRect.Height)
			{
				ratioH = paperBoundingRect.Height / imageRect.Height;
			}

			var z = Math.Max(ratioW, ratioH);

			if (!imageRect.Contains(paperBoundingRect))
			{
				// paper before image
				Point zero = new Point(inverseTransForm.OffsetX, inverseTransForm.OffsetY);

				// paper上端が画像上端から見えているとき
				if (imageRect.Top > paperBoundingRect.Top)
				{
					zero.Y += imageRect.Top - paperBoundingRect.Top;
				}

				// paper下端が画像下端から見えているとき
				if (imageRect.Bottom < paperBoundingRect.Bottom)
				{
					zero.Y += imageRect.Bottom - paperBoundingRect.Bottom;
				}

				// paper左端が画像左端から見えているとき
				if (imageRect.Left > paperBoundingRect.Left)
				{
					zero.X += imageRect.Left - paperBoundingRect.Left;
				}

				// paper右端が画像右端から見えているとき
				if (imageRect.Right < paperBoundingRect.Right)
				{
					zero.X += imageRect.Right - paperBoundingRect.Right;
				}

				if (inverseTransForm.OffsetX != zero.X || inverseTransForm.OffsetY != zero.Y || z > 1)
				{
					inverseTransForm.OffsetX = zero.X;
					inverseTransForm.OffsetY = zero.Y;
					inverseTransForm.Invert();
					var offset = new Complex(inverseTransForm.OffsetX, inverseTransForm.OffsetY);
					Transform.OffsetPoint = offset;
					var polar = Transform.TransVector;
					polar = Complex.FromPolarCoordinates(polar.Magnitude * z, Transform.TransVector.Phase);
					Transform.TransVector = polar;
				}
			}
		}

		/// <summary>
		/// z shrinks the image to fit inside the paper. Example: a bounding box 2000 wide on paper
		/// 1800 wide gives 0.9. The starting point is the transform's own offset in paper space,
		/// and each overflowing edge's excess is added to it directly.
		/// </summary>
		private void VaridateKeepWholeImage(Rect paperRect, Rect imageBoundingRect)
		{
			var inverseTransForm = Transform.Value;

			var ratioW = 1.0;
			var ratioH = 1.0;
			if (imageBoundingRect.Width > paperRect.Width)
			{
				ratioW = paperRect.Width / imageBoundingRect.Width;
			}
			if (imageBoundingRect.Height > paperRect.Height)
			{
				ratioH = paperRect.Height / imageBoundingRect.Height;
			}

			var z = Math.Min(ratioW, ratioH);

			// 縮小可能か？(z<1かbounding!= containd
			if (!paperRect.Contains(imageBoundingRect))
			{
				// image before paper
				Point zero = new Point(inverseTransForm.OffsetX, inverseTransForm.OffsetY);

				if (paperRect.Top > imageBoundingRect.Top) zero.Y += paperRect.Top - imageBoundingRect.Top;

				if (paperRect.Bottom < imageBoundingRect.Bottom) zero.Y += paperRect.Bottom - imageBoundingRect.Bottom;

				if (paperRect.Left > imageBoundingRect.Left) zero.X += paperRect.Left - imageBoundingRect.Left;

				if (paperRect.Right < imageBoundingRect.Right) zero.X += paperRect.Right - imageBoundingRect.Right;

				if (inverseTransForm.OffsetX != zero.X || inverseTransForm.OffsetY != zero.Y || z < 1)
				{
					inverseTransForm.OffsetX = zero.X;
					inverseTransForm.OffsetY = zero.Y;
					var offset = new Complex(inverseTransForm.OffsetX, inverseTransForm.OffsetY);
					Transform.OffsetPoint = offset;
					var polar = Transform.TransVector;
					polar = Complex.FromPolarCoordinates(polar.Magnitude * z, Transform.TransVector.Phase);
					Transform.TransVector = polar;
				}
			}
		}

		public double ThresholdDpi { get; set; }

		public bool IsLowResolusionWarning
		{
			get
			{
				bool result = false;
				var rotateEx = ViewingRotate % 180 != 0;
				// Warns when Transform.Scale exceeds PrintDpi/120, which is 3 at 360 dpi.
				var requiredDpi = PrintDpi / 120;
				result = Transform.Scale > requiredDpi;
				return result;
			}
		}

		/// <summary>
		/// True when the paper, mapped into image space, is not inside the image grown by 1 unit on
		/// each side, meaning part of the paper is uncovered; the 1-unit slack absorbs rounding.
		/// </summary>
		public bool IsMarginWarning
		{
			get
			{
				bool result = false;
				var renderingSize = new Size(
						UnitConversion.ToInch(RenderingSize.Width) * PrintDpi,
						UnitConversion.ToInch(RenderingSize.Height) * PrintDpi);

				var imageRect = new Rect(-EditedImage.Width / 2, -EditedImage.Height / 2, EditedImage.Width, EditedImage.Height);
				var rotate = ViewingRotate % 180 != 0;
				if (rotate) imageRect.Transform((new RotateTransform(90f, 0, 0)).Value);

				var paperBoundingRect = new Rect(
					-renderingSize.Width / 2,
					-renderingSize.Height / 2,
					renderingSize.Width,
					renderingSize.Height);
				var inverseTransForm = Transform.Value;
				if (inverseTransForm.HasInverse) inverseTransForm.Invert();
				paperBoundingRect.Transform(inverseTransForm);

				imageRect.Inflate(1, 1);
				result = !imageRect.Contains(paperBoundingRect);

				return result;

			}
		}

		/// <summary>
		/// True when the transformed image extends past the paper grown by 1 unit, meaning part of
		/// the image is cut off.
		/// </summary>
		public bool IsTrimmedWarning
		{
			get
			{
				bool result = false;
				var renderingSize = new Size(
						UnitConversion.ToInch(RenderingSize.Width) * PrintDpi,
						UnitConversion.ToInch(RenderingSize.Height) * PrintDpi);

				var paperRect = new Rect(
					-renderingSize.Width / 2,
					-renderingSize.Height / 2,
					renderingSize.Width,
					renderingSize.Height);
				var imageBoundingRect = new Rect(
					-EditedImage.Width / 2,
					-EditedImage.Height / 2,
					EditedImage.Width,
					EditedImage.Height);
				var rotate = ViewingRotate % 180 != 0;
				if (rotate)
				{
					imageBoundingRect.Transform((new RotateTransform(90f, 0, 0)).Value);
				}
				imageBoundingRect.Transform(Transform.Value);

				paperRect.Inflate(1, 1);
				result = !paperRect.Contains(imageBoundingRect);

				return result;
			}
		}

		public bool IsFaceDetected { get { return _apfFx.IsFaceDetected; } }
		/// <summary>
		/// Notifies on every assignment.
		/// </summary>
		public bool IsRedEyeDetected
		{
			get { return isRedEyeDetected; }
			protected set
			{
				isRedEyeDetected = value;
				OnPropertyChanged(this.GetPropSym(o => o.IsRedEyeDetected));
			}
		}

		public enum PrintDirection : int
		{
			Undefined = 0,
			Vertical = 1,
			Horizontal = 2
		}

		/// <summary>
		/// Undefined without auto-fit; otherwise portrait paper gives Horizontal. ViewingRotate
		/// turns this into -90 or +90.
		/// </summary>
		public PrintDirection Direction
		{
			get
			{
				PrintDirection mode = PrintDirection.Undefined;
				if (AutoFitPrint == AutoFitType.None)
					mode = PrintDirection.Undefined;
				else
					mode = IsPortraitPaper ? PrintDirection.Horizontal : PrintDirection.Vertical;

				return mode;
			}
		}

		/// <summary>
		/// A different path, or assigning while the current one is null, clears the effect's
		/// sampling; re-assigning the same path keeps it.
		/// </summary>
		public Uri Path
		{
			get { return _path; }
			set
			{
				if (null == _path || !_path.Equals(value))
				{
					_path = value;
					if (_apfFx != null)
					{
						_apfFx.ClearSampling();
					}
				}
			}
		}

		/// <summary>
		/// The original's full file name with IntermediateImageExt appended, so the cached file
		/// sits beside the original. Null while Path is null.
		/// </summary>
		public Uri IntermediateImagePath
		{
			get
			{
				if(_path == null)
				{
					return null;
				}
				return new Uri(GetIntermediateImagePath(_path.LocalPath));
			}
		}

		public static string GetIntermediateImagePath(string originPath)
		{
			return originPath + IntermediateImageExt;
		}
		public static readonly string IntermediateImageExt = IntermediateImageGenerator.FileExtension;

		/// <summary>
		/// Dirty is true if either this controller or Parameter is dirty. Setting false clears
		/// both; setting true marks only this controller, and does nothing when Parameter is
		/// already dirty.
		/// </summary>
		public bool Dirty
		{
			get { return _dirty || Parameter.Dirty; }
			set
			{
				if (Dirty != value)
				{
					_dirty = value;

					if (!value)
					{
						Parameter.Dirty = false;
					}

					OnPropertyChanged(this.GetPropSym(o => o.Dirty));
				}
			}
		}

		/// <summary>
		/// Switching on runs an asynchronous update to catch up on changes made while it was off.
		/// </summary>
		public bool AutoUpdate
		{
			get { return _autoUpdate; }
			set
			{
				if (_autoUpdate != value)
				{
					_autoUpdate = value;
					if (_autoUpdate)
					{
						UpdateImage();
					}
				}
			}
		}

		/// <summary>
		/// Raw EXIF orientation value stored by LoadImage; this class only stores it and copies it
		/// in Clone.
		/// </summary>
		public ushort Orientation
		{
			get;
			set;
		}

		private void OnParamChanged(object in_sender, PropertyChangedEventArgs in_e)
		{
			if (_autoUpdate)
			{
				// The Parameter's own Dirty notifications are ignored. Small sources (thumbnail or
				// intermediate) update at once; full-size images are throttled to 100 ms so a
				// burst of changes corrects once. The notification is always forwarded as
				// "Parameter.<name>".
				if (Parameter.GetPropSym(o => o.Dirty) != in_e.PropertyName
					&& null != _editedImage && null != _originalImage)
				{
					if (UseThumbnail || UseIntermediateImage)
					{
						UpdateImage();
					}
					else
					{
						ThrottledInvoke(() => UpdateImage(), TimeSpan.FromMilliseconds(100));
					}
				}
			}
			OnPropertyChanged(this.GetPropSym(o => o.Parameter) + "." + in_e.PropertyName);
		}


		private CancellationTokenSource tokenSource;
		/// <summary>
		/// Only the last call within span runs. Example: calls at 0, 50 and 120 ms each cancel the
		/// previous delay, so one action runs near 220 ms. The continuation uses the caller's
		/// synchronization context, so this must be called from the UI thread.
		/// </summary>
		private void ThrottledInvoke(Action action, TimeSpan span)
		{
			if (tokenSource != null) tokenSource.Cancel();

			tokenSource = new CancellationTokenSource();
			Task.Delay(span, tokenSource.Token)
			.ContinueWith(_ => action(),
				tokenSource.Token, TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
		}

		public event PropertyChangedEventHandler PropertyChanged;
		public void OnPropertyChanged(string in_propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(in_propertyName));
			}
		}

		#endregion

		#region Helper

		// http://msdn.microsoft.com/en-us/library/windows/desktop/mt845451.aspx
		[DllImport("mscms.dll")]
		private static extern bool GetColorDirectory(
			string pMachineName,
			StringBuilder pBuffer,
			ref uint pdwSize
		);

		#endregion
		#region intermediateImage
		/// <summary>
		/// Builds the cached intermediate file used by LoadFile. Exceptions are only traced, so a
		/// failure just leaves LoadFile falling back to the original file.
		/// </summary>
		public static void GenerateIntermediateImage(string in_originalPath)
		{
			try
			{
				var generator = new IntermediateImageGenerator(DefaultColorContext, AdobeColorContext);
				generator.LowerLimitNarrowPixelSize = 240;
				generator.Generate(in_originalPath);
			}
			catch (Exception e)
			{
				Trace.WriteLine(e);
			}
		}
		#endregion
	}
}

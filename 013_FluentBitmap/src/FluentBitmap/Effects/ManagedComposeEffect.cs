/*
 * Stores an overlay image and the point where it is placed onto the target, and declares which
 * pixel formats the composition accepts.
 */
namespace FluentBitmap.Effects
{
	#region Using Directives

	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Media;
	using FluentBitmap.BitmapBuffers;
	using FluentBitmap.BitmapSources;

	#endregion

	/// <summary>
	///		指定した位置にイメージを合成する
	/// </summary>
	public partial class ManagedComposeEffect<T> : FluentBitmapEffectBase<T>
		where T : BitmapBufferBase
	{
		#region Properties

		/// <summary>
		///		合成するイメージ
		/// </summary>
		public IFluentBitmap<BitmapBufferBase> OverlayImage { get; private set; }

		/// <summary>
		///		合成する位置
		/// </summary>
		public Point Offset { get; private set; }

		#endregion

		#region Constructors

		public ManagedComposeEffect(IFluentBitmap<BitmapBufferBase> overlayImage, Point offset)
		{
			// Both values are kept as given, without checks. They cannot be changed afterwards
			// because the setters are private.
			this.OverlayImage = overlayImage;
			this.Offset = offset;
		}

		#endregion

		#region Functions

		public override IEnumerable<PixelFormat> GetSupportFormats()
		{
			// A new list on each call. FluentEffectBitmap checks the source format against it.
			List<PixelFormat> _format = new List<PixelFormat>();

			_format.Add(PixelFormats.Bgr24);
			_format.Add(PixelFormats.Bgr32);
			_format.Add(PixelFormats.Pbgra32);
			_format.Add(PixelFormats.Bgra32);

			return _format;
		}

		#endregion
	}
}

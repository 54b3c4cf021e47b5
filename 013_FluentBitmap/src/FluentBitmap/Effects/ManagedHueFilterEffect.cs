/*
 * Configures hue-based selection: a target hue, the range around it, and gamma values for selected
 * and unselected pixels.
 */
namespace FluentBitmap.Effects
{
	#region Using Directives

	using System.Collections.Generic;
	using System.Windows.Media;
	using BaseLibrary.Common;
	using FluentBitmap.BitmapBuffers;

	#endregion

	/*
	 * 外部用のコードがHSVで指定されているかもしれないので
	 * HSVのほうをサポートしておく・・・
	 */

	/// <summary>
	///		色相を指定して抽出する
	/// </summary>
	public partial class ManagedHueFilterEffect<T> : FluentBitmapEffectBase<T>
		where T : BitmapBufferBase
	{
		#region Properties

		public double Hue { get; set; }

		public double SelectionRange { get; set; }

		public double SelectionGamma { get; set; }

		public double UnselectionGamma { get; set; }

		#endregion

		#region Constructors

		#region Constructor overloads

		/// <summary>
		/// Defaults to hue 0 and range 30, then through the next overload to both gammas 1.
		/// </summary>
		public ManagedHueFilterEffect()
			: this(0, 30)
		{
		}

		public ManagedHueFilterEffect(double hue, double range)
			: this(hue, range, 1, 1)
		{
		}

		#endregion

		public ManagedHueFilterEffect(double hue, double range, double selectionGamma, double UnselectionGamma)
		{
			this.Hue = hue;
			this.SelectionRange = range;
			this.SelectionGamma = selectionGamma;
			// The parameter UnselectionGamma shares the property's name, so the this. prefix is
			// what targets the property.
			this.UnselectionGamma = UnselectionGamma;
		}

		#endregion

		#region Functions

		public override IEnumerable<PixelFormat> GetSupportFormats()
		{
			// Bgr24, Bgr32, Pbgra32 and Bgra32 only. Any other format fails in
			// FluentEffectBitmap's constructor.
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

using System.Windows;


namespace FluentBitmap.BitmapBuffers
{
	/// <summary>
	/// 補間アルゴリズムの種類
	/// </summary>
	public enum InterpolationTypes
	{
		/// <summary>
		/// 最近傍法
		/// </summary>
		Nearest = 0,
		/// <summary>
		/// 双線形補間 今のところ0[deg]回転以外で使用できない
		/// </summary>
		Bilinear = 1,
		/// <summary>
		/// 3次畳み込み法
		/// </summary>
		Bicubic = 2,
		/// <summary>
		/// HyperPict方式
		/// </summary>
		Hypict = 3,
		/// <summary>
		/// 斜めスクイーズ方式
		/// </summary>
		Squeeze = 4,
		/// <summary>
		/// fant like
		/// </summary>
		FantLike = 5,
		/// <summary>
		/// Nearest の別名
		/// </summary>
		NearestNeighbor = Nearest,
		/// <summary>
		/// Bicubic の別名
		/// </summary>
		Cubic = Bicubic,
		/// <summary>
		/// Hypict の別名
		/// </summary>
		Spline = Hypict,
	}
}

using System;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using FluentBitmap.BitmapBuffers;
using FluentBitmap.Effects;
using System.Runtime.InteropServices;


namespace FluentBitmap.Effects
{
	/// <summary>
	/// 白以外部分を指定色で塗りつぶし＋トリムマーク追記エフェクト
	/// You can add a trim-mark after an image is rotated.
	/// </summary>
	public class UtilAffineExEffect : UtilAffineEffect
	{
		int nTrimMarkMargin;
		int nTrimMarkLength;
		int nLineThickeness;
		byte colPenR, colPenG, colPenB;
		int nInnerPaperWidth;
		int nInnerPaperHeight;
		int nOffsetX;
		int nOffsetY;
		[MarshalAs (UnmanagedType.U1)]
		bool bIsDrawTrimMark;
		/// <summary>
		/// return this flag.Whether the trim is drawn.
		/// </summary>
		public bool IsDrawTrimMark
		{
			[return: MarshalAs (UnmanagedType.U1)]
			get { return this.bIsDrawTrimMark; }
		}
		/// <summary>
		/// ctor
		/// </summary>
		/// <param name = "sz">出力サイズ</param>
		/// <param name = "pt">オフセット座標</param>
		/// <param name = "s">倍率</param>
		/// <param name = "r">回転角</param>
		/// <param name = "m">余白</param>
		/// <param name = "col">白以外の塗りつぶし色</param>
		/// <param name = "interpolationType">補間アルゴリズム</param>
		public UtilAffineExEffect(Size sz, Point pt, double s, double r, Thickness m, Color col, InterpolationTypes interpolationType):base(sz, pt, s, r, m, col, interpolationType)
		{
		}


		/// <summary>
		/// トリムマークの描画の有無を設定します。
		/// このメソッドを実行すれば、トリムマークを描画するモードになります。
		/// </summary>
		/// <param name = "paperSize">トリムマーク描画対象のサイズ</param>
		/// <param name = "col">マーク色</param>
		/// <param name = "offset">トリムマークの起点座標</param>
		/// <param name = "trimLength">トリムマークの長さ</param>
		/// <param name = "trimMargin">トリムマークの図と図枠との間隔</param>
		/// <param name = "trimThickness">トリムマーク線の太さ</param>
		public virtual void SetTrimMark(Size paperSize, Point offset, Color col, int trimLength, int trimMargin, int trimThickness)
		{
			// Zero is accepted despite the message; only negative margins throw, and that happens
			// before any field is changed.
			if (trimMargin < 0) { throw new ArgumentException("trimMargin must be more than 0!!"); }
			// Calling this is the only way the flag is set, and nothing here clears it, so
			// trim-mark mode stays on once enabled.
			this.bIsDrawTrimMark = true;
			this.nTrimMarkLength = trimLength;
			this.nTrimMarkMargin = trimMargin;
			// Length and thickness are not range-checked; negative or zero values are stored as
			// given.
			this.nLineThickeness = trimThickness;
			// Only R, G and B are stored; the alpha of the mark colour is dropped.
			this.colPenR = col.R;
			this.colPenG = col.G;
			this.colPenB = col.B;
			// Paper size and offset are truncated to whole pixels, so a width of 99.7 is stored as
			// 99.
			this.nInnerPaperWidth = (int)paperSize.Width;//用紙
			this.nInnerPaperHeight = (int)paperSize.Height;
			this.nOffsetX = (int)offset.X;//オフセット
			this.nOffsetY = (int)offset.Y;
		}

		/// <summary>
		/// The affine placement, then, once SetTrimMark has run, a pair of marks at each corner of
		/// the inner paper: lines along its edges, trim margin away from the corner, trim length
		/// long and line thickness wide.
		/// </summary>
		protected override bool EffectCore(UtilContainerBuffer src, UtilContainerBuffer dst, CancellationToken token)
		{
			var result = base.EffectCore(src, dst, token);
			if (this.IsDrawTrimMark)
			{
				var color = Color.FromRgb(this.colPenR, this.colPenG, this.colPenB);
				int t = this.nLineThickeness;
				int m = this.nTrimMarkMargin;
				int len = this.nTrimMarkLength;
				int[] xs = { this.nOffsetX, this.nOffsetX + this.nInnerPaperWidth };
				int[] ys = { this.nOffsetY, this.nOffsetY + this.nInnerPaperHeight };
				for (int i = 0; i < 2; i++)
				{
					for (int j = 0; j < 2; j++)
					{
						// Outward from the corner: left and up at the first edge, right and down at
						// the second.
						int hx = i == 0 ? xs[i] - m - len : xs[i] + m;
						int vy = j == 0 ? ys[j] - m - len : ys[j] + m;
						UtilImage.Fill(dst, hx, ys[j] - (t / 2), len, t, color);
						UtilImage.Fill(dst, xs[i] - (t / 2), vy, t, len, color);
					}
				}
			}
			return result;
		}
	}
}

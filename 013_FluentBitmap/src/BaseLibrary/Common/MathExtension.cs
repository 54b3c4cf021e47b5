/*
 * Clamps a double or int into [min, max]. Applying Max then Min means max wins when min exceeds
 * it.
 */
namespace BaseLibrary.Common
{
	#region Using Directives

	using System;
	using System.Linq.Expressions;

	#endregion

	static class MathExtension
	{
		public static double Clamp(this double d, double min, double max)
		{
			return Math.Min(Math.Max(d, min), max);
		}
		public static int Clamp(this int d, int min, int max)
		{
			return Math.Min(Math.Max(d, min), max);
		}
	}
}

/*
 * Gets a member's name from a lambda like o => o.Width instead of from a string literal.
 */
namespace BaseLibrary.Common
{
	#region Using Directives

	using System;
	using System.Linq.Expressions;

	#endregion

	static class SymbolExtentions
	{
		public static string GetPropSym<TObj, TProp>(this TObj @this, Expression<Func<TObj, TProp>> in_expression)
		{
			// The cast throws InvalidCastException if the lambda body is not a plain member
			// access.
			var member = (MemberExpression)in_expression.Body;
			return member.Member.Name;
		}

		public static bool IsPropertyChanged<TObj, TProp>(this TObj @this, Expression<Func<TObj, TProp>> in_expression, string in_propertyName)
		{
			var member = (MemberExpression)in_expression.Body;
			var memberName = member.Member.Name;
			// An empty in_propertyName counts as a match for any member.
			var result = string.Empty == in_propertyName || in_propertyName == memberName;
			return result;
		}
	}
}

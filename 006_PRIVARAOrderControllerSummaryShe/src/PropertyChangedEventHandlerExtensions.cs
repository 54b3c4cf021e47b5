/*
 * Raises PropertyChanged with the member name taken from a lambda like () => Foo; it does nothing
 * without subscribers and throws unless the body is a member access.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace PRIVARA.OrderController.SummarySheet {
	static class PropertyChangedEventHandlerExtensions {
		public static void Raise<TResult> (this PropertyChangedEventHandler handler, object sender, Expression<Func<TResult>> property) {
			if (handler == null)
				return;

			var pEx = property.Body as MemberExpression;
			if (pEx == null)
				throw new ArgumentException ();
			handler (sender, new PropertyChangedEventArgs (pEx.Member.Name));
		}

	}
}

/*
 * Returns the member name from a lambda such as x => x.Name; the receiver only supplies TObj.
 */
namespace PRIVARA.OrderController.DB.Config {
    using System.Linq.Expressions;

    internal static class SymbolExtentions {
        public static string GetPropSym<TObj, TProp>(this TObj @this, Expression<System.Func<TObj, TProp>> expression) {
            return ((MemberExpression)expression.Body).Member.Name;
        }
    }
}

/*
 * Helpers that read a property name from a lambda such as x => x.Name; IsPropertyChanged also
 * treats an empty name as a change of every property.
 */
using System;
using System.Linq.Expressions;

namespace PRIVARA.OrderController.Judgement
{
    internal static class SymbolExtentions
    {
        public static string GetPropSym<TObj, TProp>(this TObj @this, Expression<Func<TObj, TProp>> in_expression)
        {
            return ((MemberExpression)in_expression.Body).Member.Name;
        }

        public static bool IsPropertyChanged<TObj, TProp>(this TObj @this, Expression<Func<TObj, TProp>> in_expression, string in_propertyName)
        {
            return string.Empty == in_propertyName || in_propertyName == ((MemberExpression)in_expression.Body).Member.Name;
        }
    }
}

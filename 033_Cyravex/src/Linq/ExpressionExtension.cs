/*
 * Combines two predicate expressions with a short-circuit AND into one lambda over the first
 * expression's parameter.
 */
using System;
using System.Linq.Expressions;

namespace Cyravex.Linq
{
    public static class ExpressionExtension
    {
        public static Expression<Func<T, bool>> AndAlso<T>(
            this Expression<Func<T, bool>> expr1,
            Expression<Func<T, bool>> expr2)
        {
            var parameter = expr1.Parameters[0];
            // The bodies are merged directly only when both lambdas share the same parameter
            // object. Otherwise the second lambda is invoked with the first one's parameter,
            // because its body refers to its own parameter.
            if (parameter != expr2.Parameters[0])
            {
                var secondBody = Expression.Invoke(expr2, parameter);
                return Expression.Lambda<Func<T, bool>>(Expression.AndAlso(expr1.Body, secondBody), parameter);
            }
            else
            {
                return Expression.Lambda<Func<T, bool>>(Expression.AndAlso(expr1.Body, expr2.Body), parameter);
            }
        }
    }
}

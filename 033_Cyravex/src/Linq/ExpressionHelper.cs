/*
 * Static helpers for expression trees. They wrap a delegate as an expression, build a quoted
 * lambda that increments a char, and compare a few node types structurally.
 */
using System;
using System.Linq.Expressions;

namespace Cyravex.Linq
{
    public class ExpressionHelper
    {
        public static Expression<Predicate<T>> ConvertToExpression<T>(Predicate<T> predicate)
        {
            var parameter = Expression.Parameter(typeof (T), "x");
            // The tree only invokes the delegate stored as a constant, so code that walks the tree
            // cannot see the predicate's logic.
            return Expression.Lambda<Predicate<T>>(Expression.Invoke(Expression.Constant(predicate),
                parameter),
                parameter);
        }

        public static UnaryExpression CreateCharIncrementExpression()
        {
            char incValue = '\x0001';
            
            // For example, 'a' becomes 'b'.
            Expression<Func<char, char>> inc = (x) => (char)(x + incValue);

            // Returns the lambda wrapped in a node of type Quote, not the lambda itself.
            return Expression.Quote(inc);
        }

        /// <summary>
        /// Two nodes are equal if they are the same reference, or if they share node type and
        /// result type and match as follows. Lambdas compare only their bodies, so parameters are
        /// ignored. A member access compares only the member, so o1.Name equals o2.Name. Any node
        /// type not listed throws NotImplementedException.
        /// </summary>
        public static bool ExpressionEqual(Expression x, Expression y)
        {
            if (x == y)
            {
                return true;
            }
            if (x == null || y == null)
            {
                return false;
            }
            if(x.NodeType != y.NodeType || x.Type != y.Type)
            {
                return false;
            }
            switch(x.NodeType)
            {
                case ExpressionType.Lambda:
                    return ExpressionEqual(((LambdaExpression)x).Body, ((LambdaExpression)y).Body);
                case ExpressionType.MemberAccess:
                    var leftMember = (MemberExpression)x;
                    var rightMember = (MemberExpression)y;
                    return leftMember.Member == rightMember.Member;
                case ExpressionType.TypeIs:
                    var left = (TypeBinaryExpression)x;
                    var right = (TypeBinaryExpression)y;
                    return left.TypeOperand == right.TypeOperand;

                default:
                    throw new NotImplementedException(x.NodeType.ToString());
            }
        }
    }
}

using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Cyravex.Reflection
{
    /// <summary>
    /// Helper functions for looking into types and member expressions.
    /// </summary>
    public static class ReflectionHelper
    {
        private const BindingFlags AllInstanceAndStatic = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        /// <summary>
        /// True if <paramref name="type"/> or one of its base types declares a field of that name,
        /// public or not.
        /// </summary>
        public static bool ContainsField(Type type, string fieldName)
        {
            for (var current = type; current != null; current = current.BaseType)
            {
                if (current.GetField(fieldName, AllInstanceAndStatic | BindingFlags.DeclaredOnly) != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True if <paramref name="type"/> has a property of that name, public or not.
        /// </summary>
        public static bool ContainsProperty(Type type, string propertyName)
        {
            for (var current = type; current != null; current = current.BaseType)
            {
                if (current.GetProperty(propertyName, AllInstanceAndStatic | BindingFlags.DeclaredOnly) != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The name of the member an expression such as <c>() => this.Name</c> reads. A boxing
        /// conversion around the member, as in Expression&lt;Func&lt;object&gt;&gt; of a value type,
        /// is looked through.
        /// </summary>
        public static string GetPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            if (propertyExpression == null)
            {
                throw new ArgumentNullException("propertyExpression");
            }
            var body = propertyExpression.Body;
            var unary = body as UnaryExpression;
            if (unary != null && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
            {
                body = unary.Operand;
            }
            var member = body as MemberExpression;
            if (member == null)
            {
                throw new ArgumentException("the expression does not read a member", "propertyExpression");
            }
            return member.Member.Name;
        }

        /// <summary>
        /// True if <paramref name="value"/> is of a numeric type: an integral type, float, double
        /// or decimal.
        /// </summary>
        public static bool IsNumeric(object value)
        {
            if (value == null)
            {
                return false;
            }
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return true;
                default:
                    return false;
            }
        }
    }
}

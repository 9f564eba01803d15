/*
 * Performs generic arithmetic and comparisons by building an expression tree for the operator on T
 * and compiling it into a delegate. Each public method calls into the nested Operators<T> class,
 * whose static fields exist once per type argument. Each Lazy compiles its delegate on first use,
 * so an operation never called for a T is never built.
 */
using System;
using System.Linq.Expressions;

namespace Cyravex
{
	/// <summary>
	/// Arithmetic and comparisons on a generic type T, for the numeric types that define the
	/// operators (int, long, float, double, decimal, ...). The operations are compiled once per T;
	/// a T without the operator throws on first use.
	/// </summary>
	public static class NumericHelper
	{
		public static T Add<T>(T left, T right)
		{
			// Expression.Add is unchecked, so for int, int.MaxValue plus 1 wraps to int.MinValue
			// instead of throwing.
			return Operators<T>.Add.Value(left, right);
		}

		public static bool Equal<T>(T left, T right)
		{
			return Operators<T>.Equal.Value(left, right);
		}

		public static bool GreaterThan<T>(T left, T right)
		{
			return Operators<T>.GreaterThan.Value(left, right);
		}

		public static bool GreaterThanOrEqual<T>(T left, T right)
		{
			return Operators<T>.GreaterThanOrEqual.Value(left, right);
		}

		/// <summary>
		/// Adds one to <paramref name="value"/>.
		/// </summary>
		public static void Increment<T>(ref T value)
		{
			// The result is written back through the reference; for example, an int holding 4
			// becomes 5.
			value = Operators<T>.Increment.Value(value);
		}

		public static bool LessThan<T>(T left, T right)
		{
			return Operators<T>.LessThan.Value(left, right);
		}

		public static bool LessThanOrEqual<T>(T left, T right)
		{
			return Operators<T>.LessThanOrEqual.Value(left, right);
		}

		public static T Subtract<T>(T left, T right)
		{
			return Operators<T>.Subtract.Value(left, right);
		}

		/// <summary>
		/// Each closed type such as Operators&lt;int&gt; has its own set of fields, so delegates
		/// are built separately per T.
		/// </summary>
		private static class Operators<T>
		{
			public static readonly Lazy<Func<T, T, T>> Add = Binary<T>(Expression.Add);
			public static readonly Lazy<Func<T, T, bool>> Equal = Binary<bool>(Expression.Equal);
			public static readonly Lazy<Func<T, T, bool>> GreaterThan = Binary<bool>(Expression.GreaterThan);
			public static readonly Lazy<Func<T, T, bool>> GreaterThanOrEqual = Binary<bool>(Expression.GreaterThanOrEqual);
			public static readonly Lazy<Func<T, T, bool>> LessThan = Binary<bool>(Expression.LessThan);
			public static readonly Lazy<Func<T, T, bool>> LessThanOrEqual = Binary<bool>(Expression.LessThanOrEqual);
			public static readonly Lazy<Func<T, T, T>> Subtract = Binary<T>(Expression.Subtract);
			/// <summary>
			/// Lazy's default thread-safe mode compiles the delegate once, even when several
			/// threads call it first at the same moment.
			/// </summary>
			public static readonly Lazy<Func<T, T>> Increment = new Lazy<Func<T, T>>(() =>
			{
				var value = Expression.Parameter(typeof(T), "value");
				return Expression.Lambda<Func<T, T>>(Expression.Increment(value), value).Compile();
			});

			/// <summary>
			/// create is a factory such as Expression.Add. TResult is T for arithmetic and bool for
			/// comparisons.
			/// </summary>
			private static Lazy<Func<T, T, TResult>> Binary<TResult>(Func<Expression, Expression, BinaryExpression> create)
			{
				return new Lazy<Func<T, T, TResult>>(() =>
				{
					var left = Expression.Parameter(typeof(T), "left");
					var right = Expression.Parameter(typeof(T), "right");
					// Building the expression throws InvalidOperationException when T does not
					// define the operator. That happens on the first Value, not when the class
					// loads.
					return Expression.Lambda<Func<T, T, TResult>>(create(left, right), left, right).Compile();
				});
			}
		}
	}
}

/*
 * Compares numbers given as strings. Each operation converts both strings to T with
 * Convert.ChangeType, using the invariant culture unless a provider is passed, and hands the two
 * values to NumericHelper for the comparison. Null or empty strings become default(T), so "" and
 * "0" are equal as int. Text that cannot be converted makes Convert throw, and only IsNumeric
 * catches that.
 */
using System;
using System.Globalization;


namespace Cyravex
{
	/// <summary>
	/// Helper functions for checking and comparing numeric strings.
	/// </summary>
	public static class NumericStringHelper
	{
		#region Equal

		/// <summary>
		/// Only Equal constrains T to a value type; the other comparisons accept any T.
		/// </summary>
		public static bool Equal<T>(string left, string right) where T : struct
		{
			return Equal<T>(left, right, CultureInfo.InvariantCulture);
		}

		public static bool Equal<T>(string left, string right, IFormatProvider provider) where T : struct
		{
			var l = ToType<T>(left, provider);
			var r = ToType<T>(right, provider);
			return NumericHelper.Equal<T>(l, r);
		}	

		#endregion // Equal

		#region GreaterThan

		public static bool GreaterThan<T>(string left, string right)
		{
			return GreaterThan<T>(left, right, CultureInfo.InvariantCulture);
		}

		public static bool GreaterThan<T>(string left, string right, IFormatProvider provider)
		{
			var l = ToType<T>(left, provider);
			var r = ToType<T>(right, provider);
			return NumericHelper.GreaterThan<T>(l, r);
		}	

		#endregion // GreaterThan

		#region GreaterThanOrEqual

		public static bool GreaterThanOrEqual<T>(string left, string right)
		{
			return GreaterThanOrEqual<T>(left, right, CultureInfo.InvariantCulture);
		}
		
		public static bool GreaterThanOrEqual<T>(string left, string right, IFormatProvider provider)
		{
			var l = ToType<T>(left, provider);
			var r = ToType<T>(right, provider);
			return NumericHelper.GreaterThanOrEqual<T>(l, r);
		}

		#endregion // GreaterThanOrEqual

		#region IsNumeric
		
		public static bool IsNumeric(string value)
		{
			return IsNumeric(value, CultureInfo.InvariantCulture);
		}
		
		/// <summary>
		/// Tries a double conversion and turns any exception into false; null or empty yields true,
		/// because ToType returns default(double) without converting.
		/// </summary>
		public static bool IsNumeric(string value, IFormatProvider provider)
		{
			try
			{
				ToType<double>(value, provider);
				return true;
			}
			catch
			{
				return false;
			}
		}

		#endregion // IsNumeric
		
		#region LessThan
		
		public static bool LessThan<T>(string left, string right)
		{
			return LessThan<T>(left, right, CultureInfo.InvariantCulture);
		}
		
		public static bool LessThan<T>(string left, string right, IFormatProvider provider)
		{
			var l = ToType<T>(left, provider);
			var r = ToType<T>(right, provider);
			return NumericHelper.LessThan<T>(l, r);
		}
		
		#endregion // LessThan

		#region LessThanOrEqual
		
		public static bool LessThanOrEqual<T>(string left, string right)
		{
			return LessThanOrEqual<T>(left, right, CultureInfo.InvariantCulture);
		}
		
		public static bool LessThanOrEqual<T>(string left, string right, IFormatProvider provider)
		{
			var l = ToType<T>(left, provider);
			var r = ToType<T>(right, provider);
			return NumericHelper.LessThanOrEqual<T>(l, r);
		}
		
		#endregion // LessThanOrEqual

		#region ToType
		public static T ToType<T>(string str)
		{
			if (String.IsNullOrEmpty(str))
				return default(T);

			return ToType<T>(str, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The provider sets the number format: "1.5" converts to 1.5 as a double under the
		/// invariant culture, while a culture that uses a comma as its decimal separator reads it
		/// differently.
		/// </summary>
		public static T ToType<T>(string str, IFormatProvider provider)
		{
			if (String.IsNullOrEmpty(str))
				return default(T);

			return (T)Convert.ChangeType(str, typeof(T), provider);
		}
		#endregion
	}
}

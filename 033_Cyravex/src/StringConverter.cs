using System.ComponentModel;
using System.Globalization;

namespace Cyravex
{
	/// <summary>
	/// Wraps a string so it can be converted to another type with that type's TypeConverter,
	/// e.g. "12".ToStringConverter().To&lt;int&gt;(). Parsing uses the invariant culture.
	/// </summary>
	public class StringConverter
	{
		public StringConverter(string value)
		{
			Value = value;
		}

		public string Value { get; private set; }

		public T To<T>()
		{
			return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(null, CultureInfo.InvariantCulture, Value);
		}
	}
}

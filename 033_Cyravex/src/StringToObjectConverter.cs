using System.ComponentModel;
using System.Linq;

namespace Cyravex
{
	/// <summary>
	/// passes strings through as objects and back
	/// </summary>
	public class StringToObjectConverter : IValueConverter<string, object>
	{
		public object ConvertFrom(string from)
		{
			return (from);
		}

		public string ConvertTo(object to)
		{
			// A non-string object gives null; ToString is not called.
			return (to as string);
		}
	}

	/// <summary>
	/// converts strings to TTo and back with the type's TypeConverter
	/// </summary>
	public class StringToObjectConverter<TTo> : IValueConverter<string, TTo>
	{
		public TTo ConvertFrom(string from)
		{
			// ConvertFromString without a culture parses with the current culture, unlike the
			// invariant default in NumericStringHelper.
			var converter = TypeDescriptor.GetConverter(typeof(TTo));
			return (TTo)converter.ConvertFromString(from);
		}

		public string ConvertTo(TTo to)
		{
			// The converter is picked from the runtime type of the value, not from TTo.
			var converter = TypeDescriptor.GetConverter(to);
			return converter.ConvertToString(to);
		}
	}
}

/*
 * Int-valued optional option whose bounds live as invariant-culture strings in Properties and
 * whose value is stored as invariant-culture text. The constructor writes both bounds; a getter
 * returns 0 when its key is missing or unreadable. ParseStorageFormat throws on malformed text.
 */
using System.Globalization;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Model
{
	public class UserSelectionConfiguratorOptionalInt : UserSelectionConfiguratorOptionalValue<int>
	{
		private const string MinValuePropertyKey = "MinValue";
		private const string MaxValuePropertyKey = "MaxValue";

		/// <summary>
		/// Example: (1, 99) stores "1" under MinValue and "99" under MaxValue.
		/// </summary>
		public UserSelectionConfiguratorOptionalInt(int min, int max)
		{
			MinValue = min;
			MaxValue = max;
		}

		public int MaxValue
		{
			get
			{
				object value;

				if (Properties.TryGetValue(MaxValuePropertyKey, out value))
				{
					return StringToInt((string)value);
				}
				
				return 0;
			}
			set
			{
			    Properties[MaxValuePropertyKey] = IntToString(value);
			}
		}

		public int MinValue
		{
			get
			{
				object value;

				if (Properties.TryGetValue(MinValuePropertyKey, out value))
				{
					return StringToInt((string)value);
				}

				return 0;
			}
			set
			{
			    Properties[MinValuePropertyKey] = IntToString(value);
			}
		}

		protected override string CreateStorageFormat(int value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Throws on non-numeric or out-of-range text, unlike StringToInt.
		/// </summary>
		protected override int ParseStorageFormat(string value)
		{
			return int.Parse(value, CultureInfo.InvariantCulture);
		}
	}
}

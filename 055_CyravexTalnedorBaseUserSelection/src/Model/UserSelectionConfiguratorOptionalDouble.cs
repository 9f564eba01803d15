/*
 * Double-valued optional option that keeps its bounds and decimal places as string entries in
 * Properties and its value in invariant-culture text. The constructor writes all three settings,
 * so later reads find the keys present. A getter returns 0 when its key is absent or its text is
 * unreadable. ParseStorageFormat, unlike those getters, throws on malformed text.
 */
using System.Globalization;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Model
{
	public class UserSelectionConfiguratorOptionalDouble : UserSelectionConfiguratorOptionalValue<double>
	{
		private const string MinValuePropertyKey = "MinValue";
		private const string MaxValuePropertyKey = "MaxValue";
		private const string DecimalPlacesPropertyKey = "DecimalPlaces";

		/// <summary>
		/// Example: (0.5, 10, 2) stores "0.5", "10" and "2" under MinValue, MaxValue and
		/// DecimalPlaces.
		/// </summary>
		public UserSelectionConfiguratorOptionalDouble(double min, double max, int decimalPlaces)
		{
			MinValue = min;
			MaxValue = max;
            DecimalPlaces = decimalPlaces;
		}

        public int DecimalPlaces
        {
            get
            {
                object value;

                if (Properties.TryGetValue(DecimalPlacesPropertyKey, out value))
                {
                    return StringToInt((string)value);
                }
                
                return 0;
            }
            set
            {
                Properties[DecimalPlacesPropertyKey] = IntToString(value);
            }
        }

        public double MaxValue
		{
			get
			{
				object value;

				if (Properties.TryGetValue(MaxValuePropertyKey, out value))
				{
				    return StringToDouble((string)value);
                }
				
				return 0;
			}
			set
			{
				Properties[MaxValuePropertyKey] = DoubleToString(value);
			}
		}

		public double MinValue
		{
			get
			{
				object value;

				if (Properties.TryGetValue(MinValuePropertyKey, out value))
				{
				    return StringToDouble((string)value);
                }
				
				return 0;
			}
			set
			{
				Properties[MinValuePropertyKey] = DoubleToString(value);
			}
		}

		/// <summary>
		/// The invariant culture keeps the text culture-independent: 1234.5 is always stored as
		/// "1234.5", never "1234,5".
		/// </summary>
		protected override string CreateStorageFormat(double value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Throws FormatException on text that is not a number, where StringToDouble would return
		/// 0.
		/// </summary>
		protected override double ParseStorageFormat(string value)
		{
			return double.Parse(value, CultureInfo.InvariantCulture);
		}
	}
}

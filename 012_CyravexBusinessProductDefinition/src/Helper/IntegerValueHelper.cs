using System.Globalization;

namespace Cyravex.Business.ProductDefinition.Helper
{
    /// <summary>
    /// This class offers support for checking and parsing integer values.
    /// </summary>
    public class IntegerValueHelper
    {
        /// <summary>
        /// NumberStyles.Any accepts thousands separators, currency signs and exponents, but the
        /// value must still fit an int exactly. A null value throws on ToString.
        /// </summary>
        public static bool IsInteger(object value)
        {
            var dummy = 0;
            return int.TryParse(value.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out dummy);
        }

        public static int ParseToInt(object value)
        {
            // Same style and culture as IsInteger, so a value that passes IsInteger parses here.
            return int.Parse(value.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture);
        }
    }
}

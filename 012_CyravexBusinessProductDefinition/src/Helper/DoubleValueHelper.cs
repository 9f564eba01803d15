/*
 * Converts values to double with the invariant culture and NumberStyles.Any, so "1,234.5" parses
 * as 1234.5 whatever the machine's culture.
 */
using System.Globalization;

namespace Cyravex.Business.ProductDefinition.Helper
{
    public class DoubleValueHelper
    {
        public static bool IsDouble(object value)
        {
            double myNum = 0;
            // value must not be null, since ToString is called on it directly.
            return double.TryParse(value.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out myNum);
        }
        public static double ParseToDouble(object value)
        {
            return double.Parse(value.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture);
        }
        public static object TryParseValueToDouble(
            object tmpValue)
        {
            var tmpValueString = string.Empty;
            if (tmpValue is Model.Structure.Value)
            {
                tmpValueString = (tmpValue as Model.Structure.Value).ToString();
            }
            else if (tmpValue != null)
            {
                tmpValueString = tmpValue.ToString();
            }

            double myNum;
            object result;
            // Returns a double when the text parses and the text itself otherwise, so callers
            // receive either a number or a string.
            if (double.TryParse(tmpValueString, NumberStyles.Any, CultureInfo.InvariantCulture, out myNum))
            {
                result = myNum;
            }
            else
            {
                result = tmpValueString;
            }
            return result;
        }
    }
}

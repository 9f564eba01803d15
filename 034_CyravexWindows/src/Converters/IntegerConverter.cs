/*
 * Converts an int to its string form for display and a string back to an int, throwing when either
 * direction receives a value of any other type.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Cyravex.Windows.Converters
{
    public class IntegerConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int)
            {
                return value.ToString();
            }
            throw new Exception("value is not from type integer.");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string)
            {
                var stringValue = value as string;
                int intValue;
                if (int.TryParse(stringValue, out intValue))
                {
                    return intValue;
                }
                // When the text is not a valid int, the digit characters it contains are kept in
                // order and joined, so "1a2" becomes 12 and text with no digits at all becomes 0.
                string numberedString = string.Empty;
                foreach (var character in stringValue.ToArray())
                {
                    if (Char.IsNumber(character))
                    {
                        numberedString += character.ToString();
                    }
                }
                return string.IsNullOrEmpty(numberedString) ? 0 : System.Convert.ToInt32(numberedString);
            }
            throw new Exception("value is not from type string.");
        }
    }
}

/*
 * WPF binding converter that turns any value into a bool and falls back to false, while
 * ConvertBack passes the value through unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser.Converters
{
    public class NullableBoolConverter : IValueConverter
    {
        #region member

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return false;

            bool result = false;
            // Parsing the ToString text accepts both bool values and strings such as "True" or
            // "false"; any other text, for example "1", yields false.
            bool conversionResult = bool.TryParse(value.ToString(), out result);

            if (!conversionResult)
                return false;

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        #endregion
    }
}

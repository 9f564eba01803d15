/*
 * WPF value converter that returns the first element of a bound List<object>. It returns null for
 * an empty list, for null or for any other type; converting back throws, so it supports one-way
 * bindings only.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.Views.Converters
{
    public class FirstDataItemsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Other collections, such as arrays or List<string>, fail this cast and give null.
            var valueAsList = value as System.Collections.Generic.List<object>;

            if (valueAsList != null)
            {
                return valueAsList.FirstOrDefault();
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

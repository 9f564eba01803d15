/*
 * Passes values to the target unchanged. On the way back, it lets a value through only if its
 * runtime type matches the parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;


namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.Views.Converters
{

    public class SelectedItemTypeConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            Type valueType = value.GetType();

            if (parameter == null)
            {
                return value;
            }

            if (parameter is Type)
            {
                // The match is on the exact type, not subclasses. A non-Type parameter is compared
                // by its own runtime type; for example, an int parameter accepts only int values.
                return valueType == (parameter as Type) ? value : null;
            }

            return valueType == parameter.GetType() ? value : null;
        }

    }

}

/*
 * One-way WPF converter that turns a number held as an invariant-culture string into text in the
 * application's current culture. That culture comes from ILocaleAppComponent, not from the culture
 * argument the binding passes.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Cyravex.Base.Locale;
using Cyravex.ServiceLocation;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.UserSelectorAccessoryChooser.Converters
{
    public class DoubleAsInvariantStringToDoubleAsCurrentCultureStringConverter : IValueConverter
    {
        public object Convert(object doubleAsInvariantString, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(doubleAsInvariantString is string))
                throw new Exception("doubleAsInvariantString is not string");

            // "1.5" parses to 1.5 and, under a German culture, comes out as "1,5". Non-numeric
            // text makes double.Parse throw.
            double value = double.Parse((string)doubleAsInvariantString, CultureInfo.InvariantCulture);
            var localeApp = ServiceLocator.Current.GetInstance<ILocaleAppComponent>();
            return value.ToString(localeApp.CurrentCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back always throws, so bind this converter only one way.
            throw new NotImplementedException();
        }
    }
}

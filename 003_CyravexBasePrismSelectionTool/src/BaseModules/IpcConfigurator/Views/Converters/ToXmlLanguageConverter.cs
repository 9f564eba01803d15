/*
 * Ignores the bound value and returns the XmlLanguage for the binding's culture, looked up by its
 * IETF tag, or null when no culture is given.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;


namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.Views.Converters
{

    public class ToXmlLanguageConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return culture == null ? null : XmlLanguage.GetLanguage(culture.IetfLanguageTag);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }

}

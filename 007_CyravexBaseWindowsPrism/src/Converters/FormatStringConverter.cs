/*
 * Builds display text from a multi-binding by reading its values as pairs of (text kind, id) and
 * resolving each pair to a string. ConvertByType picks the lookup for one pair from the
 * ProductService or LocaleTextService found through the service locator. Convert then gives the
 * resolved strings, in pair order, as the arguments of the format string passed as the converter
 * parameter. For example, values ["Text", "A1", "ProgramText", "B2"] with format "{0}: {1}" yield
 * the product text of A1, a colon, then the program text of B2. ConvertBack always throws, so
 * these bindings can only run one way.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Globalization;
using Cyravex.ServiceLocation;
using Environment = System.Environment;

namespace Cyravex.Base.Windows.Prism.Converters
{
    public class FormatStringConverter : IMultiValueConverter
    {
        /// <summary>
        /// An empty id gives an empty string and no locator gives the id unchanged, both before any
        /// service is resolved. The culture comes from ILocaleAppComponent rather than from the
        /// binding's culture argument. An unknown kind also returns the id as is.
        /// </summary>
        private static string ConvertByType(string type, string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return string.Empty;
            }

            if (false == ServiceLocator.HasCurrent)
            {
                return id;
            }

            IServiceLocator serviceLocator = ServiceLocator.Current;
            
            CultureInfo culture = serviceLocator.GetInstance<ILocaleAppComponent>().CurrentCulture;
            IProductService productService = serviceLocator.GetInstance<IProductService>();
            ILocaleTextService localeTextService = ServiceLocator.Current.GetInstance<ILocaleTextService>();

            switch (type)
            {
                case "ShortText":
                    return productService.GetTextShort(id, culture);
                case "Topic":
                    return productService.GetTopic(id, culture);
                case "Description":
                    return productService.GetDescription(id, culture, null);
                case "Text":
                    return productService.GetText(id, culture);
                case "DirectText":
                    return productService.GetIdText(id, culture, false);
                case "Technical":
                    return productService.GetTechnicalText(id, culture);
                case "ProgramText":
                    return localeTextService.GetText(id, culture, EditionsFilterMode.Material);
                default:
                    return id;
            }
        }



        /// <summary>
        ///     Converts the specified values.
        /// </summary>
        /// <param name="values">The values to convert.</param>
        /// <param name="targetType">Not used.</param>
        /// <param name="parameter">The format string.</param>
        /// <param name="culture">Not used.</param>
        /// <returns>The formatted text.</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string format = parameter as string;
            // The values must come in pairs, so an odd count or a parameter that is not a string
            // yields empty text rather than a partial result.
            if (values.Length % 2 != 0 || format == null)
            {
                return string.Empty;
            }

            // Null values become empty strings, so a null id makes ConvertByType return empty text
            // for that pair.
            List<string> types = values.Select(value => value == null ? string.Empty : value.ToString()).ToList();
            List<string> convertedArgs = new List<string>();
            for (int i = 0; i < types.Count; i += 2)
            {
                string type = types[i];
                string id = types[i + 1];

                string convertedArg = ConvertByType(type, id);

                convertedArgs.Add(convertedArg);
            }

            object[] args = convertedArgs.OfType<object>().ToArray();

// Make newline to be like in any standard
            if (format.Contains("\\r\\n "))
            {
                // Only the literal characters backslash r backslash n followed by one space are
                // swapped for the platform newline; the same characters without the space are left
                // alone.
                format = format.Replace("\\r\\n ", Environment.NewLine);
            }

            return string.Format(format, args);
        }


        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

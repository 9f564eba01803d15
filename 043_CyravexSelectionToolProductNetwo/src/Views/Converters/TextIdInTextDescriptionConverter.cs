/*
 * Converts a string value into its product description from IProductService, using the
 * application's current culture from ILocaleAppComponent rather than the culture the binding
 * passes in.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Cyravex.Base.Locale;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views.Converters
{

    public class TextIdInTextDescriptionConverter : IValueConverter
    {

        /// <summary>
        /// Resolves both services from ServiceLocator.Current on each call.
        /// </summary>
        private static String GetDescription(String mlfb)
        {
            IServiceLocator serviceLocator = ServiceLocator.Current;
    
            CultureInfo culture = serviceLocator.GetInstance<ILocaleAppComponent>().CurrentCulture;

            IProductService productService = serviceLocator.GetInstance<IProductService>();
            return productService.GetDescription(mlfb, culture, null);
        }

        #region Implementation of IValueConverter

        public Object Convert(Object value, Type targetType, Object parameter,
            CultureInfo culture)
        {
            // Null and non-string values are shown as empty text.
            if (value == null)
            {
                return string.Empty;
            }
            String mlfb = value as String;

            if (mlfb == null)
            {
                return string.Empty;
            }


            String description = GetDescription(mlfb);

            // A description equal to the input adds no text, so it is shown as empty. A null or
            // empty description is returned as it is.
            if (!String.IsNullOrEmpty(description) && mlfb.Equals(description))
            {
                return string.Empty;
            }
            return description;
        }

        

        public Object ConvertBack(Object value, Type targetType, Object parameter,
            CultureInfo culture)
        {
            // The conversion is one-way only, so converting back throws.
            throw new NotSupportedException();
        }

        #endregion
    }
}

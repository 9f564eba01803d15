/*
 * A one-way value converter that turns a product id string into localized text, with the converter
 * parameter choosing the kind of text. It ignores the culture argument and uses the CurrentCulture
 * of the ILocaleAppComponent from the service locator, then calls the matching IProductService
 * method. A null, non-string or empty value returns an empty string, and so does a null or
 * unrecognized parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Cyravex.Base.Locale;
using Cyravex.Base.Text;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;
using Cyravex.Units;
namespace Cyravex.Base.Windows.SelectionTool.Converters
{
    public class ProductTextConverter : IValueConverter
    {
        // Methods
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (string.IsNullOrEmpty(value as string))
            {
                return string.Empty;
            }
            var serviceLocator = ServiceLocator.Current;
            var currentCulture = serviceLocator.GetInstance<ILocaleAppComponent>().CurrentCulture;
            // A non-string parameter makes this cast throw InvalidCastException.
            var textType = (string) parameter;
            switch (textType)
            {
                case "ShortText":
                    return serviceLocator.GetInstance<IProductService>().GetTextShort((string) value, currentCulture);
                case "Topic":
                    return serviceLocator.GetInstance<IProductService>().GetTopic((string) value, currentCulture);
                case "Description":
                    return serviceLocator.GetInstance<IProductService>().GetDescription((string) value, currentCulture);
                case "Text":
                    return serviceLocator.GetInstance<IProductService>().GetText((string) value, currentCulture);
                case "DirectText":
                {
                    return
                        serviceLocator.GetInstance<IProductService>().GetIdText((string) value, currentCulture, false);
                }
                // Gives exactly the same result as "Text".
                case "DynamicText":
                    return serviceLocator.GetInstance<IProductService>().GetText((string) value, currentCulture);
                case "Technical":
                    return serviceLocator.GetInstance<IProductService>().GetTechnicalText((string) value, currentCulture);
                // Reads the DeviceFamilyText article property of the id and resolves that value as
                // an id. When the property is null, it falls back to the plain text of the
                // original id.
                case "DeviceFamilyText":
                {
                    var productService = serviceLocator.GetInstance<IProductService>();
                    var articlePropertyValue = productService.GetArticlePropertyValue((string) value, "DeviceFamilyText");
                    if (articlePropertyValue.IsNull)
                    {
                        return productService.GetText((string) value, currentCulture);
                    }
                    var idText =
                        productService.GetIdText(articlePropertyValue.AsString(null, false),
                            currentCulture, false);
                    return idText;
                }
                case "TextOrEmpty":
                    if (string.Equals((string) value, string.Empty))
                    {
                        return string.Empty;
                    }
                    return
                        serviceLocator.GetInstance<IProductService>()
                            .GetIdText((string) value, currentCulture, false);
                // Joins the Length property value of the id with the localized meter unit text; no
                // separator is added here.
                case "CableLength":
                {
                    var id = value.ToString();
                    return
                        (serviceLocator.GetInstance<IProductService>()
                            .GetPropertyValueById(id, "Length", false) +
                         serviceLocator.GetInstance<ITextAppComponent>().GetText("WlanDistanceCalculator.Units.Meter"));
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Converting back always throws, so a binding that writes back through this converter
        /// fails.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

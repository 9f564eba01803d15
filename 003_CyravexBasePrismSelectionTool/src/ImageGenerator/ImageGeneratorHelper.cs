using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Windows.Controls.Xaml;

namespace Cyravex.Base.Prism.SelectionTool.ImageGenerator
{
    /// <summary>
    /// Reads the values that customize the xaml image of an article.
    /// </summary>
    public static class ImageGeneratorHelper
    {
        private const string BaseXamlScaleFactor = "BaseXamlScaleFactor";

        /// <summary>
        /// The customize properties the product data defines for the image of the article; none when it defines none.
        /// </summary>
        public static IEnumerable<XamlRendererCustomizeProperty> GetXamlCustomizeProperties(string mlfb, IProductService productService)
        {
            var customizeProperties = productService.GetArticleImageCustomizeProperties(mlfb);
            if (null == customizeProperties)
            {
                return new List<XamlRendererCustomizeProperty>();
            }

            return customizeProperties.Select(property => new XamlRendererCustomizeProperty(property.Item1, property.Item2, property.Item3)).ToList();
        }

        /// <summary>
        /// The scale given by the first "BaseXamlScaleFactor" property (an invariant-culture number); 1 when there is none.
        /// </summary>
        public static double GetPotentialDistributionXamlScaleFactor(IEnumerable<XamlRendererCustomizeProperty> customizeProperties)
        {
            var scaleProperty = customizeProperties.FirstOrDefault(property => property.PropertyName == BaseXamlScaleFactor);
            return null == scaleProperty ? 1 : Convert.ToDouble(scaleProperty.PropertyValue, CultureInfo.InvariantCulture);
        }
    }
}

/*
 * Maps article status between the web model and the ProductStatus business model, in both
 * directions. The path to ProductStatus keeps only OriginalMlfb, SubstituteMlfb and
 * SubstituteType. The path back fetches the substitute's article text for the given culture.
 * Neither path sets ComparableMlfbs.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;

namespace Cyravex.TstCloud.Business.Web.Models
{
    [DataContract]
    public class WebArticleStatus
    {
        [DataMember(Name = "comparableMlfbs")]
        public IEnumerable<WebArticleStatus> ComparableMlfbs { get; set; }

        [DataMember(Name = "originalMlfb")]
        public string OriginalMlfb { get; set; }

        [DataMember(Name = "substituteMlfb")]
        public string SubstituteMlfb { get; set; }

        [DataMember(Name = "substituteText")]
        public string SubstituteText { get; set; }

        [DataMember(Name = "substituteType")]
        public string SubstituteType { get; set; }

        /// <summary>
        /// Throws for null input. SubstituteText and ComparableMlfbs are dropped, because
        /// ProductStatus is built only from the three constructor arguments.
        /// </summary>
        public static ProductStatus ConverTo(WebArticleStatus articleStatus)
        {
            if (null == articleStatus)
            {
                throw new System.ArgumentNullException(nameof(articleStatus));
            }

            var productStatus = new ProductStatus(
                articleStatus.OriginalMlfb,
                articleStatus.SubstituteMlfb,
                articleStatus.SubstituteType);

            return productStatus;
        }

        public static WebArticleStatus ConverTo(ProductStatus productStatus, CultureInfo currentCulture)
        {
            if (null == productStatus)
            {
                throw new System.ArgumentNullException(nameof(productStatus));
            }

            if (null == currentCulture)
            {
                throw new System.ArgumentNullException(nameof(currentCulture));
            }

            // The service is resolved from the service locator before the substitute check, so a
            // registered IProductService is needed even for a status without a substitute.
            var productService = ServiceLocator.Current.GetInstance<IProductService>();
            var webArticleStatus = new WebArticleStatus
                                       {
                                           OriginalMlfb = productStatus.OriginalMlfb
                                       };
            
            // When the status has no substitute, SubstituteMlfb and SubstituteText stay null and
            // no article text lookup is made.
            if (!string.IsNullOrEmpty(productStatus.SubstituteMlfb))
            {
                var substituteMlfb = productStatus.SubstituteMlfb;

                webArticleStatus.SubstituteMlfb = substituteMlfb;
                webArticleStatus.SubstituteText = productService.GetArticleText(substituteMlfb, currentCulture, null);
            }

            // Flag is copied whether or not a substitute exists.
            webArticleStatus.SubstituteType = productStatus.Flag;

            return webArticleStatus;
        }
    }
}

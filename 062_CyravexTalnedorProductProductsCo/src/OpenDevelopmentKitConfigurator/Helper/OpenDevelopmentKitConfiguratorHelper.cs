/*
 * Lists the articles the product service returns for the device type OpenDevelopmentKit.
 * InitializeMainPage offers these as the choices of the software option.
 */
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Talnedor.Product.ProductsConfigurator.ValueObjects;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.ProductsConfigurator.OpenDevelopmentKitConfigurator.Helper
{
    internal static class OpenDevelopmentKitConfiguratorHelper
    {
        public static IEnumerable<string> GetSoftwareVersion(
                ProductsConfiguratorMetaInfos metaInfos
            )
        {
            return metaInfos.ProductService.GetArticlesForDeviceType("OpenDevelopmentKit", false);
        }
    }
}

/*
 * Adds product service overloads that fill in EditionsFilterMode.None as the editions filter, so
 * callers that don't filter by edition can leave that argument out.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Services
{
    /// <summary>
    /// Short forms of <see cref="IProductService"/> queries that use no editions filter.
    /// </summary>
    public static class ProductServiceExtension
    {
        public static IEnumerable<string> GetArticlesForDeviceType(this IProductService productService, string deviceTypeId)
        {
            // Passing false asks for all articles of the device type, not only those meant for
            // device creation.
            return productService.GetArticlesForDeviceType(deviceTypeId, false, EditionsFilterMode.None);
        }

        public static IEnumerable<string> GetArticlesForDeviceType(this IProductService productService, string deviceTypeId, bool onlyArticlesForDeviceCreation)
        {
            return productService.GetArticlesForDeviceType(deviceTypeId, onlyArticlesForDeviceCreation, EditionsFilterMode.None);
        }

        public static IEnumerable<DeviceType> GetDeviceTypesForArticle(this IProductService productService, string mlfb)
        {
            return productService.GetDeviceTypesForArticle(mlfb, EditionsFilterMode.None);
        }
    }
}

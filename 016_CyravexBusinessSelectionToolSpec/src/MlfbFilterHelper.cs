/*
 * Narrows sequences of article numbers by dropping those that the product service places in a
 * given article group or, for one filter, under a given device type. Every filter is a deferred
 * Where, so nothing is queried until the result is enumerated, and each enumeration asks the
 * service again about every number. Filters can be chained because each takes and returns an
 * IEnumerable of strings; two of them are extension methods on IProductService.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Business.SelectionTool.Specific
{
    public static class MlfbFilterHelper
    {
        public static IEnumerable<string> ExceptAsi(IProductService productService, IEnumerable<string> mlfbs)
        {
            const string GroupKeyIsAsi = "AsInterface";

            // Keeps an article number only when the service reports that it is not a member of the
            // group; the group filters below repeat this pattern with their own keys.
            return mlfbs.Where(mlfb => !productService.IsMemberOfArticleGroup(mlfb, GroupKeyIsAsi));
        }

        public static IEnumerable<string> ExceptForeignProduct(IProductService productService, IEnumerable<string> mlfbs)
        {
            const string GroupKeyIsForeignProduct = "ForeignProduct";

            return mlfbs.Where(mlfb => !productService.IsMemberOfArticleGroup(mlfb, GroupKeyIsForeignProduct));
        }

        public static IEnumerable<string> ExceptMotorstarterBaseUnits(this IProductService productService, IEnumerable<string> mlfbs)
        {
            const string GroupKeyIsMotorstarterBaseUnit = "MotorStarterBaseUnit";
            return mlfbs.Where(mlfb => !productService.IsMemberOfArticleGroup(mlfb, GroupKeyIsMotorstarterBaseUnit));
        }

        public static IEnumerable<string> ExceptPseudoArticles(IProductService productService, IEnumerable<string> mlfbs)
        {
            const string GroupKeyIsPseudoArticle = "PseudoArticle";
            return mlfbs.Where(mlfb => !productService.IsMemberOfArticleGroup(mlfb, GroupKeyIsPseudoArticle));
        }

        public static IEnumerable<string> ExceptSiplus(this IProductService productService, IEnumerable<string> mlfbs)
        {
            const string GroupKeyIsSiplus = "Siplus";
            return mlfbs.Where(mlfb => !productService.IsMemberOfArticleGroup(mlfb, GroupKeyIsSiplus));
        }

        public static IEnumerable<string> ExceptSiplusRicArticles(IProductService productService, IEnumerable<string> mlfbs)
        {
            const string deviceTypeSiplusRic = "SiplusRic";
            // Removes numbers that have any device type with this name under the widest edition
            // filter used here; a number with no device types at all is kept, since All is true on
            // an empty sequence.
            return
                mlfbs.Where(
                    mlfb =>
                        productService.GetDeviceTypesForArticle(mlfb,EditionsFilterMode.ProductionAndLifeCycleAndRepairAndOnlyForSales)
                            .All(deviceType => deviceType.Name != deviceTypeSiplusRic));
        }

        public static IEnumerable<string> ExceptUnpublishedArticles(IProductService productService, IEnumerable<string> mlfbs)
        {
            const string GroupKeyIsUnpublished = "UnpublishedProduct ";

            return mlfbs.Where(mlfb => !productService.IsMemberOfArticleGroup(mlfb, GroupKeyIsUnpublished));
        }

        private static bool GetBoolPropertyValue(IProductService productService, string mlfb, string propertyName)
        {
            var properyValue = productService.GetArticlePropertyValue(mlfb, propertyName);
            return properyValue.AsBool();
        }
    }
}

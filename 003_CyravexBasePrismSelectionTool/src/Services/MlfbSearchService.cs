/*
 * Searches articles by free text with family and device-type filters. It tries the static article
 * matches first and falls back to configured articles only when that yields nothing. Results are
 * deduplicated by Mlfb and ordered with non-Siplus articles before Siplus group members, then by
 * localized article text. The paged overload slices that list and stores the overall distinct
 * count on the first returned item. The service also decides whether a device type needs an
 * article for creation, and it hands normalization straight to MlfbSearchHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.Helper;
using Cyravex.Base.Services;
using Cyravex.Base.Services.Resources;
using Cyravex.Base.ValueObjects.Search;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;

namespace Cyravex.Base.Prism.SelectionTool.Services
{
    /// <summary>
    /// Implements the <see cref="IMlfbSearchService"/> interface
    /// </summary>
    public class MlfbSearchService : IMlfbSearchService
    {
        /// <summary>
        /// The three dependencies are set once in the constructor and are not null-checked there.
        /// </summary>
        private ILocaleAppComponent LocaleAppComponent { get; }
        private IProductService ProductService { get; }
        private IXmlResourceService XmlResourceService { get; }

        /// <summary>
        /// Creates a new instance of the <see cref="MlfbSearchService"/> class
        /// </summary>
        /// <param name="localeAppComponent"></param>
        /// <param name="productService"></param>
        /// <param name="xmlResourceService"></param>
        public MlfbSearchService(ILocaleAppComponent localeAppComponent, IProductService productService, IXmlResourceService xmlResourceService)
        {
            LocaleAppComponent = localeAppComponent;
            ProductService = productService;
            XmlResourceService = xmlResourceService;
        }

        /// <inheritdoc />
        public IEnumerable<SearchResult> CompareWithSearchString(string searchText, string familyFilter, string deviceTypeFilter, int pageSize, int page, bool ignoresEdition, CancellationToken? token)
        {
            // The culture is read each time the lookup runs, not captured here. The sort below
            // calls this lookup again for each result.
            Func<string, string> textLookup = mlfb => ProductService.GetArticleText(mlfb, LocaleAppComponent.CurrentCulture);

            // Only the static search receives the cancellation token; the configured fallback
            // below runs without it.
            var retVal = MlfbSearchHelper.CompareWithStaticMlfbs(ProductService, searchText, familyFilter, deviceTypeFilter, textLookup, ignoresEdition, token).ToList();
            // The fallback runs only when the static search finds nothing, so the two result
            // sources are never mixed.
            if (!retVal.Any())
            {
                retVal = MlfbSearchHelper.CompareWithConfiguredMlfbs(XmlResourceService, ProductService, searchText, familyFilter, deviceTypeFilter, textLookup).ToList();
            }

            // Counted over distinct articles before paging.
            var totalCount = retVal.DistinctBy(res => res.Mlfb).Count();

            // Ascending sort on the flag puts non-Siplus (0) before Siplus (1). For example,
            // pageSize 10 and page 3 skip 20 and take items 21–30. Because LINQ treats a negative
            // Skip count as zero, page 0 or less returns the first page.
            retVal = retVal.DistinctBy(res => res.Mlfb).OrderBy(mlfb => GetSiplusMembershipFlag(mlfb.Mlfb)).ThenBy(mlfb => textLookup(mlfb.BaseMlfb ?? mlfb.Mlfb)).Skip(pageSize * (page - 1)).Take(pageSize).ToList();

            // Callers find the total only on the first item of the page. An empty page carries no
            // total.
            if (totalCount != 0 && retVal.Count != 0)
                retVal[0].TotalCount = totalCount;

            return retVal;
        }

        /// <inheritdoc />
        public IEnumerable<SearchResult> CompareWithSearchString(string searchText, string familyFilter, string deviceTypeFilter, bool ignoresEdition = false, CancellationToken? token = null)
        {
            Func<string, string> textLookup = mlfb => ProductService.GetArticleText(mlfb, LocaleAppComponent.CurrentCulture);

            var retVal = MlfbSearchHelper.CompareWithStaticMlfbs(ProductService, searchText, familyFilter, deviceTypeFilter, textLookup, ignoresEdition, token).ToList();
            if (!retVal.Any())
                retVal = MlfbSearchHelper.CompareWithConfiguredMlfbs(XmlResourceService, ProductService, searchText, familyFilter, deviceTypeFilter, textLookup).ToList();

            // Same source choice, deduplication and ordering as the paged overload, but with no
            // slicing and no TotalCount.
            retVal = retVal.DistinctBy(res => res.Mlfb).OrderBy(mlfb => GetSiplusMembershipFlag(mlfb.Mlfb)).ThenBy(mlfb => textLookup(mlfb.BaseMlfb ?? mlfb.Mlfb)).ToList();

            return retVal;
        }

        /// <inheritdoc />
        public bool DeviceNeedsArticleForCreation(DeviceType deviceType)
        {
            // The family flag always counts. For the device type, the product-search-specific
            // property wins, and the general property is read only when that one is null. Either
            // flag being true makes the result true.
            bool fFamilyNeedsArticle = ProductService.GetPropertyValueById(deviceType.DeviceFamily.Name, "NeedArticleForDeviceCreation").AsBool();
            var dtNeedArticle = ProductService.GetPropertyValueById(deviceType.Name, "NeedArticleForDeviceCreationInProductSearch");
            if (dtNeedArticle.IsNull)
                dtNeedArticle = ProductService.GetPropertyValueById(deviceType.Name, "NeedArticleForDeviceCreation");
            bool fDeviceTypeNeedsArticle = dtNeedArticle.AsBool();

            return fFamilyNeedsArticle || fDeviceTypeNeedsArticle;
        }


        /// <summary>
        /// Return value to order by for SiPlus-Membership article
        /// </summary>
        /// <param name="mlfb"></param>
        /// <returns></returns>
        private int GetSiplusMembershipFlag(string mlfb)
        {
            // Returns 1 for Siplus group members so the ascending OrderBy places them after all
            // other articles.
            if (ProductService.IsMemberOfArticleGroup(mlfb, "Siplus"))
                return 1;
            return 0;
        }

        #region MlfbNormalizationRegion

        /// <inheritdoc />
        public string NormalizeIpcMlfb(string ipcMlfb)
        {
            // These normalization methods add no logic of their own; behaviour on null or
            // malformed input is whatever MlfbSearchHelper does.
            return MlfbSearchHelper.NormalizeIpcMlfb(ipcMlfb);
        }

        /// <inheritdoc />
        public string NormalizeDeviceTypeName(string deviceTypeName)
        {
            return MlfbSearchHelper.NormalizeDeviceTypeName(deviceTypeName);
        }

        /// <inheritdoc />
        public string NormalizeMlfb(string originalMlfb)
        {
            return MlfbSearchHelper.NormalizeMlfb(originalMlfb);
        }

        #endregion MlfbNormalizationRegion
    }
}

/*
 * Wraps a PerformanceItem for display, exposing its rating, its maximum, a percentage string and
 * the article name as Text.
 */
using System;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details
{
    public class PerformanceViewModel : CatalogItemViewModel
    {
        private readonly PerformanceItem _performanceItem;

        public PerformanceViewModel(PerformanceItem performanceItem, CatalogItem catalogItem, CatalogMetaInfos metaInfos) : base(catalogItem, metaInfos)
        {
            _performanceItem = performanceItem;
        }

        public double PerformanceRating
        {
            get { return _performanceItem.PerformanceRating; }
        }

        public double PerformanceRatingMax
        {
            get { return _performanceItem.PerformanceRatingMax; }
        }

        public string PerformanceRatingPercent
        {
            // Rounds the share to two decimals before formatting: rating 1 of max 3 gives "33.33
            // %", rating 3 of max 4 gives "75 %", with the decimal separator of the current
            // culture.
            get { return String.Format("{0} %", Math.Round(100 * (PerformanceRating / PerformanceRatingMax), 2)); }
        }

        public override string Text
        {
            // Text comes from the article name rather than the catalog item, and is null when the
            // article is missing.
            get { return _performanceItem?.Article?.Name; }
        }
    }
}

/*
 * Pairs one catalog item, fixed at construction, with a replaceable sequence of performance items;
 * the debugger shows only the target item's Id, or a blank when the target is null.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects
{
    [DebuggerDisplay("CatalogItem={TargetCatalogItem?.Id}")]
    class CatalogFilterItem
    {
        #region Members

        /// <summary>
        /// Starts as an empty list, so readers can enumerate it without a null check.
        /// </summary>
        public IEnumerable<PerformanceItem> PerformanceInformations { get; set; } = new List<PerformanceItem>();

        #endregion

        #region Constructors

        public CatalogFilterItem(CatalogItem targetCatalogItem)
        {
            TargetCatalogItem = targetCatalogItem;
        }

        #endregion

        #region Properties

        public CatalogItem TargetCatalogItem { get; }

        #endregion
    }
}

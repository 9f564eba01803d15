/*
 * Pass-through filter that the factory uses for any device type it does not map. The parent is
 * ignored and the candidate items are returned as given.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Business.Filters.AccessoryCatalogFilter
    {
    class DefaultAccessoryCatalogFilter : IAccessoryCatalogFilter
        {
        public IEnumerable<CatalogItem> GetFilteredItems(CatalogItem parent, IEnumerable<CatalogItem> items)
            {
            // The same sequence instance goes back to the caller without a copy, so a null items
            // argument comes back as null.
            return items;
            }
        }
    }

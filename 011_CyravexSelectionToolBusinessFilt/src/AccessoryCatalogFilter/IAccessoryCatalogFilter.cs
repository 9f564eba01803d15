/*
 * Contract for narrowing the catalog items shown under a parent catalog node. An implementation
 * gets the parent and the candidates and returns the subset to show.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Business.Filters.AccessoryCatalogFilter
    {
    public interface IAccessoryCatalogFilter
        {
        IEnumerable<CatalogItem> GetFilteredItems(CatalogItem parent, IEnumerable<CatalogItem> items);
        }
    }

/*
 * Contract for building a property grid container for an article. The solution graph and product
 * service are supplied so an implementation can look up related data.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.PropertyGrid;

namespace Cyravex.SelectionTool.Business.Filters.ArticlePropertiesFilter
    {
    public interface IArticlePropertyFilter
        {
        PropertyGridKeyValueContainer GetFilteredPropertyItems(Article article, ISolutionGraph solutionGraph,
            IProductService productService);
        }
    }

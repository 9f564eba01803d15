/*
 * Lazily keeps each mlfb whose article property, fetched from the product service as a string,
 * passes the predicate.
 */
using System.Collections.Generic;

namespace Cyravex.Business.SelectionTool.Services
{
    using Cyravex.Units;

    public class ProductHelper
    {
		public static IEnumerable<string> FilterArticles(IProductService productService, IEnumerable<string> mlfbs, string propertyKey, System.Func<string, bool> predicate)
	    {
		    foreach (string articleByFilter in mlfbs)
		    {
			    // Runs only as the result is enumerated, one service call per item.
			    ValueWithUnit value = productService.GetArticlePropertyValue(articleByFilter, propertyKey);
				if (predicate(value.AsString(null, false)))
				{
					yield return articleByFilter;
				}
		    }
	    }
    }
}

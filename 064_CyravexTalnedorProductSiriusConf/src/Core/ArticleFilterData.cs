/*
 * Builds one combined accessory regex for a main module on first use and then reuses it.
 */
using Cyravex.Business.ProductDefinition.Helper;
using Cyravex.Business.ProductDefinition.Model;
using System.Text.RegularExpressions;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Core
{
	public class ArticleFilterData
	{
		public Regex GetCombinedAccessoryRegex(IProductDefinitionGraph graph, string mainModuleMlfb)
		{
			// Later calls ignore their arguments and return the regex cached by the first call.
			return _regex ?? (_regex = AccessoryMatrixHelper.GetCombinedAccessoryRegex(graph, mainModuleMlfb));
		}

		private Regex _regex;
	}
}

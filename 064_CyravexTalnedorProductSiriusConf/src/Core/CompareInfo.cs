/*
 * Immutable pair of a comparison operator and the property key it applies to, set once in the
 * constructor.
 */
using Cyravex.Business.ProductDefinition.Model;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Core
{
	internal class CompareInfo
	{
		public CompareInfo(CompareOperators compareOperator, string propertyKey)
		{
			CompareOperator = compareOperator;
			PropertyKey = propertyKey;
		}

		public CompareOperators CompareOperator { get; }
		public string PropertyKey { get; }
	}
}

/*
 * Serves as an abstract base for triggered actions in these configurators. It stores the
 * constructor's meta infos for subclasses and reports no id as preferred.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.ProductsConfigurator.Core;
using Cyravex.Talnedor.Product.ProductsConfigurator.ValueObjects;

namespace Cyravex.Talnedor.Product.ProductsConfigurator.Core
{
	abstract class ProductsConfiguratorTriggeredAction : TriggeredActionBase
	{
		protected ProductsConfiguratorTriggeredAction(ProductsConfiguratorMetaInfos metaInfos)
		{
			ProductsConfiguratorMetaInfos = metaInfos;
		}

		protected override bool IsPrefered(string id)
		{
			return false;
		}

		protected ProductsConfiguratorMetaInfos ProductsConfiguratorMetaInfos { get; private set; }
	}
}

/*
 * Base for the IWLAN triggered actions: it keeps the service wrapper and model initializer that
 * subclasses pass in, and it reports no option id as preferred.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions
{
	internal abstract class IwlanTriggeredActionBase : TriggeredActionBase
	{
        protected readonly IModelInitializer ModelInitializer;

		protected IwlanTriggeredActionBase(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
		{
			ServiceWrapper = serviceWrapper;
		    ModelInitializer = modelInitializer;
		}

		protected ServiceWrapper ServiceWrapper { get; private set; }

		protected override bool IsPrefered(string id)
		{
			return false;
		}
	}
}

/*
 * Base for the plant configurator's triggered actions: it holds the service wrapper passed at
 * construction and treats an id as preferred when its PreferedByPlantConfiguration bool property
 * is set.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    internal abstract class TriggeredAction : TriggeredActionBase
    {
        protected TriggeredAction(ServiceWrapper serviceWrapper)
        {
            ServiceWrapper = serviceWrapper;
        }

        protected ServiceWrapper ServiceWrapper { get; private set; }

        protected override bool IsPrefered(string id)
        {
            return ServiceWrapper.GetBoolPropertyValue(id, "PreferedByPlantConfiguration");
        }
    }
}

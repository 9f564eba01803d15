/*
 * Common base for this configurator's triggered actions: it keeps the ServiceWrapper for
 * subclasses and reports no option id as preferred.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Core.TriggeredActions
{
    internal abstract class RemoteNetworksConfiguratorTriggeredAction : TriggeredActionBase
    {
        protected RemoteNetworksConfiguratorTriggeredAction(ServiceWrapper serviceWrapper)
        {
            ServiceWrapper = serviceWrapper;
        }
        protected ServiceWrapper ServiceWrapper { get; set; }

        /// <summary>
        /// Answers false for any id, whatever the option.
        /// </summary>
        protected override bool IsPrefered(string id)
        {
            return false;
        }
    }
}

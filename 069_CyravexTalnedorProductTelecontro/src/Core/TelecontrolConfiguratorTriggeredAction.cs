/*
 * Gives telecontrol triggered actions a shared base that keeps the ServiceWrapper for subclasses
 * and overrides IsPrefered to return false for every id.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Core
{
    /// <summary>
    /// Basic IsPrefered for every Triggered Action
    /// </summary>
    internal abstract class TelecontrolConfiguratorTriggeredAction : TriggeredActionBase
    {
        protected TelecontrolConfiguratorTriggeredAction(ServiceWrapper serviceWrapper)
        {
            ServiceWrapper = serviceWrapper;
        }

        protected ServiceWrapper ServiceWrapper { get; set; }

        protected override bool IsPrefered(string id)
        {
            return false;
        }
    }
}

using Cyravex.Talnedor.Base.UserSelection.Engine.Core;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.Core.TriggeredActions
{
    /// <summary>
    /// Base of the import configurator's triggered actions: gives them the service wrapper; no value
    /// is preferred.
    /// </summary>
    internal abstract class TriggeredAction : TriggeredActionBase
    {
        protected TriggeredAction(ServiceWrapper serviceWrapper)
        {
            ServiceWrapper = serviceWrapper;
        }

        protected ServiceWrapper ServiceWrapper { get; }

        protected override bool IsPrefered(string id)
        {
            return false;
        }
    }
}

using System.Linq;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.Core.TriggeredActions.AccessoryDisplayInspectors
{
    /// <summary>
    /// Finds an accessory option on the accessory page and decides whether it is shown: an accessory
    /// is offered while the imported graph holds devices of its device type.
    /// </summary>
    internal abstract class VisibilityInspector
    {
        protected VisibilityInspector(ServiceWrapper serviceWrapper)
        {
            ServiceWrapper = serviceWrapper;
        }

        protected ServiceWrapper ServiceWrapper { get; }

        public abstract UserSelectionConfiguratorBusinessObject GetOption(IGraph model, string optionName);

        public bool ShouldBeDisplayed(string deviceType)
        {
            return ServiceWrapper.LocalSolutionGraph.GetDevices().Any(device => device.DeviceTypeId == deviceType);
        }
    }
}

/*
 * Master view model for the automation software connections module. It gives the base class its
 * module key, its add-connection text id and its selector type, and it shows itself only for a
 * Device whose type id IpcHelper.IsIpc accepts.
 */
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;

// Paket: Product.SoftwareConnections
namespace Cyravex.SelectionTool.Product.SoftwareConnections.ViewModel.Master
{
    public class AutomationSoftwareViewModel : BaseMasterViewModel
    {
        public AutomationSoftwareViewModel() : base("AutomationSoftwareConnections")
        {
        }

        public override string AddConnectionTextId => AddAutomationConnection;

        protected override string SoftwareSelectorType => "AutomationSoftware";

        public override bool IsModuleVisible(Identifiable selectedBusinessItem)
        {
            // The as cast yields null for any item that is not a Device, including a null
            // selection, so the module stays hidden.
            var device = selectedBusinessItem as Device;

            if (device == null)
            {
                return false;
            }

            return IpcHelper.IsIpc(ProductService, device.DeviceTypeId);
        }
    }
}

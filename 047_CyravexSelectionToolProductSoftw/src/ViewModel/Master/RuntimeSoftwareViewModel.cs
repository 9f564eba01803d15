/*
 * Master view model for the runtime software connections module, visible only for a Device that
 * SoftwareForHardwareHelper says needs runtime software.
 */
using Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.Models;
using Cyravex.Business.SelectionTool.Model;

// Paket: Product.SoftwareConnections
namespace Cyravex.SelectionTool.Product.SoftwareConnections.ViewModel.Master
{
    public class RuntimeSoftwareViewModel : BaseMasterViewModel
    {
        public RuntimeSoftwareViewModel() : base("RuntimeSoftwareConnections")
        {
        }

        public override string AddConnectionTextId => AddRuntimeConnection;

        protected override string SoftwareSelectorType => "RuntimeSoftware";

        public override bool IsModuleVisible(Identifiable selectedBusinessItem)
        {
            var device = selectedBusinessItem as Device;

            // The short-circuiting && keeps the helper from receiving null when the item is not a
            // Device.
            return device != null && SoftwareForHardwareHelper.CheckDeviceRequireRuntimeSoftware(device);
        }
    }
}

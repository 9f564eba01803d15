/*
 * Master view model for the engineering software connections module. It is visible only for a
 * Device that needs Step7, WinCC or ODK software, as judged by SoftwareForHardwareHelper.
 */
using Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.Models;
using Cyravex.Business.SelectionTool.Model;

// Paket: Product.SoftwareConnections
namespace Cyravex.SelectionTool.Product.SoftwareConnections.ViewModel.Master
{
    public class EngineeringSoftwareViewModel : BaseMasterViewModel
    {
        public EngineeringSoftwareViewModel() : base("EngineeringSoftwareConnections")
        {
        }

        public override string AddConnectionTextId => AddEngineeringConnection;

        protected override string SoftwareSelectorType => "EngineeringSoftware";

        public override bool IsModuleVisible(Identifiable selectedBusinessItem)
        {
            var device = selectedBusinessItem as Device;

            if (device == null)
            {
                return false;
            }

            // The checks are OR-ed and short-circuit, so the ODK check, which also needs
            // SolutionGraph and ProductService, runs only when neither the Step7 nor the WinCC
            // check holds.
            return SoftwareForHardwareHelper.CheckDeviceRequireStep7(device) || SoftwareForHardwareHelper.CheckDeviceRequireWinCc(device) || SoftwareForHardwareHelper.CheckDeviceRequireOdkSoftware(device, SolutionGraph, ProductService);
        }
    }
}

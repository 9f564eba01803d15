/*
 * Master view model for the FieldPg module, visible only for a Device whose type id is one of two
 * fixed strings.
 */
using Cyravex.Business.SelectionTool.Model;

// Paket: Product.SoftwareConnections
namespace Cyravex.SelectionTool.Product.SoftwareConnections.ViewModel.Master
{
    public class FieldPgViewModel : BaseMasterViewModel
    {
        public FieldPgViewModel() : base("FieldPg")
        {
        }

        public override string AddConnectionTextId => AddFieldPgConnection;

        protected override string SoftwareSelectorType => "FieldPg";

        public override bool IsModuleVisible(Identifiable selectedBusinessItem)
        {
            var device = selectedBusinessItem as Device;

            if (device == null)
            {
                return false;
            }

            // The comparison is exact and case-sensitive, so any other type id, including null,
            // hides the module.
            return device.DeviceTypeId == "STEP7V14" || device.DeviceTypeId == "WinCCV14";
        }
    }
}

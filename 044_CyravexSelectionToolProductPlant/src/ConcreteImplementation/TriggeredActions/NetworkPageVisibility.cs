/*
 * Sets visibility on the Network page and its address options after control, periphery or network
 * settings change. The page is shown when a control, inside periphery or outside periphery device
 * type is present. When the create-logical-network option is true, exactly one of the base IP
 * address and base Profibus address options is visible, chosen by whether the network type is
 * Profinet. When that option is not true, both are hidden.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    class NetworkPageVisibility : TriggeredAction
    {
        public NetworkPageVisibility(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Control";
                yield return "Periphery";
                yield return "PeripheryOutside";
                yield return "Communication";
                yield return "CreateLogicalNetwork";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var communicationPage = UserSelectionStructureHelper.GetPage(model, "Network");

            var hasControl = StructureHelper.HasControlDeviceType(model);
            var hasPeriphery = StructureHelper.HasPeripheryInsideDeviceType(model);
            var hasPeripheryOutside = StructureHelper.HasPeripheryOutsideDeviceType(model);

            var communication = StructureHelper.GetSelectedNetworkType(model);
            // Any network type other than Profinet, including none, leads to the Profibus address.
            var networkDependentVisible = communication == "Profinet";

            communicationPage.Visible = hasControl || hasPeriphery || hasPeripheryOutside;

            var createProfinet = StructureHelper.GetCreateLogicalNetworkOption(model);
            var baseIpAddress = StructureHelper.GetBaseIpAddressOption(model);
            var baseProfibusAddress = StructureHelper.GetBaseProfibusAddressOption(model);

            // Example: option true with Profinet shows the IP address and hides the Profibus
            // address; option true with another type does the reverse.
            var isProfinet = createProfinet.ValueIsEqualTo(true);
            baseIpAddress.Visible = isProfinet && networkDependentVisible;
            baseProfibusAddress.Visible = isProfinet && !networkDependentVisible;
        }
    }
}

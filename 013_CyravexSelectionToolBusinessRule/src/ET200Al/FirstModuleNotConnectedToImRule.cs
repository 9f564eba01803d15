/*
 * Warns when an ET200_AL device has a rack that holds a non-interface module but has no connection
 * from the device's first interface module. The first interface module is the first matching
 * module in the first rack, in GetRacks order, that holds any "Interfacemodule" article. If there
 * is no device, or no interface module in any rack, nothing is reported. One warning is added for
 * the whole device at most, and nothing is retracted.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Graph;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200Al
{
    public class FirstModuleNotConnectedToImRule : BaseDeviceRuleEt200Al
    {
        public FirstModuleNotConnectedToImRule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            if (null == device)
            {
                return;
            }

            var racks = deviceGraph.GetRacks(device).ToList();

            // Racks are searched in the order GetRacks returns them, and the first one that holds
            // an interface module wins.
            var firstInterfaceModuleRack =
                racks.FirstOrDefault(
                    ra =>
                        deviceGraph.GetPluggedModules(ra)
                            .Any(
                                mod =>
                                    ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Interfacemodule")));

            if (null == firstInterfaceModuleRack)
            {
                return;
            }

            var firstInterfaceModule =
                deviceGraph.GetPluggedModules(firstInterfaceModuleRack).ToList().FirstOrDefault(
                        mod =>
                            ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Interfacemodule"));

            if (null == firstInterfaceModule)
            {
                return;
            }

            // The connections of only this one interface module decide which racks count as
            // connected.
            var connections =
                ConnectionHelper.GetConnections(deviceGraph, firstInterfaceModule).ToList();

            foreach (var rack in racks)
            {
                // A rack counts as connected when some connection target is an Identifiable whose
                // parent Rack is this rack. For example, with racks A and B, a connection ending
                // inside A leaves B unconnected.
                var rackConnection =
                    connections
                        .Where(item => item.Target is Identifiable)
                        .FirstOrDefault(item => deviceGraph.GetParent<Rack>(item.Target as Identifiable) == rack);

                // An unconnected rack is reported only if it holds at least one module outside the
                // "Interfacemodule" group. Empty racks and racks holding only interface modules
                // are never flagged, and that includes the interface module's own rack.
                if (null == rackConnection
                 && deviceGraph.GetPluggedModules(rack).Any(mod => !ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Interfacemodule")))
                {
                    ConstraintViolations.Add(new RuleConstraintViolation{ Object = device, Rule = this });
                    return;
                }
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => ("ET200_AL") == d.DeviceTypeId);
        }
    }
}

/*
 * Rejects an S7_1500 device with too many modules in the PowerSupply group. Up to two such modules
 * are accepted. Exactly three are accepted only when slot 0 of the first rack is occupied. Any
 * other count above two records an error and retracts the device and its graph.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S71500
{
    /// <summary>
    /// rule E-S-015
    /// </summary>
    public class MaxThreePowerSupplyModuleRule : BaseDeviceRuleS71500
    {
        public MaxThreePowerSupplyModuleRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);

            int powerSupplyModuleCount = deviceGraph.GetModulesPluggedInRacks(device)
                    .Count(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "PowerSupply"));

            if (powerSupplyModuleCount > 2)
            {
                // Looks up the slot named 0 on the first rack from DeviceHelper; First requires
                // the device to have at least one rack.
                Slot powerSupplyTwoSlot = RackHelper.GetSlot(deviceGraph, DeviceHelper.GetRacks(deviceGraph, device, false).First(),
                   slo => slo.Name == "0");
                // Example: three supplies with slot 0 filled pass, while three with slot 0 empty,
                // or four in any layout, fail.
                if (null != deviceGraph.GetModule(powerSupplyTwoSlot) && powerSupplyModuleCount == 3)
                {
                    return;
                }

                ConstraintViolations.Add(new RuleConstraintViolation
                                             {
                                                 Object = device,
                                                 Rule = this,
                                             }
                    );

                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            return (IterateDevices(d => "S7_1500" == d.DeviceTypeId));
        }
    }
}

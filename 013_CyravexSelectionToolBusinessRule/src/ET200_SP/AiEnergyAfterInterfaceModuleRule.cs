/*
 * Flags an informational violation when an energy meter module in an ET200_SP device's racks sits
 * directly after an interface module. OnDeviceSelected walks each plugged energy meter, resolves
 * its slot, the preceding slot and that slot's module, and checks the module's article group. When
 * limits the check to devices of type ET200_SP.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

// Namespaces

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class AiEnergyAfterInterfaceModuleRule : BaseDeviceRuleEt200Sp
    {
        // Constructor
        public AiEnergyAfterInterfaceModuleRule()
        {
            RuleType = "Info";
        }

        // Public methods

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
                return;

            var energyMetersInRacks = device.GetPluggedModulesInRacksByArticleGroups(new[] { "EnergyMeter" }, deviceGraph, ProductService, false);

            foreach (var energyMeterInRack in energyMetersInRacks.ToList())
            {
                // A missing slot, predecessor or module skips only that meter and lets the loop go
                // on to the next one.
                var slotToTest = deviceGraph.GetSlot(energyMeterInRack);
                if (null == slotToTest)
                    continue;

                var predecessorSlot = deviceGraph.GetPredecessorSlot(slotToTest, true);
                if (null == predecessorSlot)
                    continue;

                var module = deviceGraph.GetModule(predecessorSlot);
                if (null == module)
                    continue;

                if (ProductService.IsMemberOfArticleGroup(module.Mlfb, "Interfacemodule"))
                {
                    ConstraintViolations.Add(new RuleConstraintViolation(energyMeterInRack, this)
                    {
                        InvolvedObjects = new object[] { energyMeterInRack }
                    });
                    // Only the first offending meter is reported, because the loop stops after one
                    // violation.
                    return;
                }
            }
        }


        public override bool When()
        {
            if (!base.When()) return false;

            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}

/*
 * Raises an error when an ET200_SP device has a module of article group "DpMasterInterface"
 * plugged at any rack slot position other than 1. OnDeviceSelected filters the rack modules by
 * that group and checks each one's slot. The first mismatch adds one violation, retracts the
 * device and its graph, and ends the check.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

// Namespaces

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class DpMasterOnSlot2Rule : BaseDeviceRuleEt200Sp
    {
        // Constructor
        public DpMasterOnSlot2Rule()
        {
            RuleType = "Error";
        }

        // Public methods
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            // check all modules with DP-Master article group
            var dpMasterModules = deviceGraph.GetModulesPluggedInRacks(device).Where(module =>
            {
                return ProductService.IsMemberOfArticleGroup(module.Mlfb, "DpMasterInterface");
            }).ToList();
        
            foreach (var module in dpMasterModules)
            {
                var slot = deviceGraph.GetSlot(module);
                // Position 1 is the only accepted value. For example, a module at position 3
                // triggers the violation.
                if (slot.SlotPositionInRack != 1)
                {
                    ConstraintViolations.Add(new RuleConstraintViolation
                    {
                        Object = device,
                        Rule = this,
                        InvolvedObjects = new object[] { dpMasterModules.First() }
                    });
                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);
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

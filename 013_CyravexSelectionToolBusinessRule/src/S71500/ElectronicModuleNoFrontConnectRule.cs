/*
 * Warns for each plugged module of an S7_1500 device that has no front connector. Modules whose
 * article groups already imply a connector are exempt. For every other module, the module's
 * accessories are searched for one in a front-connector group. If none is found, a violation
 * naming the module and its slot is recorded, and the device facts are left in place.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S71500
{
    /// <summary>
    /// rule E-S-001
    /// </summary>
    public class ElectronicModuleNoFrontConnectRule : BaseDeviceRuleS71500
    {
        public ElectronicModuleNoFrontConnectRule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            // Article group names an accessory may carry to count as a front connector; matching
            // is exact string comparison through Intersect.
            var frontConnectListArticleTypes = new List<string>
            {
                "FrontConnector",
                "FrontConnectorWithCable",
                "FrontplugModule"
            };
            // Article groups of modules that need no separate connector; a module in any one of
            // them is skipped.
            var thatAlreadyHaveAFrontConnectArticleTypes = new List<string>
            {
                "Cpu",
                "Powermodule",
                "PowerSupply",
                "CommunicationModule",
                "CommunicationProcessor",
                "FrontConnectorIncluded"
            };

            Device device = GetDevice(deviceGraph);
            foreach (Rack rack in deviceGraph.GetRacks(device))
            {
                foreach (Slot slot in deviceGraph.GetSlots(rack))
                {
                    bool hasFrontConnector = false;
                    Module module = deviceGraph.GetModule(slot);
                    // Empty slots have nothing to check.
                    if (null == module)
                    {
                        continue;
                    }

                    // Intersect(...).Any() is true when the module shares at least one group with
                    // the exempt list; for example, groups {Cpu, X} skip the check.
                    if (!ProductService.GetArticleGroupNames(module.Mlfb).Intersect(thatAlreadyHaveAFrontConnectArticleTypes)
                        .Any())
                    {
                        foreach (
                       var accessory in
                           deviceGraph.GetAccessories(module))
                        {
                            IEnumerable<string> accessoryArticleGroupCodings =
                                ProductService.GetArticleGroupNames(accessory.Mlfb);

                            if (accessoryArticleGroupCodings.Intersect(frontConnectListArticleTypes)
                                .Any())
                            {
                                hasFrontConnector = true;
                                // One matching accessory is enough, so the search stops early.
                                break;
                            }
                        }

                        if (!hasFrontConnector)
                        {
                            // One violation per offending module, so a rack with two unconnected
                            // modules yields two entries, each carrying its slot.
                            ConstraintViolations.Add(new RuleConstraintViolation
                            {
                                Parent = device,
                                Object = module,
                                Rule = this,
                                InvolvedObjects = new object[] { slot }
                            });
                        }
                    }
                }
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            // The rule fires only when some device has type S7_1500.
            return (IterateDevices(d => "S7_1500" == d.DeviceTypeId));
        }
    }
}

/*
 * Raises an error when an extension rack of an S7-300 device holds both a power supply and an
 * IM365. Only devices with more than one rack are checked, and each "Extension" rack is scanned
 * slot by slot. The first offending rack adds a violation, retracts the device and its graph, and
 * ends the loop.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Rules.S7_300
{
    public class Im365WithPowerSupplyRule : BaseDeviceRuleS7300
    {
        public Im365WithPowerSupplyRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var racks = DeviceHelper.GetRacks(deviceGraph, device, false).ToList();

            // A single rack leaves no extension rack to inspect.
            if (racks.Count() <= 1)
                return;

            foreach (var rack in racks.Where(ra => ra.RackType == "Extension"))
            {
                var im365installed = false;
                var powSupplyInstalled = false;
                var slots = RackHelper.GetSlots(deviceGraph, rack);

                foreach (var slot in slots)
                {
                    var module = SlotHelper.GetModule(deviceGraph, slot);
                    if (null == module) continue;

                    // The checks are chained, so a module in both groups counts only as a power
                    // supply.
                    if (ProductService.IsMemberOfArticleGroup(module.Mlfb, "PowerSupply"))
                        powSupplyInstalled = true;
                    else if (ProductService.IsMemberOfArticleGroup(module.Mlfb, "Im365"))
                    {
                        im365installed = true;
                        // Scanning stops at the first IM365, so only power supplies in earlier
                        // slots of the GetSlots order count: slots PS then IM365 give a violation,
                        // while IM365 then PS do not.
                        break;
                    }
                }

                if (im365installed && powSupplyInstalled)
                {
                    ConstraintViolations.Add(new Cyravex.Rule.RuleConstraintViolation
                    {
                        Object = device,
                        Rule = this
                    });

                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);
                    break;
                }
            }
        }


        public override bool When()
        {
            if (!base.When())
                return false;

            return IterateDevices(d => ("S7_300" == d.DeviceTypeId));
        }
    }
}

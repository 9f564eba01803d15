/*
 * Reports an error on an ET200_S device when two distance modules are plugged in adjacent slots.
 * The distance modules in the racks are sorted by SlotPositionInRack. Each module's successor slot
 * is found through SlotHelper and the module plugged there is read. A successor that belongs to
 * the same set marks a pair. Devices with FailsafeType "ProfiSafe" are left out.
 */
using System;
using Cyravex.SelectionTool.Business.Rules.ET200S.Facts;
using Cyravex.Rule;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    public class MoreThanOneDistanceModulePerMotorstarterRule : BaseDeviceRuleEt200S
    {
        public MoreThanOneDistanceModulePerMotorstarterRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (device.Properties.GetKeyValue("FailsafeType") as string == "ProfiSafe")
            {
                return;
            }

            // Sorting by slot position makes the loop run left to right, so the module reported is
            // the lower one of the first adjacent pair.
            var distanceModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "DistanceModule", deviceGraph, ProductService).OrderBy(mod => ArticleHelper.GetSlot(deviceGraph, mod).SlotPositionInRack);

            // only one slot means no more than one distance module!
            if (distanceModules.Count() < 2)
            {
                return;
            }

            foreach (var distmod in distanceModules)
            {
                var slot = SlotHelper.GetSuccessorSlot(deviceGraph, ArticleHelper.GetSlot(deviceGraph, distmod));
                if (null != slot)
                {
                    var successor = SlotHelper.GetModule(deviceGraph, slot);
                    if (null == successor)
                    {
                        // An empty successor slot forms no pair; later distance modules
                        // are still examined.
                        continue;
                    }
                    // if successor is not empty and one distance module
                    if (distanceModules.Contains(successor))
                    {
                        ConstraintViolations.Add(new RuleConstraintViolation() { Object = device, Rule = this, InvolvedObjects = new object[] { distmod } });
                        FactLocator.Retract(device);
                        FactLocator.Retract(deviceGraph);
                        return;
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

            return IterateDevices(d => "ET200_S" == d.DeviceTypeId);
        }
    }
}

/*
 * Error rule that lets each rack of an S7_300 device hold at most one module of the
 * SeparatorModule article group. It walks every rack's slots in order and counts separator modules
 * per rack. When it finds the second one in a rack, it records a violation without involved
 * objects, retracts the device and its graph, and stops.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using System;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.S7_300
{
    [Serializable]
    public class MaxOneSeparatorModulePerRackRule : BaseDeviceRuleS7300
    {
        #region Constructor

        public MaxOneSeparatorModulePerRackRule()
        {
            RuleType = "Error";
        }

        #endregion
        #region Methods

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            foreach (var rack in DeviceHelper.GetRacks(deviceGraph, device, false).ToList())
            {
                // The counter restarts at zero for each rack, so one separator module in each of
                // two racks is allowed.
                var i = 0;

                // Each slot is mapped to its module; empty slots give null and are skipped below.
                foreach (var modul in RackHelper.GetSlots(deviceGraph, rack).Select(s => SlotHelper.GetModule(deviceGraph, s)))
                {
                    if (null == modul)
                        continue;

                    if (!ProductService.IsMemberOfArticleGroup(modul.Mlfb, "SeparatorModule"))
                        continue;
                    
                    // Trace: the first separator sets i to 1 and the loop continues. The second
                    // sets i to 2 and reaches the violation.
                    i++;
                    if (i <= 1)
                        continue;

                    ConstraintViolations.Add(new RuleConstraintViolation
                    {
                        Object = device,
                        Rule = this
                    });

                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);

                    // The method returns after the first violation, so later racks are not
                    // checked.
                    return;
                }
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            //does the rule apply to this device type?
            return IterateDevices(d => "S7_300" == d.DeviceTypeId);
        }
        #endregion
    }
}

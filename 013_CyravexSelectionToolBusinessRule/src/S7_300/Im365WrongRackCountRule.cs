/*
 * Error rule for S7_300 devices. If any module plugged in the racks belongs to the Im365 article
 * group, the device must have exactly two racks. Otherwise it records a violation without involved
 * objects and retracts the device and its graph.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Rules.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_300
{
    [Serializable]
    public class Im365WrongRackCountRule : BaseDeviceRuleS7300
    {
        #region Constructor

        public Im365WrongRackCountRule()
        {
            RuleType = "Error";
        }

        #endregion
        #region Methods
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            // The racks are copied into a list before they are counted below.
            var racks = new List<Rack>(DeviceHelper.GetRacks(deviceGraph, device, false));

            // Worked cases: an Im365 module with one rack or with three racks fails, while two
            // racks pass. Without any Im365 module, the rack count is not checked at all.
            if (DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).Any(im => ProductService.IsMemberOfArticleGroup(im.Mlfb, "Im365"))
                    && racks.Count() != 2)
            {
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this
                });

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

            //does the rule apply to this device type?
            return IterateDevices(d => "S7_300" == d.DeviceTypeId);
        }
        #endregion
    }
}

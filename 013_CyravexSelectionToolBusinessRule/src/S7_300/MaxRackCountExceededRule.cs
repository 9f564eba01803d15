/*
 * Error rule that caps an S7_300 device at four racks of any type. It counts every rack returned
 * by GetRacks, and when the count exceeds four it adds a violation and retracts the device and its
 * graph.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using System;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.S7_300
{
    [Serializable]
    public class MaxRackCountExceededRule : BaseDeviceRuleS7300
    {
        #region Constructor
        public MaxRackCountExceededRule()
        {
            RuleType = "Error";
        }

        #endregion
        #region Methods

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var count = DeviceHelper.GetRacks(deviceGraph, device, false).Count();
            // Worked cases: four racks return with no violation, and five add one. Central and
            // extension racks count alike.
            if(4 >= count)
                return;

            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this
            });

            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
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

/*
 * Error rule for S7_300 devices that counts racks whose RackType is Central. When there are two or
 * more, it adds a violation without involved objects and retracts the device and its graph. A
 * device with no central rack passes here; that case is reported by NoCentralRackRule.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Units;
using System;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.S7_300
{
    [Serializable]
    public class MaxOneCentralRackRule : BaseDeviceRuleS7300
    {
        #region Constructor

        public MaxOneCentralRackRule()
        {
            RuleType = "Error";
        }

        #endregion
        #region Methods

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var count =  DeviceHelper.GetRacks(deviceGraph, device, false).Count(ra => ra.RackType == "Central");
            // Worked cases: a count of 0 or 1 returns, while a count of 2 or more adds a single
            // violation.
            if(count <= 1)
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

/*
 * Warning rule that flags an S7_300 device that has no rack whose RackType is Central.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using System;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.S7_300
{
    [Serializable]
    public class NoCentralRackRule : BaseDeviceRuleS7300
    {
        #region Constructor

        public NoCentralRackRule()
        {
            RuleType = "Warning";
        }

        #endregion

        #region Methods

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var count = DeviceHelper.GetRacks(deviceGraph, device, false).Count(ra => ra.RackType == "Central");
            // A count of one or more returns here; two or more central racks are reported by
            // MaxOneCentralRackRule instead.
            if(1 <= count)
                return;


            // This warning carries no involved objects, and nothing is retracted after it.
            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this
            });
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

/*
 * Warning rule that looks at modules in the racks of an S7_300 device that belong to the
 * SeparatorModuleRequired article group. It flags the first such module whose FailsafeType value
 * satisfies IsStringAndNullOrEmpty. At most one violation is added per call, and no facts are
 * retracted.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using System;

namespace Cyravex.SelectionTool.Business.Rules.S7_300
{
    [Serializable]
    public class FailsafeLevelNotSetRule : BaseDeviceRuleS7300
    {
        #region Constructor

        public FailsafeLevelNotSetRule()
        {
            RuleType = "Warning";
        }

        #endregion
        #region Methods

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            // The helper receives the device, the article group name, the graph and
            // ProductService. It returns the plugged modules in the device's racks that belong to
            // that group.
            var modules = Cyravex.Business.SelectionTool.Helper.SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "SeparatorModuleRequired", deviceGraph, ProductService);


            foreach (var module in modules)
            {
                object failsafeType;
                // The return value of TryGetValue is ignored, so the check below sees whatever
                // TryGetValue leaves in failsafeType.
                module.Properties.TryGetValue("FailsafeType", out failsafeType);
                if (failsafeType.IsStringAndNullOrEmpty())
                {
                    ConstraintViolations.Add(new RuleConstraintViolation
                    {
                        InvolvedObjects = new[] { module },
                        Object = device,
                        Rule = this
                    });
                    // The method stops at the first module it flags, so any later modules are not
                    // examined.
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

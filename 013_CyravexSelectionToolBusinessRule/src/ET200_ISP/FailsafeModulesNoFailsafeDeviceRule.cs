/*
 * Reports an error for an ET200_ISP device whose "Failsafe" property is exactly "Standard" while
 * at least one module of article group "Failsafe" is plugged in its racks. When() limits the check
 * to ET200_ISP devices. OnDeviceSelected runs the test, adds one violation and then retracts the
 * device and its graph.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200_ISP
{
    /// <summary>
    ///     FailsafeModulesNoFailsafeDeviceRule.
    /// </summary>
    public class FailsafeModulesNoFailsafeDeviceRule : BaseDeviceRuleEt200Isp
    {
        #region ctors

        public FailsafeModulesNoFailsafeDeviceRule()
        {
            RuleType = "Error";
        }

        #endregion ctors

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }
            // Any other value ends the check with no violation, including a missing property or
            // one that is not a string.
            var failSafe = device.Properties.GetKeyValue("Failsafe") as string;
            if (failSafe != "Standard")
            {
                return;
            }
            var failsafeModules =
                SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Failsafe", deviceGraph,
                    ProductService);
            if (!failsafeModules.Any())
            {
                return;
            }
            ConstraintViolations.Add(new RuleConstraintViolation(device, this));
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        public override bool When()
        {
            // Combines the base condition with IterateDevices over devices whose DeviceTypeId is
            // "ET200_ISP".
            return base.When() && IterateDevices(d => "ET200_ISP" == d.DeviceTypeId);
        }
    }
}

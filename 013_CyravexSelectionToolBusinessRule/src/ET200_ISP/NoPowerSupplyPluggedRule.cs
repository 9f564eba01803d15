/*
 * Warns when no module of article group "PowerSupply" is plugged in the racks of an ET200_ISP
 * device. The modules are found through SolutionProductHelper by article group, and the violation
 * is added without retracting the device or its graph.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200_ISP
{
    /// <summary>
    ///     NoPowerSupplyPluggedRule.
    /// </summary>
    public class NoPowerSupplyPluggedRule : BaseDeviceRuleEt200Isp
    {
        #region ctors

        public NoPowerSupplyPluggedRule()
        {
            RuleType = "Warning";
        }

        #endregion ctors

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }
            var powerSupplies = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "PowerSupply", deviceGraph,
                ProductService);
            // A null helper result counts as no power supply, so it also produces the warning.
            if (null != powerSupplies && powerSupplies.Any())
            {
                return;
            }
            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this
            });
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_ISP" == d.DeviceTypeId);
        }
    }
}

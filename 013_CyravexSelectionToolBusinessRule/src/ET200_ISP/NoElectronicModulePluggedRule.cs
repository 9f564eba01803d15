/*
 * Warns when no module of article group "ElectronicModule" is plugged in the racks of an ET200_ISP
 * device. Unlike the error rules here, it adds the violation without retracting the device or its
 * graph.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200_ISP
{
    /// <summary>
    ///     NoElectronicModulePluggedRule.
    /// </summary>
    public class NoElectronicModulePluggedRule : BaseDeviceRuleEt200Isp
    {
        #region ctors

        public NoElectronicModulePluggedRule()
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
            var electronicModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "ElectronicModule",
                deviceGraph, ProductService);
            // A null result from the helper is treated the same as an empty one, so both produce
            // the warning.
            if (null != electronicModules && electronicModules.Any())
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

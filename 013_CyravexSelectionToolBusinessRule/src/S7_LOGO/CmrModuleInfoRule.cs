/*
 * Raises an informational notice for a LOGO device with at least one module of the LogoCmr article
 * group plugged into its racks. When needs base.When to pass, then hands IterateDevices a filter
 * for the LOGO device type. OnDeviceSelected receives a device graph and does the check.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Rule;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO
{
    public class CmrModuleInfoRule : BaseDeviceRuleS7Logo
    {
        public CmrModuleInfoRule()
        {
            RuleType = "Info";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            // A device graph without a device produces no notice.
            if (device == null)
            {
                return;
            }

            var cmrModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "LogoCmr", deviceGraph, ProductService);

            // At most one notice is added per device, however many LogoCmr modules are found, and
            // nothing is retracted.
            if (cmrModules.Any())
            {
                ConstraintViolations.Add(new RuleConstraintViolation()
                {
                    Object = device,
                    Rule = this
                });
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "LOGO" == d.DeviceTypeId);
        }
    }
}

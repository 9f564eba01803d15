/*
 * Adds an informational message to a LOGO8 device when at least one module from the LogoCmr
 * article group is plugged into its racks. Unlike the error rules, it only records the message and
 * retracts nothing, and it ignores a null device.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO8
{
    public class CmrModuleInfoRule : BaseDeviceRuleS7Logo8
    {
        public CmrModuleInfoRule()
        {
            RuleType = "Info";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);

            // GetDevice may return null for this graph. In that case no module lookup is made and
            // no message is added.
            if (!ReferenceEquals(null, device))
            {
                var cmrModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "LogoCmr", deviceGraph, ProductService);  // Gibt es nur für Logo8

                // One message is raised per device, however many CMR modules are plugged in.
                if (cmrModules.Any())
                {
                    // 'CMR' module plugged into device
                    ConstraintViolations.Add(new RuleConstraintViolation
                    {
                        Object = device,
                        Rule = this
                    });
                }
            }
        }

        public override bool When()
        {
            if (!base.When())
                return false;
            return IterateDevices(d => "LOGO8" == d.DeviceTypeId);                      // Rule is only matching for devices with DeviceTypeId LOGO8
        }
    }
}

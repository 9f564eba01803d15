/*
 * Warns when an ET200_MP device has no module of the "Interfacemodule" article group plugged in
 * its racks. The lookup goes through SolutionProductHelper and the rule's product service.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Et200Mp
{
    /// <summary>
    /// This rule looks for a missing interface module.
    /// Based on E 50,181 and E 50,182.
    /// </summary>
    /// <seealso cref="BaseDeviceRuleEt200Mp" />
    public class NoInterfaceModuleRule : BaseDeviceRuleEt200Mp
    {
        public NoInterfaceModuleRule()
        {
            this.RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            if (null == device)
            {
                return;
            }

            // The result is materialised once, so the emptiness test and the involved objects use
            // the same list.
            var modules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Interfacemodule", deviceGraph, ProductService).ToList();
            if (!modules.Any())
            {
                // The violation is only raised when the list is empty, so its involved objects are
                // always an empty array.
                ConstraintViolations.Add(
                    new RuleConstraintViolation
                    {
                        Object = device,
                        Rule = this,
                        InvolvedObjects = modules.OfType<object>().ToArray()
                    });
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_MP" == d.DeviceTypeId);
        }
    }
}

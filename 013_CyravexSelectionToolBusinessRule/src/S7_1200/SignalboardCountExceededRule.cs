/*
 * Warns when an S7_1200 device carries too many signal boards. It first collects the signal-board
 * accessories across the whole device, and more than one gives a device-level violation and stops.
 * Otherwise it goes through each CPU plugged in a rack, matches that CPU's signal boards against
 * the device list by Id, and flags the CPU if more than one match remains. Being a warning rule,
 * it records violations but retracts neither the device nor its graph.
 */
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.S7_1200
{
    public class SignalboardCountExceededRule : BaseDeviceRuleS71200
    {
        public SignalboardCountExceededRule()
        {
            RuleType = RuleTypes.Warning;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            // Device has to exist
            if (null == device) return;

            // Get all signalboards from device
            var signalboards = DeviceHelper.GetArticles<Accessory>(deviceGraph, device, false).Where(acc => ProductService.IsMemberOfArticleGroup(acc.Mlfb, ArticleProperties.Values.ArticleGroup.Signalboard)).ToList();

            // This rule is not applicable for more than one signalboard
            if (signalboards.Count() > 1)
            {
                // This violation is reported against the device alone, with no involved objects,
                // because the count covers all of the device's signal boards.
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this
                });

                return;
            }

            // Get all cpu modules in racks
            foreach (var module in SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, ArticleProperties.Values.ArticleGroup.CPU, deviceGraph, ProductService))
            {
                // Get all signalboards for module and check involved signalboards
                if (ModuleHelper.GetAccessories(deviceGraph, module).Where(acc => ProductService.IsMemberOfArticleGroup(acc.Mlfb, ArticleProperties.Values.ArticleGroup.Signalboard)).Intersect(signalboards, new LambdaComparer<Accessory>((acc1, acc2) => acc1.Id == acc2.Id)).Distinct().Count() > 1)
                {
                    // The CPU module is given as the involved object so the alert names the module
                    // whose accessories matched; Intersect compares accessories by Id, and
                    // Distinct drops repeats before counting.
                    ConstraintViolations.Add(new RuleConstraintViolation
                    {
                        Object = device,
                        Rule = this,
                        InvolvedObjects = new object[] { module }
                    });

                    return;
                }
            }
        }

        public override bool When()
        {
            if (!base.When()) return false;

            return IterateDevices(d => d.DeviceTypeId == "S7_1200");
        }
    }
}

/*
 * Flags an ET200_SP device as an error when its first BA-Send module does not sit directly behind
 * a module from an accepted article group. The accepted groups are Et200SpCp, Cpu and
 * Interfacemodule, but a module in OpenController or ImBasic is still rejected. When fires only
 * after AllAutoRulesCompletedRule is done, marks this rule done, and has the base class feed each
 * ET200_SP device into OnDeviceSelected. On a violation, the device and its graph are retracted
 * from FactLocator.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class BaSendModuleOnlyNextImRule : BaseDeviceRuleEt200Sp
    {
        /// <summary>
        /// Article group names accepted for the slot before the BA-Send module; the predecessor
        /// passes if it belongs to any one of them.
        /// </summary>
        private static IEnumerable<string> SupportedPreModules
        {
            get
            {
                yield return "Et200SpCp";
                yield return "Cpu";
                yield return "Interfacemodule";
            }
        }

        public BaSendModuleOnlyNextImRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            var baSendModules = device.GetPluggedModulesInRacksByArticleGroup("BA-Send", deviceGraph, ProductService).ToList();
            if (!baSendModules.Any())
            {
                return;
            }

            // Only the first BA-Send module found is checked; its slot and predecessor decide the
            // result.
            var baSendSlot = deviceGraph.GetSlot(baSendModules.First());
            if (null == baSendSlot)
            {
                return;
            }

            var preSlot = deviceGraph.GetPredecessorSlot(baSendSlot, true);
            if (null == preSlot)
            {
                return;
            }


            var preModule = deviceGraph.GetModule(preSlot);
            // An empty predecessor slot at rack position 0 is accepted, while an empty slot at any
            // other position falls through to the violation.
            if (null == preModule && preSlot.SlotPositionInRack == 0)
            {
                return;
            }

            // A predecessor passes only if it is in at least one supported group and in neither
            // OpenController nor ImBasic. For example, a module in both Cpu and OpenController is
            // rejected.
            if (null != preModule
                && SupportedPreModules.Intersect(ProductService.GetArticleGroupNames(preModule.Mlfb)).Any()
                && !ProductService.IsMemberOfArticleGroup(preModule.Mlfb, "OpenController")
                && !ProductService.IsMemberOfArticleGroup(preModule.Mlfb, "ImBasic"))
            {
                return;
            }

            ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
            // ReSharper disable once SuspiciousTypeConversion.Global
            FactLocator.Retract(device);
            // ReSharper disable once SuspiciousTypeConversion.Global
            FactLocator.Retract(deviceGraph);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            if (!IsDone<AllAutoRulesCompletedRule>())
            {
                // wait with this rule until all auto rules are "done"
                return false;
            }

            // The rule is marked done before the devices are iterated, so rules that check IsDone
            // for this rule see it as done once it has fired.
            MarkAsDone<BaSendModuleOnlyNextImRule>();

            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}

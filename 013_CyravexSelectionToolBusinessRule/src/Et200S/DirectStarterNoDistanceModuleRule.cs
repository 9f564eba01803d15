/*
 * Checks each ET200_S device for modules in the article group "NeedsDistancemodule" whose next
 * slot holds a module that is not in the group "DistanceModule". For each such module it looks up
 * the module's slot, then the slot after it, then the module in that slot. If any of these lookups
 * finds nothing, that module is skipped rather than reported. The first mismatch adds one
 * violation naming the offending module, retracts the device and its graph, and ends the check, so
 * a device gets at most one violation from this rule.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.Rules;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    /// <summary>
    ///     Beschreibung: ERROR: Auf ein Modul, das ein Abstandsmodul benötigt (Art. Gr. 'NeedsDistancemodule'), folgt
    ///     im nächsten Steckplatz kein Abstandsmodul (Art. Gr. 'DistanceModule').
    /// </summary>
    public class DirectStarterNoDistanceModuleRule : BaseDeviceRuleEt200S
    {
        public DirectStarterNoDistanceModuleRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device) return;

            // The modules that need a spacer module after them.
            var modulesNeedingDistanceModule = SolutionProductHelper
                .GetPluggedModulesInRacksByArticleGroup(device, "NeedsDistancemodule", deviceGraph, ProductService)
                .ToList();
            if (!modulesNeedingDistanceModule.Any()) return;

            // A module whose following slot is absent or empty is not reported; only an occupied
            // next slot holding a module outside "DistanceModule" counts.
            foreach (Module moduleNeedingDistanceModule in modulesNeedingDistanceModule)
            {
                Slot moduleSlot = ArticleHelper.GetSlot(deviceGraph, moduleNeedingDistanceModule);
                if (null == moduleSlot) continue;

                Slot successorSlot = SlotHelper.GetSuccessorSlot(deviceGraph, moduleSlot);
                if (null == successorSlot) continue;

                Module successorModule = SlotHelper.GetModule(deviceGraph, successorSlot);
                if (null == successorModule) continue;

                // Example: slot 3 holds a module from "NeedsDistancemodule" and slot 4 holds some
                // other module; slot 4's article is not in "DistanceModule", so the module in slot
                // 3 is reported.
                if (!ProductService.IsMemberOfArticleGroup(successorModule.Mlfb, "DistanceModule"))
                {
                    ConstraintViolations.Add(new RuleConstraintViolation()
                    {
                        Object = device,
                        Rule = this,
                        InvolvedObjects = new object[] { moduleNeedingDistanceModule }
                    });

                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);
                    return;
                }
            }
        }

        public override bool When()
        {
            if (!base.When()) return false;

            return IterateDevices(d => d.DeviceTypeId == "ET200_S");
        }
    }
}

/*
 * Warns when an Siplus_Hcs4200 device has a PowerOutputModule in its racks but no Interfacemodule
 * anywhere in them. OnDeviceSelected does the check directly and retracts nothing, so other rules
 * still see the device.
 */
using System.Linq;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200
{
    /// <summary>
    /// Prüft, ob Steckbaugruppen ohne Interfacemodul gesteckt werden
    /// </summary>
    public class PowerOutputModuleWithoutInterfaceRule : PureBaseDeviceRule
    {

        public PowerOutputModuleWithoutInterfaceRule()
        {
            RuleType = RuleTypes.Warning;
        }

        /// <summary>
        /// Wird ausgeführt, wenn die When-Methode Daten liefert. Also zusammengefasst wenn es ein Gerät gibt.
        /// </summary>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            var modules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).ToList();
            // A device with no rack modules has neither kind of module and is skipped.
            if (!modules.Any())
            {
                return;
            }

            // Interface modules are searched across all racks, so one in any rack satisfies the
            // rule.
            var containsSomeInterfaceModule = modules.Any(module => ProductService.GetArticleGroupNames(module.Mlfb).Contains(ArticleGroups.Interfacemodule));

            // Only the first power output module is taken, so at most one warning is raised per
            // device, even when several are plugged.
            Cyravex.Business.SelectionTool.Model.Module powerOutputModule = modules.FirstOrDefault(module => ProductService.GetArticleGroupNames(module.Mlfb).Contains(ArticleGroups.PowerOutputModule));

            if (null == powerOutputModule || containsSomeInterfaceModule)
            {
                return;
            }

            // The warning is attached to that power output module, with the device as its parent.
            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Parent = device,
                Object = powerOutputModule,
                Rule = this
            });
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => DeviceTypes.IoSystems.Siplus_Hcs4200 == d.DeviceTypeId);
        }
    }
}

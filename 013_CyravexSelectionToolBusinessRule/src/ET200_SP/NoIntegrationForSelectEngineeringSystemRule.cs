/*
 * Warns about each module of an ET200_SP device that cannot be integrated into the engineering
 * system named in the device's IntegrationToEngineeringSystem property. The Mlfb of the device's
 * first Interfacemodule module is passed to IntegrationToEngineeringSystemHelper together with
 * each module's Mlfb. A device without such a module, or without a selected system, is not
 * checked.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class NoIntegrationForSelectEngineeringSystemRule : BaseDeviceRuleEt200Sp
    {
        public NoIntegrationForSelectEngineeringSystemRule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            var deviceInterfaceModule = device.GetPluggedModulesInRacksByArticleGroup("Interfacemodule", deviceGraph, ProductService).FirstOrDefault();
            if (null == deviceInterfaceModule)
            {
                return;
            }

            var engineeringSystem = device.GetProperty("IntegrationToEngineeringSystem") as string;
            // A null, empty or "NoChoice" value skips the whole check.
            if (string.IsNullOrEmpty(engineeringSystem) || engineeringSystem == "NoChoice")
            {
                return;
            }

            // BaseUnitCover modules are excluded, but the interface module itself stays in the
            // list and is checked like any other module.
            var modules = deviceGraph.GetModulesPluggedInRacks(device).ToList().Where(m => !ProductService.IsMemberOfArticleGroup(m.Mlfb, "BaseUnitCover"));
            foreach (var module in modules)
            {
                // Each module that fails gets its own violation naming it, so two incompatible
                // modules give two entries.
                if (!IntegrationToEngineeringSystemHelper.IsIntegrationPossible(module.Mlfb, engineeringSystem, deviceInterfaceModule.Mlfb, ProductService))
                {
                    ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this , InvolvedObjects = new object[]{module } });
                }
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}

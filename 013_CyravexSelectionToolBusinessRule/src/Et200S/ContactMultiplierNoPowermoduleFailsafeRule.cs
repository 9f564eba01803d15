/*
 * Adds an error for an ET200_S device whose racks hold a "ContactMultiplier" module but no
 * "PowermodulePmdFX1" module. There is one violation per device, after which the device and graph
 * are retracted. Having no contact multiplier, or having any FX1 power module, ends the check
 * without a violation.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    public class ContactMultiplierNoPowermoduleFailsafeRule : BaseDeviceRuleEt200S
    {
        public ContactMultiplierNoPowermoduleFailsafeRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var cmmodulesPluggedInRacks = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "ContactMultiplier", deviceGraph, ProductService);  // CMxD, CMxS
            if (!cmmodulesPluggedInRacks.Any())
            {
                return;
            }
            // An FX1 power module anywhere in the racks is enough. Its position relative to the
            // contact multipliers is not checked.
            var fx1PowerModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "PowermodulePmdFX1", deviceGraph, ProductService);  // PMxD15_12DI_FX1
            if (fx1PowerModules.Any())
            {
                return;
            }
            ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                });
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_S" == d.DeviceTypeId);
        }
    }
}

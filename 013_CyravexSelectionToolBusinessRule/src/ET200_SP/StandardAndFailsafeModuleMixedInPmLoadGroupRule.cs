using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.ET200_SP.Facts;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    /// <summary>
    /// Checks if standard modules and failsafe modules (articlegroup "Failsafe") are mixed
    /// in the load group of a power module (articlegroup "PowermoduleElectronic").
    /// </summary>
    public class StandardAndFailsafeModuleMixedInPmLoadGroupRule : BaseDeviceRuleEt200Sp
    {
        #region Constructor 

        public StandardAndFailsafeModuleMixedInPmLoadGroupRule()
        {
            RuleType = "Error";
        }

        #endregion //*Constructor

        #region Override IDeviceRule

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            // Get the Device
            Device device = GetDevice(deviceGraph);
            if (device == null)
                return;

            // Get power modules with failsafe infeed
            List<string> failsafeArticleGroups = new List<string> { "PowermoduleElectronic", "Failsafe" };
            // Only plugged modules that are in both the "PowermoduleElectronic" and "Failsafe"
            // groups count; with none, there is no failsafe load group to check.
            List<Module> powerModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device, failsafeArticleGroups, deviceGraph, ProductService, true).ToList();
            if (!powerModules.Any())
                return;
            
            // First throws if no load group fact exists for this device, so that fact must be
            // asserted before this rule fires.
            List<LoadGroupAccessory> loadGroupModules = FactLocator.Resolve<ILoadGroupsEt200SpFact>(this).First(fac => fac.Device == device).
                LoadGroupsElectronicModules.ToList();

            foreach (Module pM in powerModules)
            {
                // prefetching where load group contains power module
                LoadGroupAccessory loadGroup = loadGroupModules.FirstOrDefault(lg => lg.Modules.Contains(pM));

                // A power module outside every load group ends the whole check, so later power
                // modules are not examined.
                if (loadGroup == null)
                    return;

                // Look for standard modules in the same load group as the PM
                IEnumerable<Module> standardModules = loadGroup.Modules.Where(mod => !ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Failsafe"));
                // Look for failsafe modules in the same load group as the PM
                IEnumerable<Module> failsafeModules = loadGroup.Modules.Where(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Failsafe") 
                                                                                    && !ProductService.IsMemberOfArticleGroup(mod.Mlfb, "PowermoduleElectronic"));

                // Conditions must be met, otherwise an error is displayed.
                if (standardModules.Any() && failsafeModules.Any())
                {
                    // Add to constraint list and display an error
                    ConstraintViolations.Add(new RuleConstraintViolation
                    {
                        Object = device,
                        Rule = this
                    });

                    // Retract facts that will trigger this rule
                    FactLocator.Retract(device);
                    // Retracting the device and graph stops the rule from firing again on the same
                    // facts; one violation per device is reported.
                    FactLocator.Retract(deviceGraph);

                    return;
                }
            }
        }

        /// <summary>
        /// Runs only after OneBaseUnitPerModuleRule has passed, then the base gating, and only for
        /// ET200_SP devices.
        /// </summary>
        public override bool When()
        {
            if (FactLocator.Resolve<IRulePassedFact<OneBaseUnitPerModuleRule>>(this).FirstOrDefault() == null)
                return false;

            if (!base.When())
                return false;

            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }

        #endregion // *Override IDeviceRule
    }
}

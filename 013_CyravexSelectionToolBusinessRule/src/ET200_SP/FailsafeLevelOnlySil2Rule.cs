/*
 * Gives an info notice when a failsafe electronic power module shares its load group with a
 * digital output module that is not itself failsafe. Load groups come from the
 * ILoadGroupsEt200SpFact for the device. Each failsafe power module found in the racks is looked
 * up in them. The first match adds one violation naming that power module and ends the check.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Rules;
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
    /// This rule checks if the load group of a failsafe power module also holds standard digital output modules. 
    /// If so, the failsafe level is limited to SIL2.
    /// </summary>
    public class FailsafeLevelOnlySil2Rule : BaseDeviceRuleEt200Sp, IAcknowledgebalRule
    {
        #region Constructor 

        public FailsafeLevelOnlySil2Rule()
        {
            RuleType = "Info";
        }

        #endregion //*Constructor

        #region Override IDeviceRule

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);

            // Get power modules with failsafe infeed
            List<string> failsafeArticleGroups = new List<string> { "PowermoduleElectronic", "Failsafe" };
            IEnumerable<Module> loadGroupPowerModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device, failsafeArticleGroups, deviceGraph, ProductService, true);

            // First throws if no load group fact exists for this device, so that fact must be
            // asserted before this rule runs.
            List<LoadGroupAccessory> loadGroupModules =
                FactLocator.Resolve<ILoadGroupsEt200SpFact>(this).First(fac => fac.Device == device).LoadGroupsElectronicModules.ToList();

            foreach (Module failsafePowerModule in loadGroupPowerModules)
            {
                // A power module that is in no load group is skipped.
                LoadGroupAccessory loadGroupFailsafeModules = loadGroupModules.FirstOrDefault(lg => lg.Modules.Contains(failsafePowerModule));

                // Membership is checked by article number; e.g. a module in DigitalOutput but not
                // in Failsafe makes this true.
                bool hasStandardFailsafeModule = loadGroupFailsafeModules != null && loadGroupFailsafeModules.Modules.Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "DigitalOutput") && 
                                                                            !ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Failsafe"));

                if (loadGroupFailsafeModules != null && hasStandardFailsafeModule)
                {
                    ConstraintViolations.Add(new RuleConstraintViolation()
                    {
                        Object = device,
                        Rule = this,
                        InvolvedObjects = new object[] { failsafePowerModule }
                    });

                    // Only the first offending power module is reported.
                    return;
                }
            }
        }

        public override bool When()
        {
            // The rule does not fire until OneBaseUnitPerModuleRule has recorded a pass fact; this
            // check runs before the shared base checks.
            if (FactLocator.Resolve<IRulePassedFact<OneBaseUnitPerModuleRule>>(this).FirstOrDefault() == null)
                return false;

            if (!base.When())
                return false;

            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }

        #endregion // *Override IDeviceRule
    }
}

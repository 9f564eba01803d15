/*
 * Reports an error when a module in the load group of a failsafe electronic power module does not
 * support PM-E F infeed. For each such power module, it takes the load group from the
 * ILoadGroupsEt200SpFact and keeps modules outside the SupportsPmeFInfeed group. It then drops
 * those whose article number belongs to the ET200_AL device type. Each power module with modules
 * left adds a violation and retracts the device fact, and the loop does not stop after the first.
 */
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
    public class ModuleNotFittingForPmeFRule : BaseDeviceRuleEt200Sp
    {
        #region Constructor 

        public ModuleNotFittingForPmeFRule()
        {
            RuleType = "Error";
        }

        #endregion //*Constructor

        #region Override IDeviceRule

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);
            // A missing device, or no failsafe power module, ends the rule before the load group
            // fact is read.
            if (device == null)
                return;

            // Get power modules with failsafe infeed
            List<string> failsafeArticleGroups = new List<string> { "PowermoduleElectronic", "Failsafe" };
            List<Module> powerModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device, failsafeArticleGroups, deviceGraph, ProductService, true).ToList();
            if (!powerModules.Any())
                return;

            // First throws when no load group fact matches this device.
            List<LoadGroupAccessory> loadGroupModules =
                FactLocator.Resolve<ILoadGroupsEt200SpFact>(this).First(fac => fac.Device == device).LoadGroupsElectronicModules.ToList();

            foreach (Module pM in powerModules)
            {
                // prefetching where load group contains power module
                LoadGroupAccessory loadGroup = loadGroupModules.FirstOrDefault(lg => lg.Modules.Contains(pM));

                if (loadGroup != null)
                {
                    // look for modules in the same load group as the power module that do not support a PM-E F infeed
                    List<Module> lgFailsafeModules = loadGroup.Modules.Where(mod => !ProductService.IsMemberOfArticleGroup(mod.Mlfb, "SupportsPmeFInfeed")).ToList();

                    // all articles of the ET200 AL device type
                    List<string> alFailsafeModules = ProductService.GetArticlesForDeviceType("ET200_AL", false, EditionsFilterMode.None).ToList();

                    List<Module> pluggedAlModules = new List<Module>();
                    lgFailsafeModules.ForEach(module =>
                    {
                        if (alFailsafeModules.Contains(module.Mlfb))
                            pluggedAlModules.Add(module);
                    });
                    // Removes the ET200_AL modules; e.g. a group with three unsupported modules,
                    // one of them an ET200_AL article, leaves two, which triggers the error.
                    lgFailsafeModules.RemoveAll(pluggedAlModules.Contains);

                    // Only the first remaining module is named in the violation.
                    if (lgFailsafeModules.Count != 0)
                    {
                        // Add to constraint list and display an error
                        ConstraintViolations.Add(new RuleConstraintViolation
                        {
                            Object = device,
                            Rule = this,
                            InvolvedObjects = new object[] { lgFailsafeModules.FirstOrDefault() }
                        });

                        // Retract facts that will trigger this rule
                        FactLocator.Retract(device);
                    }
                }      
            }
        }

        public override bool When()
        {
            // Waits for a pass fact of OneBaseUnitPerModuleRule, checked before the shared
            // ET200_SP conditions.
            if (FactLocator.Resolve<IRulePassedFact<OneBaseUnitPerModuleRule>>(this).FirstOrDefault() == null)
                return false;

            if (!base.When())
                return false;

            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }

        #endregion // *Override IDeviceRule
    }
}

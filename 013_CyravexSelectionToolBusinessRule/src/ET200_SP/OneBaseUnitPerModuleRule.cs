/*
 * Requires each ordinary module of an ET200_SP device to carry exactly one BaseUnit accessory.
 * Empty slots, interface modules, DP master interfaces, modules listed for the ET200_AL device
 * type and Et200SpCp modules are skipped. Any other module with zero or several base units adds an
 * Error violation naming that module and retracts the device and graph. A RulePassedFact for this
 * rule is inserted at the end; LoadGroupCurrentExceededRule's When checks IsDone for this rule.
 */
using System.Linq;
using Cyravex.Business.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    /// <summary>Class OneBaseUnitPerModuleRule
    /// </summary>
    public class OneBaseUnitPerModuleRule : BaseDeviceRuleEt200Sp
    {
        /// <summary>Initializes a new instance of the <see cref="OneBaseUnitPerModuleRule" /> class.
        /// </summary>
        public OneBaseUnitPerModuleRule()
        {
            RuleType = "Error";
        }

        /// <summary>Called when [device selected].
        /// </summary>
        /// <param name="deviceGraph">The device graph.</param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            foreach (var rack in deviceGraph.GetRacks(device))
            {
                foreach (var slot in deviceGraph.GetSlots(rack))
                {
                    var module = deviceGraph.GetModule(slot);

                    if (module == null ||
                        ProductService.IsMemberOfArticleGroup(module.Mlfb, "Interfacemodule") ||
                        ProductService.IsMemberOfArticleGroup(module.Mlfb, "DpMasterInterface"))
                    {
                        continue;
                    }

                    // A module counts as ET200 AL when any device type returned for its Mlfb with
                    // EditionsFilterMode.Use is named ET200_AL.
                    var isEt200Al = ProductService.GetDeviceTypesForArticle(module.Mlfb, EditionsFilterMode.Use).FirstOrDefault(item => item.Name == "ET200_AL") != null;
                    if (isEt200Al)
                    {
                        // special handling for ET200 AL modules because they do not have or need a base unit
                        continue;
                    }

                    if (ProductService.IsMemberOfArticleGroup(module.Mlfb, "Et200SpCp"))
                    {
                        continue;
                    }

                    int countBu = deviceGraph.GetAccessories(module).Count(accessory => ProductService.IsMemberOfArticleGroup(accessory.Mlfb, "BaseUnit"));
                    // Both a missing base unit and a surplus fail, e.g. a count of 0 or 2, and
                    // each failing module adds its own violation.
                    if (countBu != 1)
                    {
                        ConstraintViolations.Add(new RuleConstraintViolation { Parent = device, Object = module, Rule = this });

                        FactLocator.Retract(device);
                        FactLocator.Retract(deviceGraph);
                    }

                }
            }

            // The fact is inserted whether or not violations were added above.
            FactLocator.Insert(new RulePassedFact<OneBaseUnitPerModuleRule>(), this);
        }

        /// <summary>
        /// Called when [before selection update].
        /// </summary>
        /// <returns></returns>
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => d.DeviceTypeId == "ET200_SP");
        }
    }
}

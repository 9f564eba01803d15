/*
 * Warns about ET200_SP modules that need a base unit but have none among their accessories. When
 * runs device iteration only for its side effects, so the findings are the constraint violations
 * that OnDeviceSelected adds. For each occupied slot it skips interface modules, DP master
 * interface modules, non-active modules and modules in the Et200SpCp group. Any remaining module
 * without a BaseUnit accessory is reported, and the device and its graph are retracted from the
 * fact locator.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Annotations;
using Cyravex.Business.Rules;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class ElectronicModuleWithoutBaseUnitRule : BaseDeviceRuleEt200Sp
    {
        // ##################################################
        // ################## Construcotrs ##################
        // ##################################################
        public ElectronicModuleWithoutBaseUnitRule()
        {
            RuleType = RuleTypes.Warning;
        }

        // ##################################################
        // ############ Methods from BaseRule ###############
        // ##################################################
        public override bool When()
        {
            if (!base.When()) return false;

            IterateDevices(d => "ET200_SP" == d.DeviceTypeId);

            // Returning false regardless of the iteration result means the rule's only output is
            // the violations collected during it.
            return false;
        }

        protected override void OnDeviceSelected([NotNull] ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            foreach (var rack in deviceGraph.GetRacks(device))
            {
                foreach (var slot in deviceGraph.GetSlots(rack))
                {
                    var module = deviceGraph.GetModule(slot);
                    if (module == null) continue;

                    // skip if module is interface module
                    // skip if module is DP master interface module
                    if (ProductService.IsMemberOfArticleGroup(module.Mlfb, "Interfacemodule") || ProductService.IsMemberOfArticleGroup(module.Mlfb, "DpMasterInterface")) continue;

                    // if module is an active module we need to search a baseUnit for it
                    var isActiveModule = ProductService.GetDeviceTypesForArticle(module.Mlfb, EditionsFilterMode.GlobalAndDevice).FirstOrDefault(item => item.Name == "ET200_AL") == null;

                    // isActiveModule is true when none of the article's device types is named
                    // ET200_AL.
                    if (!isActiveModule || ProductService.IsMemberOfArticleGroup(module.Mlfb, "Et200SpCp")) continue;

                    // if no baseunit found add constraint
                    if (deviceGraph.GetAccessories(module).Where(accessory => ProductService.IsMemberOfArticleGroup(accessory.Mlfb, "BaseUnit")).Any()) continue;

                    ConstraintViolations.Add(
                        new RuleConstraintViolation
                        {
                            Parent = device,
                            Object = module,
                            Rule = this
                        });
                    // Each violation also retracts the device and its graph, but the loops
                    // continue, so every offending module of the device is still reported.
                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);
                }
            }
        }
    }
}

/*
 * Warns when an ET200_SP device has no interface module in any slot of its racks. OnDeviceSelected
 * returns as soon as it finds one article of the Interfacemodule group. Only when the full scan
 * finds none does it add a violation whose object is the device itself, with no parent set.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using System.Linq;
using Cyravex.Business.Rules;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class NoInterfaceModuleRule : BaseDeviceRuleEt200Sp
    {
        // ##################################################
        // ################## Construcotrs ##################
        // ##################################################
        public NoInterfaceModuleRule()
        {
            RuleType = RuleTypes.Warning;
        }

        // ##################################################
        // ############ Methods from BaseRule ###############
        // ##################################################

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            foreach (var rack in deviceGraph.GetRacks(device, false))
            {
                foreach (var slot in deviceGraph.GetSlots(rack))
                {
                    var modules = deviceGraph.GetArticles(slot, false, false);
                    // Every article in each slot is tested, not only the slot's module, so an
                    // interface module recorded as any article of a slot counts.
                    foreach (var module in modules)
                    {
                        if (!ProductService.IsMemberOfArticleGroup( module.Mlfb, "Interfacemodule")) continue;

                        // one interface module found -> no constraint violation
                        // constraint is checked in other rule
                        return;
                    }
                }
            }

            ConstraintViolations.Add(
                                    new RuleConstraintViolation
                                        {
                                            Object = device,
                                            Rule = this
                                        }
                );
        }

        public override bool When()
        {
            if (!base.When()) return false;
            // Unlike ElectronicModuleWithoutBaseUnitRule, this rule returns the iteration result
            // as its outcome.
            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}

/*
 * Checks that every module plugged in an ET200_MP device's racks sits in a slot its article groups
 * allow. At the first misplaced module it records an error naming that slot, retracts the device
 * and graph, and stops. When every module fits, it inserts a passed fact for this rule. It derives
 * from BaseDeviceRule directly, so it waits for the slot-renaming auto rule's passed fact instead
 * of the base class gate.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Et200Mp.Auto;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.Et200Mp
{
    public class ModuleInWrongSlotRule : BaseDeviceRule
    {
        /// <summary>
        /// Slot names are strings, and the placement checks compare them with these constants and
        /// with the literals "0" and "1".
        /// </summary>
        private const string PowerModuleSlotName = "100";

        private const string PowerSupplySlotName = "0";
        private const string ProfinetInterfaceModuleSlotName = "1";
        private const string ProfibusInterfaceModuleSlotName = "2";

        public ModuleInWrongSlotRule()
        {
            RuleType = "Error";
        }

        /// <summary>
        /// Checks whether the current module has a proper slot.
        /// </summary>
        private bool HasModuleRightSlotPosition(Module module, out Slot wrongSlot, ISolutionGraph deviceGraph)
        {
            // Returns true when the placement is acceptable; wrongSlot is always set to the
            // module's current slot so the caller can name it in a violation.
            if (null == module)
            {
                throw new RuleException(this, "module is null.");
            }

            if (null == deviceGraph)
            {
                throw new RuleException(this, "solution graph is null.");
            }

            var articleGroups = ProductService.GetArticleGroupNames(module.Mlfb).ToList();
            // The group tests run in a fixed order, so a module in several groups is judged by the
            // first match: PowerSupply, then Interfacemodule, then Powermodule.
            wrongSlot = deviceGraph.GetSlot(module);

            // power system
            if (articleGroups.Contains("PowerSupply"))
            {
                // A power supply is accepted in any slot except "100" and "1".
                return wrongSlot.Name != PowerModuleSlotName && wrongSlot.Name != "1";
            }


            // interface module
            if (articleGroups.Contains("Interfacemodule"))
            {
                // A Profibus interface module must be in slot "2" and a Profinet one in slot "1".
                // An interface module with neither group falls through to the checks below.
                if (articleGroups.Contains("Profibus"))
                {
                    return wrongSlot.Name == ProfibusInterfaceModuleSlotName;
                }

                if (articleGroups.Contains("Profinet"))
                {
                    return wrongSlot.Name == ProfinetInterfaceModuleSlotName;
                }
            }

            // power module
            if (articleGroups.Contains("Powermodule"))
            {
                // Power modules must be in slot "100". Any other module passes only outside slots
                // "100", "1" and "0"; for example, a module in slot "3" passes and one in "0"
                // fails.
                return wrongSlot.Name == PowerModuleSlotName;
            }

            // other modules
            return wrongSlot.Name != PowerModuleSlotName && wrongSlot.Name != "1" && wrongSlot.Name != "0";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            if (null == device)
            {
                return;
            }

            foreach (var module in deviceGraph.GetModulesPluggedInRacks(device))
            {
                Slot wrongSlot;
                if (!HasModuleRightSlotPosition(module, out wrongSlot, deviceGraph))
                {
                    ConstraintViolations.Add(new RuleConstraintViolation
                    {
                        Object = device,
                        Rule = this,
                        InvolvedObjects =
                            new object[]
                            {
                                wrongSlot.Name
                            }
                    });

                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);

                    // Only the first misplaced module is reported, and the pass fact is then not
                    // inserted.
                    return;
                }
            }

            // This pass fact is inserted only when every module passed, including when no module
            // is plugged.
            FactLocator.Insert(new RulePassedFact<ModuleInWrongSlotRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // The rule fires only once a passed fact for RenameSlotsByImAutoRule exists, then
            // filters to ET200_MP devices.
            var renameSlotsByImRulePassedFacts = this.FactLocator.Resolve<IRulePassedFact<RenameSlotsByImAutoRule>>(this);

            if (renameSlotsByImRulePassedFacts.FirstOrDefault() == null)
            {
                return false;
            }

            return IterateDevices(d => "ET200_MP" == d.DeviceTypeId);
        }
    }
}

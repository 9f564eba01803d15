/*
 * Rejects an S7_1500 device that has a plugged module outside the slots its article group allows.
 * Slot names encode the positions: a CPU belongs in slot 1 and a power module in slot 100. A power
 * supply may go anywhere except 1 and 100, and any other module anywhere except 0, 1 and 100. The
 * first misplaced module stops the scan, records its slot name, and retracts the device and its
 * graph.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S71500
{
    /// <summary>
    /// rule E-S-007
    /// </summary>
    public class ModuleInWrongSlotRule : BaseDeviceRuleS71500
    {
        /// <summary>
        /// Reserved slot names that the placement check compares against Slot.Name.
        /// </summary>
        private const string PowerModuleSlotName = "100";
        private const string PowerSupplySlotName = "0";
        private const string CpuModuleSlotName = "1";

        public ModuleInWrongSlotRule()
        {
            RuleType = "Error";
        }

        /// <summary>
        /// Returns true when the module sits in an allowed slot, and outputs the occupied slot
        /// either way so the caller can report it. Groups are tested in the order PowerSupply, Cpu,
        /// Powermodule, so a module in several groups is judged by the first match.
        /// </summary>
        private bool HasModuleRightSlotPosition(Module module, out Slot wrongSlot, ISolutionGraph deviceGraph)
        {
            if (null == module)
            {
                throw new RuleException(this, "module is null.");
            }

            if (null == deviceGraph)
            {
                throw new RuleException(this, "solution graph is null.");
            }

            IEnumerable<string> articleGroupCodings = ProductService.GetArticleGroupNames(module.Mlfb);

            // Assigned before any return, so the out parameter is set on every non-throwing path.
            wrongSlot = deviceGraph.GetSlot(module);

            // A power supply may sit in slot 0 or in any ordinary slot, but not in the slots
            // reserved for the CPU or the power module.
            if (articleGroupCodings.Contains("PowerSupply"))
            {
                return wrongSlot.Name != PowerModuleSlotName && wrongSlot.Name != CpuModuleSlotName;
            }
            if (articleGroupCodings.Contains("Cpu"))
            {
                return wrongSlot.Name == CpuModuleSlotName;
            }
            if (articleGroupCodings.Contains("Powermodule"))
            {
                return wrongSlot.Name == PowerModuleSlotName;
            }
            // Any other module, for example a signal module in slot 0, is misplaced.
            return wrongSlot.Name != PowerModuleSlotName && wrongSlot.Name != CpuModuleSlotName && wrongSlot.Name != PowerSupplySlotName;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            foreach (Module module in deviceGraph.GetModulesPluggedInRacks(device))
            {
                Slot wrongSlot;
                if (!HasModuleRightSlotPosition(module, out wrongSlot, deviceGraph))
                {
                    ConstraintViolations.Add(new RuleConstraintViolation 
                                                        { 
                                                            Object = device, 
                                                            Rule = this,
                                                            InvolvedObjects = new object[] { wrongSlot.Name }
                                                        }
                    );

                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);
                    // Only one violation is raised per device, and the remaining modules are not
                    // checked after the retraction.
                    return;
                }
            }

        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            return (IterateDevices(d => "S7_1500" == d.DeviceTypeId));
        }
    }
}

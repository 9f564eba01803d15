/*
 * Keeps a second "PS" slot on ET200_M racks in step with the device's RedundantPowerSupply
 * property. When() passes only if the base check passes, at least one IRackExistsFact resolves and
 * IterateDevices reports an ET200_M device. OnDeviceSelected queues each selected device graph,
 * and Then() reads the queue back. For each device, Then() either adds a second PS slot right
 * after the first and copies the first PS module into it, or removes that second slot and its
 * module. It then writes the device subgraph back into the global solution graph and marks the
 * rule done.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;
using Cyravex.Collections.Generic;

namespace Cyravex.SelectionTool.Business.Rules.Et200M.Auto
{
    /// <summary>
    ///     ET200M|7717
    /// </summary>
    public class RedundantPowerSupplyModuleAutoRule : BaseDeviceAutoRule
    {
        public RedundantPowerSupplyModuleAutoRule()
        {
            RuleType = "Auto";
        }

        public const string PsSlotName = "PS";

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            // The device graph is stored as a when-result, and Then() reads it back through
            // GetWhenResultObjects.
            WhenResults.Add(new RuleConstraintViolation {Object = deviceGraph, Rule = this});
        }

        public override void Then()
        {
            base.Then();

            var deviceGraphs = GetWhenResultObjects<ISolutionGraph>();
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            foreach (var deviceGraph in deviceGraphs)
            {
                var device = GetDevice(deviceGraph);
                if (null == device)
                {
                    throw new RuleException(this, "missing device");
                }
                // Only the device's first rack is used, and a device without a rack is skipped.
                var deviceRack = deviceGraph.GetRacks(device).FirstOrDefault();
                if (deviceRack == null)
                {
                    continue;
                }
                // The value is later compared with bool.TrueString ("True") using case-sensitive
                // equality, so null, "true" or any other text counts as not redundant.
                var hasRedundantPowerSupply = GraphPropertiesHelper.GetStringPropery(device, "RedundantPowerSupply");
                var slots = deviceGraph.GetSlots(deviceRack).ToList();
                // The first slot named PS is the primary one; a rack without any PS slot is left
                // untouched and its subgraph is not replaced.
                var powerSupplySlot = slots.FirstOrDefault(s => s.Name == PsSlotName);
                if (powerSupplySlot == null)
                {
                    continue;
                }
                if (hasRedundantPowerSupply == bool.TrueString)
                {
                    // The second PS slot is expected directly behind the primary. For example,
                    // with the primary at position 2 a new slot is inserted at 3, and position 3
                    // is then read back below, whether it was just created or already existed.
                    if (!HasAdditionalPsSlot(slots))
                    {
                        var psSlot = SolutionFactory.CreateSlot(PsSlotName);
                        RackHelper.InsertSlot(SolutionGraph, deviceRack, powerSupplySlot.SlotPositionInRack + 1, psSlot);
                    }
                    var additionalPsSlot =
                        SolutionGraph.GetSlot(deviceRack, powerSupplySlot.SlotPositionInRack + 1);
                    var psModule = deviceGraph.GetModule(powerSupplySlot);
                    var additionalPsModule = SolutionGraph.GetModule(additionalPsSlot);
                    // With both PS slots empty there is nothing to mirror, and continue also skips
                    // the subgraph replacement for this device.
                    if (null == psModule && null == additionalPsModule)
                    {
                        continue;
                    }
                    ChangePsSlotAndModule(psModule, additionalPsModule, additionalPsSlot);
                }
                else if (HasAdditionalPsSlot(slots))
                {
                    // The property is not "True" but a second PS slot exists, so it is taken out.
                    RemoveAdditionalSlotAndModule(deviceRack, powerSupplySlot);
                }
                // Also reached when both PS modules already match, so the subgraph is rewritten
                // even without changes.
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
            }
            MarkAsDone<RedundantPowerSupplyModuleAutoRule>();
        }

        /// <summary>
        /// The module in the slot behind the primary PS slot is removed before the slot itself,
        /// which is then dropped from the rack.
        /// </summary>
        private void RemoveAdditionalSlotAndModule(Rack rack, Slot psSlot)
        {
            var additionalPsSlot = SolutionGraph.GetSlot(rack, psSlot.SlotPositionInRack + 1);
            var additionalPsModule = SolutionGraph.GetModule(additionalPsSlot);
            if (null != additionalPsModule)
            {
                SolutionGraph.Remove(additionalPsModule);
            }
            RackHelper.RemoveSlot(SolutionGraph, rack, additionalPsSlot);
        }

        /// <summary>
        /// Mirrors the primary PS module into the second slot. Primary only: a module with the same
        /// Mlfb is created. Second only: it is removed. Both with different Mlfb: the second is
        /// replaced. Both with equal Mlfb: nothing changes. The caller never passes two nulls, so
        /// the last branch always has both modules.
        /// </summary>
        private void ChangePsSlotAndModule(Module psModule, Module additionalPsModule, Slot additionalPsSlot)
        {
            if (null != psModule && null == additionalPsModule)
            {
                SolutionGraph.CreateModule(additionalPsSlot, psModule.Mlfb);
            }
            else if (null == psModule)
            {
                SolutionGraph.Remove(additionalPsModule);
            }
            else if (psModule.Mlfb != additionalPsModule.Mlfb)
            {
                SolutionGraph.Remove(additionalPsModule);
                SolutionGraph.CreateModule(additionalPsSlot, psModule.Mlfb);
            }
        }

        /// <summary>
        /// True when more than one slot is named PS; the count is by name, not by position.
        /// </summary>
        private static bool HasAdditionalPsSlot(List<Slot> slots)
        {
            return (slots.Count(s => s.Name == PsSlotName) > 1);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            if (!FactLocator.Resolve<IRackExistsFact>(this).Any())
            {
                return false;
            }
            return (IterateDevices(d => ("ET200_M" == d.DeviceTypeId)));
        }
    }
}

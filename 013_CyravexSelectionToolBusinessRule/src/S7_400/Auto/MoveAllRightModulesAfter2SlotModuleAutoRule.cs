/*
 * Finds modules on S7_400 racks whose "SlotCount" differs from the number of slots the graph gives
 * them, and makes room by shifting the modules to their right one slot further right.
 * OnDeviceSelected only records each case as a RuleConstraint holding {deviceGraph, device,
 * module, difference}. Then reads these back, moves modules by replugging them in the global
 * solution graph, and replaces each changed device subgraph once. A shortfall larger than one
 * throws a RuleException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.S7_400.Auto
{
    public class MoveAllRightModulesAfter2SlotModuleAutoRule : BaseDeviceAutoRule
    {
        /// <summary>
        /// Returns every plugged module that has any SlotCount value, single-slot ones included;
        /// the caller skips those. Null input yields an empty list.
        /// </summary>
        private IEnumerable<Article> GetPluggedMoreThanOneSlotModules(ISolutionGraph deviceGraph, Device device)
        {
            if (null == deviceGraph || null == device)
                return new List<Article>();

            return DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device)
                .Where(mod => !ProductService.GetArticlePropertyValue(mod.Mlfb, "SlotCount").IsNull)
                .ToList();
        }

        /// <summary>
        /// Walks leftwards from the first free slot right of baseSlot, moving each module into its
        /// right-hand neighbour. Working right to left means each target slot is already empty when
        /// a module is moved into it. Example: base at 3, slots 4 and 5 filled, 6 free: 5 moves to
        /// 6, 4 moves to 5, then the predecessor is 3, so the result is true and slot 4 is free.
        /// The result is false when no free slot exists or the walk ends without meeting baseSlot.
        /// </summary>
        private bool MoveRightModules(Slot baseSlot, ISolutionGraph deviceGraph, ISolutionGraph solutionGraph)
        {
            if (null == baseSlot || null == deviceGraph || null == solutionGraph)
            {
                Logger.Warning("Rule 'MoveAllRightModulesAfter2SlotModuleAutoRule' could not run because the parameters are not fully set.", this);
                return false;
            }

            var firstFreeSlot = SearchNextFreeSlot(baseSlot, deviceGraph);

            if (null == firstFreeSlot)
                return false;

            var previousSlot = SlotHelper.GetPredecessorSlot(deviceGraph, firstFreeSlot);

            //Move to right / one to left
            while (null != previousSlot)
            {
                // The module on baseSlot itself is never moved.
                if (previousSlot == baseSlot)
                    return true;

                var module = SlotHelper.GetModule(deviceGraph, previousSlot);

                if (null != module)
                {
                    var currentSuccessorSlot = SlotHelper.GetSuccessorSlot(deviceGraph, previousSlot);
                    SlotHelper.RePlug(solutionGraph, currentSuccessorSlot, module);
                }

                previousSlot = SlotHelper.GetPredecessorSlot(deviceGraph, previousSlot);
            }
            return false;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            if (null == device)
                return;

            foreach (var mod in GetPluggedMoreThanOneSlotModules(deviceGraph, device))
            {
                // This value is non-null because of the filter in
                // GetPluggedMoreThanOneSlotModules.
                var slotCount = ProductService.GetArticlePropertyValue(mod.Mlfb, "SlotCount").AsInt();
                if (slotCount == 1)
                    continue;

                var currentSlotsForModule = ArticleHelper.GetSlots(deviceGraph, mod).OrderBy(slot => slot.SlotPositionInRack).ToList();
                // Example: SlotCount 2 with one assigned slot gives 1. Any nonzero difference,
                // negative included, is recorded.
                var amountMoreSlots = slotCount - currentSlotsForModule.Count();

                if (amountMoreSlots != 0)
                    WhenResults.Add(new RuleConstraint(new object[] { deviceGraph, device, mod, amountMoreSlots }, this));
            }
        }

        /// <summary>
        /// Returns the first module-free slot to the right of baseSlot, or null when baseSlot is
        /// the last slot or every later slot is occupied.
        /// </summary>
        private Slot SearchNextFreeSlot(Slot baseSlot, ISolutionGraph deviceGraph)
        {
            if (null == baseSlot || null == deviceGraph)
                return null;

            var currentSlot = SlotHelper.GetSuccessorSlot(deviceGraph, baseSlot);

            while (null != currentSlot)
            {
                if (!SlotHelper.HasModule(deviceGraph, currentSlot))
                    return currentSlot;

                currentSlot = SlotHelper.GetSuccessorSlot(deviceGraph, currentSlot);
            }

            return null;
        }

        public override void Then()
        {
            base.Then();

            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            // Each entry is an object[] stored by OnDeviceSelected; entries of any other length
            // are skipped below.
            var currentValues = GetWhenResultObjects<object[]>();

            // The set ensures a device graph with several moved modules is replaced only once.
            HashSet<ISolutionGraph> changedDevices = new HashSet<ISolutionGraph>();

            foreach (var currentValue in currentValues)
            {
                if (currentValue.Length != 4)
                    continue;

                var deviceGraph = currentValue[0] as ISolutionGraph;
                var device = currentValue[1] as Device;
                var mod = currentValue[2] as Article;

                var missingSlots = Convert.ToInt32(currentValue[3]);

                if (null == deviceGraph || null == device || null == mod || missingSlots == 0)
                    continue;

                // Only a one-slot shortfall is handled here.
                if (missingSlots > 1)
                    throw new RuleException(this, "Has not been specified.");

                var baseSlot = ArticleHelper.GetSlot(deviceGraph, mod);

                if (null == baseSlot)
                    continue;

                if (!MoveRightModules(baseSlot, deviceGraph, solutionGraph))
                    continue;

                changedDevices.Add(deviceGraph);
            }

            // Subgraphs are replaced only after all moves for all modules are done.
            foreach (var changedDevice in changedDevices)
            {
                var device = GetDevice(changedDevice);
                RuleHelper.ReplaceDeviceSubGraph(changedDevice, device, this, solutionGraph, FactLocator);
            }

            FactLocator.Insert(new RulePassedFact<MoveAllRightModulesAfter2SlotModuleAutoRule>(), this);
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "S7_400" == d.DeviceTypeId);
        }
    }
}

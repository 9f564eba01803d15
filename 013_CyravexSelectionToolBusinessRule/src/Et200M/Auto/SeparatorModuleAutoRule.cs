/*
 * Puts a separator module in front of ET200_M modules that belong to article group
 * "SeparatorModuleRequired" and have FailsafeType "Sil3", and removes separator modules that no
 * longer sit in front of such a module. The work happens in OnDeviceSelected for the device's
 * first rack. AddSeparatorModule runs first, then CheckSeparatorModule, and both read the device
 * graph and write into the global solution graph. The device subgraph is replaced only if either
 * of them reports a change. Slots with an empty name are treated as removable separator slots,
 * while named slots are kept and can be renumbered.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Collections.Generic;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.Et200M.Auto
{
    /// <summary>
    ///		ET200M|8204
    /// </summary>
    public class SeparatorModuleAutoRule : BaseDeviceAutoRule
    {
        public SeparatorModuleAutoRule()
        {
            RuleType = "Auto";
        }

        private bool AddSeparatorModule(ISolutionGraph deviceGraph, Rack rack,
            ISolutionGraph solutionGraph)
        {
            var changes = false;
            // The modules are ordered by the position of their incoming slot, highest first.
            // First() assumes every plugged module has an incoming slot.
            var separatorModulesList = RackHelper.GetPluggedModules(deviceGraph, rack)
                .Where(m => ProductService.IsMemberOfArticleGroup(m.Mlfb, "SeparatorModuleRequired") 
                    && (m.Properties.GetKeyValue("FailsafeType") as string == "Sil3"))
                .OrderByDescending(mm => ModuleHelper.GetSlotsIncomming(deviceGraph, mm).First().SlotPositionInRack)
                .ToList();
            // If no module needs a separator, the method reports no change.
            if (!separatorModulesList.Any())
            {
                return changes;
            }
            foreach (var mod in separatorModulesList)
            {
                var currentSlot = ModuleHelper.GetSlotsIncomming(deviceGraph, mod).First();
                var predSlot = deviceGraph.GetPredecessorSlot(currentSlot);
                if (null != predSlot)
                {
                    var predArt = SlotHelper.GetParentArticle(deviceGraph, predSlot);
                    if (null != predArt)
                    {
                        // True if another qualifying module sits at a lower position. For example,
                        // with qualifying modules at positions 5 and 3, this is true for 5 and
                        // false for 3.
                        var hasAdditionalSeparator = separatorModulesList
                            .Any(m => ModuleHelper.GetSlotsIncomming(deviceGraph, m).First().SlotPositionInRack < currentSlot.SlotPositionInRack);
                        // The predecessor already holds a separator. It is removed, together with
                        // its slot if that slot is unnamed, only when a lower qualifying module
                        // exists; otherwise it is kept. In neither case is a new separator added.
                        if (ProductService.IsMemberOfArticleGroup(predArt.Mlfb, "SeparatorModule"))
                        {
                            if (hasAdditionalSeparator)
                            {
                                solutionGraph.Remove(predArt);
                                if (string.IsNullOrEmpty(predSlot.Name))
                                {
                                    RackHelper.RemoveSlot(solutionGraph, rack, predSlot);
                                }
                            }
                            continue;
                        }
                        // Together with the branch above, only the lowest qualifying module gets a
                        // new separator when its predecessor holds an article. A module with no
                        // predecessor slot, or with no article in that slot, falls through and
                        // always gets one.
                        if (hasAdditionalSeparator)
                        {
                            continue;
                        }
                    }
                }
                var separatorSlot = new Slot();
                // A new unnamed slot is inserted at the module's own position, which places it in
                // front of the module. An unnamed predecessor slot is reused instead.
                if (null == predSlot || !string.IsNullOrEmpty(predSlot.Name))
                {
                    RackHelper.InsertSlot(solutionGraph, rack, currentSlot.SlotPositionInRack, separatorSlot);
                }
                else
                {
                    separatorSlot = predSlot; 
                }
                InsertSeparatorModuleInSlot(solutionGraph, separatorSlot);
                changes = true;
            }
            return changes;
        }

        /// <summary>
        /// Goes through each plugged separator module. It removes the module, and its slot if
        /// unnamed, when there is no successor slot, the successor slot is empty, or the successor
        /// module is not a qualifying Sil3 module. Otherwise it adjusts slot names.
        /// </summary>
        private bool CheckSeparatorModule(ISolutionGraph deviceGraph, Rack rack,
            ISolutionGraph solutionGraph)
        {
            var changes = false;
            var modulesList = RackHelper.GetPluggedModules(deviceGraph, rack).Where(m => ProductService.IsMemberOfArticleGroup(m.Mlfb, "SeparatorModule"));
            foreach (var mod in modulesList)
            {
                var separatorSlot = ModuleHelper.GetSlotsIncomming(deviceGraph, mod).FirstOrDefault();
                if (null == separatorSlot)
                {
                    continue;
                }
                var succSlot = SlotHelper.GetSuccessorSlot(deviceGraph, separatorSlot);
                if (null == succSlot)
                {
                    solutionGraph.Remove(mod);
                    if (string.IsNullOrEmpty(separatorSlot.Name))
                    {
                        RackHelper.RemoveSlot(solutionGraph, rack, separatorSlot);
                    }
                    changes = true;
                    continue;
                }
                var succMod = deviceGraph.GetModule(succSlot);
                if (null == succMod)
                {
                    solutionGraph.Remove(mod);
                    if (string.IsNullOrEmpty(separatorSlot.Name))
                    {
                        RackHelper.RemoveSlot(solutionGraph, rack, separatorSlot);
                    }
                    changes = true;
                    continue;
                }
                if (!ProductService.IsMemberOfArticleGroup(succMod.Mlfb, "SeparatorModuleRequired") 
                    || !(succMod.Properties.GetKeyValue("FailsafeType") as string == "Sil3"))
                {
                    solutionGraph.Remove(mod);
                    if (string.IsNullOrEmpty(separatorSlot.Name))
                    {
                        RackHelper.RemoveSlot(solutionGraph, rack, separatorSlot);
                    }
                    changes = true;
                    continue;
                }
                // A missing predecessor slot leaves the separator and its names as they are.
                var predBusAdapterGroup = deviceGraph.GetPredecessorSlot(separatorSlot);
                if(null == predBusAdapterGroup)
                {
                    continue;
                }
                // Checks whether the slot in front of the separator holds a bus unit from the
                // GetBusUnitsForTwo40MmModules list.
                bool isBusAdapterGroup = SlotHelper.GetArticles(deviceGraph, predBusAdapterGroup, false).Any(art => Cyravex.Business.SelectionTool.Model.Mlfbs.Et200M.ActivBusModules.GetBusUnitsForTwo40MmModules.Contains(art.Mlfb));
                if (isBusAdapterGroup)
                {
                    // The names are parsed as decimal integers, and int.Parse throws
                    // FormatException otherwise. For example, a predecessor named "4" gives a new
                    // slot "5", inserted at the separator's position.
                    var slotName = int.Parse(predBusAdapterGroup.Name) + 1;
                    var separatorSlotAfterLastBusAdapterGroup = new Slot { Name = string.Format("{0:d}", slotName) };
                    RackHelper.InsertSlot(solutionGraph, rack, separatorSlot.SlotPositionInRack, separatorSlotAfterLastBusAdapterGroup);

                    // Positions come from the device graph and are sorted ascending. A named later
                    // slot is raised by one, so "5" becomes "6", and an unnamed one takes its
                    // predecessor's number plus one.
                    var slotsAfterTheSeparatorSlot = RackHelper.GetSlots(deviceGraph, rack, sl => sl.SlotPositionInRack > separatorSlot.SlotPositionInRack).OrderBy(sl=> sl.SlotPositionInRack).ToList();
                    foreach (var sl in slotsAfterTheSeparatorSlot)
                    {
                        if (!string.IsNullOrEmpty(sl.Name))
                        {
                            var slotId = int.Parse(sl.Name) + 1;
                            sl.Name = string.Format("{0:d}", slotId);
                            continue;
                        }
                        var predBusAdapter = deviceGraph.GetPredecessorSlot(sl);
                        var busAdapterId = int.Parse(predBusAdapter.Name) + 1;
                        sl.Name = string.Format("{0:d}", busAdapterId);
                        separatorSlot.Name = string.Empty;
                    }
                    changes = true;
                }
                // Moves a separator slot's name to an unnamed successor. For example, separator
                // "3" with successor "" becomes separator "" with successor "3", so the number
                // follows the module behind it.
                if (string.IsNullOrEmpty(separatorSlot.Name) || !string.IsNullOrEmpty(succSlot.Name))
                {
                    continue;
                }
                succSlot.Name = separatorSlot.Name;
                separatorSlot.Name = string.Empty;
                changes = true;
            }
            return changes;
        }
       
        /// <summary>
        /// Adds an ordered separator module with a fixed article number to the slot. It also
        /// attaches an accessory flagged CreatedByAutoRule = "True".
        /// </summary>
        private void InsertSeparatorModuleInSlot(ISolutionGraph solutionGraph, Slot separatorSlot)
        {
            var separatorModule = new Module("6ES7195-7KF00-0XA0") {IsOrder = true};
            SlotHelper.AddArticle(solutionGraph, separatorSlot, separatorModule);
            var busConnectorAccessory = SolutionFactory.CreateAccessory("6ES7195-7HG00-0XA0");
            busConnectorAccessory.Properties.Add("CreatedByAutoRule", bool.TrueString);
            solutionGraph.AddAccessory(separatorModule, busConnectorAccessory);
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            var device = GetDevice(deviceGraph);
            var deviceRack = deviceGraph.GetRacks(device).FirstOrDefault();
            if (null == deviceRack)
            {
                return;
            }
            // Both results are stored first, so CheckSeparatorModule runs even when
            // AddSeparatorModule already changed something.
            var changesByAddSeparatorModule = AddSeparatorModule(deviceGraph, deviceRack, solutionGraph);
            var changesByCheckSeparatorModule = CheckSeparatorModule(deviceGraph, deviceRack, solutionGraph);
            if (changesByAddSeparatorModule || changesByCheckSeparatorModule)
            {
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
            }
        }

        public override void Then()
        {
            base.Then();
            // Then() does no graph work itself and only records that the rule passed.
            FactLocator.Insert(new RulePassedFact<SeparatorModuleAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            return (IterateDevices(d => ("ET200_M" == d.DeviceTypeId)));
        }
    }
}

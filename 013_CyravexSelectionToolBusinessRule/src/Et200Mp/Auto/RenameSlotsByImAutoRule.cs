/*
 * Renumbers the slots of an ET200_MP device's first rack according to whether its interface module
 * is a Profinet or a Profibus article. OnDeviceSelected finds the interface-module slot and main
 * module and checks that the article fits the device type. It reads the article groups and records
 * graph, device, IM slot and communication type only when the IM slot does not already carry the
 * expected name. Then renames the slots from the IM slot onwards and replaces the device subgraph
 * from the global graph. The rule waits for ChangeSlotCountByImAutoRule and always inserts its own
 * passed fact.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Et200Mp.Auto
{
    public class RenameSlotsByImAutoRule : BaseDeviceAutoRule
    {
        /// <summary>
        /// Each constant is the name the IM slot has after renaming, and it is the first name the
        /// matching rename method writes.
        /// </summary>
        private const string ProfibusImSlotName = "2";
        private const string ProfinetImSlotName = "1";

        public RenameSlotsByImAutoRule()
        {
            RuleType = "Auto";
        }

        /// <summary>
        /// Renaming is needed only when the IM slot's current name differs from the expected one.
        /// For example, a Profinet IM in a slot named "2" needs renaming. Any other communication
        /// type throws.
        /// </summary>
        private bool MustRenameSlots(Slot imSlot, string networkCommunicationType)
        {
            switch (networkCommunicationType)
            {
                case "Profinet":
                    return imSlot.Name != ProfinetImSlotName;
                case "Profibus":
                    return imSlot.Name != ProfibusImSlotName;
                default:
                    throw new RuleException(this, $"Unkown type of 'networkCommunicationType' ({networkCommunicationType})");
            }
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (device == null)
            {
                return;
            }
            Module mainModule;
            // GetInterfaceModuleSlot also returns the main module through the out parameter. Only
            // that module is checked for null here.
            var imSlot = SolutionProductHelper.GetInterfaceModuleSlot(deviceGraph, ProductService, device, out mainModule);
            if (mainModule == null)
            {
                return;
            }
            // The device is skipped when the device types listed for the module's article do not
            // include this device's type id.
            if (ProductService.GetDeviceTypesForArticle(mainModule.Mlfb, EditionsFilterMode.None).Select(dt=>dt.Name).Contains(device.DeviceTypeId) == false)
            {
                return;
            }
            var groupNames = ProductService.GetArticleGroupNames(mainModule.Mlfb).ToList();
            if (groupNames == null)
            {
                throw new RuleException(this, $"article '{mainModule.Mlfb}' has no article groups");
            }
            // Profinet is checked first, so an article in both groups is treated as Profinet. An
            // article in neither group throws.
            if (groupNames.Contains("Profinet"))
            {
                if (MustRenameSlots(imSlot, "Profinet") == false)
                {
                    return;
                }
                WhenResults.Add(new RuleConstraint(new object[]{deviceGraph, device, imSlot, "Profinet"}, this));
            }
            else if (groupNames.Contains("Profibus"))
            {
                if (MustRenameSlots(imSlot, "Profibus") == false)
                {
                    return;
                }
                WhenResults.Add(new RuleConstraint(new object[]{deviceGraph, device, imSlot, "Profibus"}, this));
            }
            else
            {
                throw new RuleException(this, $"article '{mainModule.Mlfb}' is not in article groups 'Profibus' or 'Profinet'");
            }
        }

        public override void Then()
        {
            base.Then();
            var whenResults = GetWhenResultObjects<object[]>().ToList();
            // The passed fact is still inserted when there is nothing to rename, so dependent
            // rules are not blocked.
            if (whenResults.Any() == false)
            {
                FactLocator.Insert(new RulePassedFact<RenameSlotsByImAutoRule>(), this);
                return;
            }
            var originalSolutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            foreach (var typedObject in whenResults)
            {
                // The values are picked by type rather than by position, so the array order does
                // not matter here.
                var deviceGraph = typedObject.OfType<ISolutionGraph>().FirstOrDefault();
                var device = typedObject.OfType<Device>().FirstOrDefault();
                var imSlot = typedObject.OfType<Slot>().FirstOrDefault();
                var networkCommunicationType = typedObject.OfType<string>().FirstOrDefault();
                if (deviceGraph == null || device == null || imSlot == null || String.IsNullOrEmpty(networkCommunicationType))
                {
                    continue;
                }
                RenameSlots(originalSolutionGraph, deviceGraph, device, imSlot, networkCommunicationType);
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, originalSolutionGraph, FactLocator);
            }
            FactLocator.Insert(new RulePassedFact<RenameSlotsByImAutoRule>(), this);
        }

        private void RenameSlots(ISolutionGraph originalSolutionGraph, ISolutionGraph deviceGraph, Device device, Slot imSlot, string communicationType)
        {
            if (originalSolutionGraph == null || deviceGraph == null || device == null || imSlot == null || string.IsNullOrEmpty(communicationType))
            {
                return;
            }
            // Only the device's first rack is renamed.
            var rack = DeviceHelper.GetRacks(deviceGraph, device, false).FirstOrDefault();
            if (rack == null)
            {
                return;
            }
            // This includes the IM slot itself and every slot at a higher position. New names are
            // handed out in the order GetSlots yields the slots.
            var rightSlots = deviceGraph.GetSlots(rack).Where(slot => slot.SlotPositionInRack >= imSlot.SlotPositionInRack);
            switch (communicationType)
            {
                case "Profinet":
                    RenameSlotsProfinet(rightSlots);
                    return;
                case "Profibus":
                    RenameSlotsProfibus(rightSlots);
                    return;
                default:
                    throw new RuleException(this, $"Unkown type of 'networkCommunicationType' ({communicationType})");
            }
        }

        /// <summary>
        /// The names run on without a gap. Count goes 0, 1, 2 and gives "2", "3", "4", then jumps
        /// to 4 and is incremented to 5. The default case then continues with "5", "6", and so on.
        /// For example, five slots get "2", "3", "4", "5", "6".
        /// </summary>
        private void RenameSlotsProfibus(IEnumerable<Slot> rightSlots)
        {
            var count = 0;
            foreach (var slot in rightSlots)
            {
                switch (count)
                {
                    case 0:
                        slot.Name = "2";
                        break;
                    case 1:
                        slot.Name = "3";
                        break;
                    case 2:
                        slot.Name = "4";
                        count = 4;
                        break;
                    default:
                        slot.Name = count.ToString(CultureInfo.InvariantCulture);
                        break;
                }
                count++;
            }
        }

        private void RenameSlotsProfinet(IEnumerable<Slot> rightSlots)
        {
            // Count is incremented before use, so names start at "1". For example, three slots get
            // "1", "2", "3".
            var count = 0;
            foreach (var slot in rightSlots)
            {
                count++;
                slot.Name = count.ToString(CultureInfo.InvariantCulture);
            }
        }

        public override bool When()
        {
            if (base.When() == false)
            {
                return false;
            }
            // This waits for the ChangeSlotCountByImAutoRule passed fact, so renaming sees the
            // final slot count.
            if (FactLocator.Resolve<IRulePassedFact<ChangeSlotCountByImAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }
            return IterateDevices(d => "ET200_MP" == d.DeviceTypeId);
        }
    }
}

/*
 * Adds or removes a second interface module slot on ET200_M racks, depending on the device's
 * "RedundantInterfacemodule" property. It also registers a rule that marks the Simatic Siplus
 * catalog step as passed. In the auto rule, When checks that a rack fact exists and that an
 * ET200_M device is present. OnDeviceSelected then queues each matching device graph as a
 * when-result. Then walks those graphs and, per rack, keeps or creates an extra slot named like
 * the IM slot right after it, mirroring the primary module into it. Finally it writes the changed
 * device subgraph back into the global graph.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;

namespace Cyravex.SelectionTool.Business.Rules.Et200M.Auto
{
    public class RedundantInterfaceModuleAutoRule : BaseDeviceAutoRule
    {
        /// <summary>
        /// Slot name shared by the primary interface module slot and its redundant twin; a rack is
        /// treated as redundant when more than one slot carries this name.
        /// </summary>
        public const string ImSlotName = "2";

        public RedundantInterfaceModuleAutoRule()
        {
            this.RuleType = "Auto";
        }

        /// <summary>
        /// Plugs a module with the same Mlfb as the primary IM into the additional slot; it is
        /// flagged for ordering only when that Mlfb is not in InterfaceRedundanzBundles.
        /// </summary>
        private void AddIm(Article psModule, Slot additionalPsSlot)
        {
            var isPowerSupplyRedundancyBundles = Cyravex.Business.SelectionTool.Model.Mlfbs.Et200M.InterfaceRedundanzBundles.Contains(psModule.Mlfb);

            var addModule = this.SolutionGraph.CreateModule(additionalPsSlot, psModule.Mlfb);
            addModule.IsOrder = !isPowerSupplyRedundancyBundles;
        }

        /// <summary>
        /// Brings the additional slot in line with the primary IM: fills an empty additional slot,
        /// clears it when the primary slot is empty, and swaps the module when the Mlfbs differ.
        /// Equal Mlfbs leave it untouched, and the caller skips the case where both slots are
        /// empty.
        /// </summary>
        private void ChangeImSlotAndModule(Article psModule, Article additionalPsModule, Slot additionalPsSlot)
        {
            if (psModule != null && additionalPsModule == null)
            {
                this.AddIm(psModule, additionalPsSlot);
            }
            else if (psModule == null)
            {
                this.SolutionGraph.Remove(additionalPsModule);
            }
            else if (psModule.Mlfb != additionalPsModule.Mlfb)
            {
                this.SolutionGraph.Remove(additionalPsModule);
                this.AddIm(psModule, additionalPsSlot);
            }
        }

        /// <summary>
        /// Returns true only when a module exists and its membership in the "Redundant" group
        /// equals shouldBeRedundant, marking the rule done in that case. Example: shouldBeRedundant
        /// false with a non-redundant IM gives true, so Then stops.
        /// </summary>
        private bool CheckModuleForRedundancy(Article im, bool shouldBeRedundant)
        {
            if (im == null)
            {
                return false;
            }

            var isRedundant = this.ProductService.IsMemberOfArticleGroup(im.Mlfb, "Redundant");
            if (isRedundant != shouldBeRedundant)
            {
                return false;
            }

            this.MarkAsDone<RedundantInterfaceModuleAutoRule>();

            return true;
        }

        private static bool HasAdditionalImSlot(IEnumerable<Slot> slots)
        {
            return slots.Count(s => s.Name == ImSlotName) > 1;
        }

        /// <summary>
        /// The new slot goes directly after the primary IM slot, at its position plus one, which is
        /// where Then and RemoveAdditionalSlotAndModule look for it.
        /// </summary>
        private void InsertNewSlot(Rack rack, Slot imSlot)
        {
            var newImSlot = SolutionFactory.CreateSlot(ImSlotName);
            RackHelper.InsertSlot(this.SolutionGraph, rack, imSlot.SlotPositionInRack + 1, newImSlot, false);
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            this.WhenResults.Add(new RuleConstraintViolation { Object = deviceGraph, Rule = this });
        }

        /// <summary>
        /// Relies on the additional IM slot sitting at the primary slot's position plus one; it
        /// unplugs any module there before removing the slot itself.
        /// </summary>
        private void RemoveAdditionalSlotAndModule(Rack rack, Slot imSlot)
        {
            var additionalImSlot = RackHelper.GetSlot(this.SolutionGraph, rack, imSlot.SlotPositionInRack + 1);
            var additionalImModule = SlotHelper.GetModule(this.SolutionGraph, additionalImSlot);
            if (additionalImModule != null)
            {
                this.SolutionGraph.Remove(additionalImModule);
            }

            RackHelper.RemoveSlot(this.SolutionGraph, rack, additionalImSlot);
        }

        public override void Then()
        {
            base.Then();

            // Device graphs queued by OnDeviceSelected; the global graph is needed to write
            // changes back.
            var whenResults = this.GetWhenResultObjects<ISolutionGraph>();
            var graph = this.FactLocator.ResolveGlobal<ISolutionGraph>();

            foreach (var deviceGraph in whenResults)
            {
                var device = GetDevice(deviceGraph);
                if (null == device)
                {
                    throw new RuleException(this, "missing device");
                }
                var rack = DeviceHelper.GetRacks(deviceGraph, device, false).FirstOrDefault();
                if (null == rack)
                {
                    continue;
                }

                var hasRedundantInterfaceModule = GraphPropertiesHelper.GetStringPropery(device, "RedundantInterfacemodule");
                var slots = RackHelper.GetSlots(deviceGraph, rack).ToList();
                // The first slot named ImSlotName is taken as the primary IM slot, so an inserted
                // twin after it never becomes the primary.
                var imSlot = slots.FirstOrDefault(s => s.Name == ImSlotName);
                if (imSlot == null)
                {
                    // Only evaluate interface modules.
                    continue;
                }

                if (hasRedundantInterfaceModule == bool.TrueString)
                {
                    var im = SlotHelper.GetModule(this.SolutionGraph, imSlot);
                    var dontCreateRedundancy = this.CheckModuleForRedundancy(im, false);
                    // Returning here ends the whole loop, so later device graphs are not
                    // processed; CheckModuleForRedundancy has already marked the rule done.
                    if (dontCreateRedundancy)
                    {
                        return;
                    }

                    if (!HasAdditionalImSlot(slots))
                    {
                        this.InsertNewSlot(rack, imSlot);
                    }

                    var additionalImSlot = RackHelper.GetSlot(this.SolutionGraph, rack, imSlot.SlotPositionInRack + 1);
                    // The primary module is read from the device graph while the additional one is
                    // read from the solution graph, where InsertNewSlot placed the slot.
                    var im1 = SlotHelper.GetModule(deviceGraph, imSlot);
                    var addIm = SlotHelper.GetModule(this.SolutionGraph, additionalImSlot);

                    if (im1 == null && addIm == null)
                    {
                        continue;
                    }

                    this.ChangeImSlotAndModule(im1, addIm, additionalImSlot);
                }
                else
                {
                    var im = SlotHelper.GetModule(this.SolutionGraph, imSlot);
                    var dontRemoveRedundancy = this.CheckModuleForRedundancy(im, true);
                    // A redundant module in the IM slot keeps the redundancy even though the
                    // property is not "True", and again the loop ends.
                    if (dontRemoveRedundancy)
                    {
                        return;
                    }

                    if (HasAdditionalImSlot(slots))
                    {
                        this.RemoveAdditionalSlotAndModule(rack, imSlot);
                    }
                }

                // Runs for every rack that was not skipped, including those where no slot change
                // was needed.
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, graph, this.FactLocator);
            }

            this.MarkAsDone<RedundantInterfaceModuleAutoRule>();
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            if (!this.FactLocator.Resolve<IRackExistsFact>(this).Any())
            {
                return false;
            }

            // Only ET200_M devices are selected; their graphs reach OnDeviceSelected.
            return IterateDevices(d => "ET200_M" == d.DeviceTypeId);
        }
    }

    public class SetSimaticSiplusCatalogRule : BaseSetSimaticSiplusCatalogRule
    {
        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_M" == d.DeviceTypeId);
        }

        public override void Then()
        {
            base.Then();

            // Records a passed fact for this rule after the base catalog logic has run.
            this.FactLocator.Insert(new RulePassedFact<SetSimaticSiplusCatalogRule>(), this);
        }
    }
}

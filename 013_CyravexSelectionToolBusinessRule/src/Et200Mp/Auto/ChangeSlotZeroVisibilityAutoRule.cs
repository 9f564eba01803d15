/*
 * Shows or hides the slot before the interface module of an ET200_MP device, depending on whether
 * the plugged module is in the Profibus or the Profinet group. When runs only after
 * RenameSlotsByImAutoRule has recorded its passed fact. OnDeviceSelected then queues a constraint
 * that holds the device graph, the device, the slot and the target visibility. Then applies each
 * queued visibility, replaces the device subgraph and records its own passed fact.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Et200Mp.Auto
{
    public class ChangeSlotZeroVisibilityAutoRule : BaseDeviceAutoRule
    {
        #region Ctor

        public ChangeSlotZeroVisibilityAutoRule()
        {
            RuleType = "Auto";
        }

        #endregion

        #region Methods

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            if (deviceGraph == null) { throw new ArgumentNullException("deviceGraph"); }

            var device = GetDevice(deviceGraph);

            if (null == device)
            {
                return;
            }

            Module pluggedIm;

            // Returns the slot that holds the interface module and sets pluggedIm; a null slot
            // ends the check for this device.
            var interfaceModuleSlot = SolutionProductHelper.GetInterfaceModuleSlot(deviceGraph, ProductService, device, out pluggedIm);

            if (null == interfaceModuleSlot)
            {
                return;
            }

            var articleGroupNames = ProductService.GetArticleGroupNames(pluggedIm.Mlfb);
            if (articleGroupNames == null)
            {
                throw new RuleException(this, string.Format("article '{0}' has no article groups", pluggedIm.Mlfb));
            }


            var slot0 = SlotHelper.GetPredecessorSlot(deviceGraph, interfaceModuleSlot, true);
            if (null == slot0)
            {
                // A missing predecessor slot is logged as a warning and skipped instead of failing
                // the rule.
                Logger.Warning(new RuleException(this, string.Format("a predecessor slot can not be found. (IM-Slot-Name:'{0}', IM-Slot-Position:'{1}'", interfaceModuleSlot.Name, interfaceModuleSlot.SlotPositionInRack)), this);
                return;
            }

            var articleGroups = articleGroupNames as string[] ?? articleGroupNames.ToArray();

            // Profibus: an empty, visible slot 0 is queued to be hidden, while a slot that holds a
            // module stays visible.
            if (articleGroups.Contains("Profibus") && !SlotHelper.HasModule(deviceGraph, slot0) && slot0.Visible)
            {
                WhenResults.Add(new RuleConstraint(new object[] { deviceGraph, device, slot0, false }, this));
            }

            // Profinet: a hidden slot 0 is queued to be shown. A module in both groups can queue
            // both entries, and they are applied in order.
            if (articleGroups.Contains("Profinet") && !slot0.Visible)
            {
                WhenResults.Add(new RuleConstraint(new object[] { deviceGraph, device, slot0, true }, this));
            }
        }

        public override void Then()
        {
            base.Then();

            var changedGraphs = GetWhenResultObjects<object[]>().ToList();

            // With no queued changes, the passed fact is still inserted so that the rule counts as
            // passed.
            if (!changedGraphs.Any())
            {
                FactLocator.Insert(new RulePassedFact<ChangeSlotZeroVisibilityAutoRule>(), this);
                return;
            }

            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();

            foreach (var changedGraph in changedGraphs)
            {
                var deviceGraph = changedGraph.OfType<ISolutionGraph>().FirstOrDefault();
                var device = changedGraph.OfType<Device>().FirstOrDefault();
                var slot = changedGraph.OfType<Slot>().FirstOrDefault();
                // OfType<bool> picks the boxed flag; an entry without a bool would default to
                // false and hide the slot.
                var visible = changedGraph.OfType<bool>().FirstOrDefault();

                if (null == slot)
                {
                    continue;
                }

                slot.Visible = visible;
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
            }

            FactLocator.Insert(new RulePassedFact<ChangeSlotZeroVisibilityAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            var renameSlotsByImRuleHasPassed = FactLocator.Resolve<IRulePassedFact<RenameSlotsByImAutoRule>>(this).FirstOrDefault();

            if (null == renameSlotsByImRuleHasPassed)
            {
                return false;
            }

            return IterateDevices(d => "ET200_MP" == d.DeviceTypeId);
        }

        #endregion
    }
}

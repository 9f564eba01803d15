/*
 * Moves each module of the DpMasterInterface article group on an ET200_S device from its named
 * slot into a new slot inserted at the same rack position. Each device graph and its device travel
 * from OnDeviceSelected to Then as one two-element array constraint. In Then, the slot insertion
 * and replug happen in the global solution graph, and the device subgraph is replaced when
 * something moved. When requires a rack-exists fact and an ET200_S device, and a RulePassedFact is
 * inserted at the end of Then.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;

using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Facts;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ET200S.Auto
{
    public class DpMasterInterfaceNewSlotAutoRule : BaseDeviceAutoRule
    {
        #region Constructors

        public DpMasterInterfaceNewSlotAutoRule()
            : base()
        {
            RuleType = "Auto";
        }

        #endregion

        #region Methods

        /// <summary>
        /// Finds the rack that holds the old slot and inserts a new Slot at the old slot's
        /// position; no name is set on the new slot here.
        /// </summary>
        private Slot CreateSlot(Slot psSlot, ISolutionGraph solutionGraph)
        {
            var rack    = solutionGraph.GetRack(psSlot);
            var newSlot = new Slot();

            solutionGraph.InsertSlot(rack, psSlot.SlotPositionInRack, newSlot, false);

            return newSlot;
        }

        #endregion

        #region Overrides

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            // A null device adds no constraint.
            if (null == device) return;

            WhenResults.Add(new RuleConstraint(new object[] { deviceGraph, device }, this));
        }

        public override void Then()
        {
            base.Then();

            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();

            foreach (var whenResult in GetWhenResultObjects<object[]>())
            {
                // Skips any result that is not shaped as a graph followed by a device.
                if (whenResult.Length != 2) continue;

                var deviceGraph = whenResult[0] as ISolutionGraph;
                var device      = whenResult[1] as Device;

                if (deviceGraph == null || null == device) continue;

                // Declared per pair, so moves on one device do not trigger a subgraph replacement
                // for another device.
                var changed = false;

                // The list is built in full before any slot is inserted or any module is
                // replugged.
                foreach (var dpMasterInterface in device.GetPluggedModulesInRacksByArticleGroup(Properties.ArticleGroups.DpMasterInterface, deviceGraph, ProductService).ToList())
                {
                    var slot = deviceGraph.GetSlot(dpMasterInterface);

                    // Only interfaces sitting in a slot with a non-empty name are moved.
                    if (string.IsNullOrEmpty(slot.Name)) continue;

                    var newSlot = CreateSlot(slot, solutionGraph);

                    // Plugs the interface into the new slot, taking it out of the named one.
                    solutionGraph.RePlug(newSlot, dpMasterInterface);

                    changed = true;
                }

                if (changed)
                {
                    // The complete device graph will be replaced by the new neighbour (current state).
                    RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
                }
            }

            FactLocator.Insert(new RulePassedFact<DpMasterInterfaceNewSlotAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When()) return false;

            // Without any rack-exists fact the rule does not fire.
            var rackExistsFact = FactLocator.Resolve<IRackExistsFact>(this).Any();
            if (!rackExistsFact) return false;

            return IterateDevices(d => "ET200_S" == d.DeviceTypeId);
        }

        #endregion
    }
}

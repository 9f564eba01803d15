/*
 * Gives every LOGO device graph that has no rack a new central rack with slots. Then creates the
 * rack with a fixed article, order quantity 0 and "RackLength" set to "Auto", which
 * MustChangedRackLengthAutoRule later resolves to a concrete rack. It then adds one slot per
 * catalog slot type in slot position order and writes the subgraph back. RackExistsFact and a
 * passed fact are inserted afterwards, whether or not a rack was created.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;
using System;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO.Auto
{
    /// <summary>
    /// Regel NotExistsRackAutoRule
    /// </summary>
    public class NotExistsRackAutoRule : BaseDeviceAutoRule
    {
        /// <summary>
        /// Standardanzahl der Steckplätze einer LOGO
        /// </summary>
        public const int DefaultLogoSlotQuantity = 12;

        #region Constructor

        /// <summary>
        /// Konstruktor
        /// </summary>
        public NotExistsRackAutoRule()
        {
            RuleType = "Auto";
        }

        #endregion

        #region Methods

        private static Rack CreateNewRack(ISolutionGraph solutionGraph, Device device)
        {
            var rack = solutionGraph.CreateRack(device, "6ES5710-8MA11");
            // With 0, this rack is proposed with an order quantity of zero.
            rack.ProposedOrderQuantity = 0;
            rack.RackType = "Central";
            // "Auto" lets MustChangedRackLengthAutoRule pick the shortest rack that fits the
            // modules.
            rack.Properties.Add("RackLength", "Auto");
            return rack;


        }

        /// <summary>
        /// Methode um mehrfach Constraints zu sammeln
        /// </summary>
        /// <param name="deviceGraph"></param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            // The whole device graph is stored; Then reads it back through
            // GetWhenResultObjects<ISolutionGraph>.
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        /// <summary>
        /// Fehlende Racks anlegen und Fakten eintragen
        /// </summary>
        public override void Then()
        {
            base.Then();

            ISolutionGraph solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            if (solutionGraph == null)
                throw new NullReferenceException("solutionGraph");

            foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                var device = GetDevice(deviceGraph);
                // A rack is created only when the device has none; devices that already have a
                // rack are left unchanged.
                if (!deviceGraph.GetRacks(device).ToList().Any())
                {
                    var rack = CreateNewRack(solutionGraph, device);
                    // The return value is not used. If the catalog has no slot types, the rack
                    // stays without slots.
                    CreateSlots(solutionGraph, device.DeviceTypeId, rack);
                    // The new rack is built in the global graph and copied back into the device
                    // subgraph here.
                    RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
                }
            }
            // Inserted whether or not any rack was created.
            FactLocator.Insert(new RackExistsFact(), this);
            FactLocator.Insert(new RulePassedFact<NotExistsRackAutoRule>(), this);
        }

        /// <summary>
        /// Returns true when at least one slot was added, false when the catalog lists no slot
        /// types.
        /// </summary>
        private bool CreateSlots(ISolutionGraph solutionGraph, string deviceTypeId, Rack rack)
        {
            // Sorting by SlotPositionInRack makes AddSlot append the slots in position order.
            var slotTypes = ProductService.GetSlotTypes(rack.Mlfb, deviceTypeId, rack.RackType).OrderBy(item => item.SlotPositionInRack);
            bool slotAdded = false;
            foreach (var slotType in slotTypes)
            {
                var slot = SolutionFactory.CreateSlot(slotType);
                RackHelper.AddSlot(solutionGraph, rack, slot);
                slotAdded = true;
            }
            return slotAdded;
        }

        /// <summary>
        /// Regel auslösen wenn im Projekt das Device LOGO existiert
        /// </summary>
        public override bool When()
        {
            if (!base.When())
                return false;
            // Selects devices whose DeviceTypeId equals "LOGO" exactly.
            return IterateDevices(d => "LOGO" == d.DeviceTypeId);
        }
        #endregion
    }
}

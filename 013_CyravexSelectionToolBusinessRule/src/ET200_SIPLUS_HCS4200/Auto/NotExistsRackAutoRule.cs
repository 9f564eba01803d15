/*
 * Creates a central rack for each HCS4200 device that has none, so that later rules have a rack to
 * fill. OnDeviceSelected records every device graph it receives. Then resolves the global solution
 * graph and builds a rack with the first rack article for the device type. RuleHelper then sets up
 * the rack's slots, and the device subgraph is replaced only when that reports a change. Then
 * finishes by inserting RackExistsFact and this rule's passed fact, whether or not a rack was
 * made.
 */
namespace Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200.Auto
{
    using System;
    using System.Linq;

    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.SelectionTool.Business.Rules.Base;
    using Cyravex.Rule;
    using Cyravex.SelectionTool.Business.Rules.Facts;
    using Cyravex.Rule.Fact;
    using Cyravex.Business.SelectionTool.Helper;

    public class NotExistsRackAutoRule : PureBaseDeviceRule
    {
        /// <summary>
        /// Uses the first rack article listed for the device type; if there is none, mlfbTypId is
        /// null and is passed to CreateRack unchanged. The rack is marked Central with an order
        /// quantity of 1 and RackLength "Auto".
        /// </summary>
        private Cyravex.Business.SelectionTool.Model.Rack CreateNewRack(ISolutionGraph solutionGraph, Device device)
        {
            string mlfbTypId = Mlfbs.GetRacksForDeviceType(device.DeviceTypeId, ProductService).FirstOrDefault();            
            var newRack = solutionGraph.CreateRack(device, mlfbTypId);
            newRack.RackType = "Central";
            newRack.ProposedOrderQuantity = 1;
            newRack.Properties.Add("RackLength", "Auto");

            return newRack;
        }

        public NotExistsRackAutoRule()
        {
            RuleType = "Auto";        
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            // No checks happen here; whether a device already has racks is decided in Then.
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        public override void Then()
        {
            base.Then();
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();

            if (solutionGraph == null)
            {
                // A missing global graph aborts the whole rule with an exception instead of
                // skipping devices.
                throw new NullReferenceException("solutionGraph");
            }

            foreach (var deviceGraph in this.GetWhenResultObjects<ISolutionGraph>())
            {
                var device = GetDevice(deviceGraph);

                // Racks are read from the device graph, while the new rack is created in the
                // global graph.
                var racks = deviceGraph.GetRacks(device).ToList();

                //create new rack, if there isn't any central rack
                if (!racks.Any())
                {
                    Cyravex.Business.SelectionTool.Model.Rack newRack = CreateNewRack(solutionGraph, device);

                    bool isChanged;
                    // If slot setup reports no change, ReplaceDeviceSubGraph is not called for
                    // this device.
                    RuleHelper.SetAndChangeSlots(ProductService, solutionGraph, device, newRack, out isChanged);

                    if (isChanged)
                    {
                        RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
                    }
                }
            }

            // Both facts are inserted even when no device needed a rack, so rules waiting on them
            // are not held back.
            FactLocator.Insert(new RackExistsFact(), this);
            FactLocator.Insert(new RulePassedFact<NotExistsRackAutoRule>(), this);
        }

        public override bool When()
        {
            var whenReturn = base.When(); 

            if (!whenReturn)
            {
                return false;
            }

            return IterateDevices(d => "SIPLUS_HCS4200" == d.DeviceTypeId);
        }
    }
}

/*
 * Adds a copy of a rack template, taken from the rule's facts, to network-security devices that
 * have no rack. When walks the devices through IterateDevices. For each selected device graph,
 * OnDeviceSelected either queues the graph as a constraint because it has no rack, or inserts the
 * passed fact right away. Then builds a new rack for each queued device from the first resolved
 * Rack fact, adds it to the global solution graph and replaces the device subgraph. Finally Then
 * inserts the passed fact that SetRackInfoAutoRule waits for.
 */
using System;
using System.Linq;
using Cyravex.Business.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.NetworkSecurity.Auto
{
    /// <summary>
    /// if no rack exists, add one
    /// </summary>
    public class NotExistsRackAutoRule : BaseDeviceAutoRule
    {
        public NotExistsRackAutoRule()
        {
            RuleType = RuleTypes.Auto;
        }

        #region overrides

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var racks = deviceGraph.GetRacks(device);

            if (!racks.ToList().Any())
            {
                // A device without racks is handed on to Then, and no passed fact is inserted for
                // it here.
                WhenResults.Add(new RuleConstraint
                                {
                                    Object = deviceGraph,
                                    Rule = this
                                });
                return;
            }
                
            FactLocator.Insert(new RulePassedFact<NotExistsRackAutoRule>(), this);
        }

        public override void Then()
        {
            base.Then();

            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            var deviceGraphs = GetWhenResultObjects<ISolutionGraph>();
            var rack = FactLocator.Resolve<Cyravex.Business.SelectionTool.Model.Rack>(this).FirstOrDefault();
            // Without a rack template nothing is added and no passed fact is inserted, so
            // SetRackInfoAutoRule's When stays false.
            if (null == rack)
                return;

            foreach (var deviceGraph in deviceGraphs)
            {
                var device = GetDevice(deviceGraph);

                var newRack = SolutionFactory.CreateRack(rack.Mlfb);
                // All template properties except Id are copied, so the template's Id is not
                // carried over to the new rack.
                newRack.Properties.Add(rack.Properties, n => n.Key != "Id");
                newRack.ProposedOrderQuantity = 1;
                newRack.RackType = rack.RackType;
                newRack.IsOrder = device.IsOrder;
                newRack.Name = rack.Name;

                DeviceHelper.AddRack(solutionGraph, device, newRack, 0);
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
            }

            FactLocator.Insert(new RulePassedFact<NotExistsRackAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
                return false;

            return IterateDevices(d => DeviceTypeIds.NetworkSecurity == d.DeviceTypeId);
        }

        #endregion
    }
}

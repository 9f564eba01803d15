/*
 * Makes sure Industrial Communication devices of type NetworkTransitions have a rack. When filters
 * to the device types listed in DeviceTypes.IndustrialCommunication, and OnDeviceSelected records
 * every matching device graph. Then adds a rack to each rack-less NetworkTransitions device in the
 * global graph and replaces that device's subgraph.
 */
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;
using System;
using System.Linq;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Specific.IndustrialCommunication;

namespace Cyravex.SelectionTool.Business.Rules.IndustrialCommunication.Auto
{
    public class NotExistsRackAutoRule : BaseDeviceAutoRule
    {
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices((d) => DeviceTypes.IndustrialCommunication.GetAll().Contains(d.DeviceTypeId));
        }

        public override void Then()
        {
            base.Then();

            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            if (solutionGraph == null)
                throw new NullReferenceException("solutionGraph");

            foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                var device = GetDevice(deviceGraph);
                // Other matched types pass through untouched, and a NetworkTransitions device with
                // at least one rack is also left as is.
                if ("NetworkTransitions" == device.DeviceTypeId)
                {
                    var racks = deviceGraph.GetRacks(device).ToList();
                    if (!racks.Any())
                    {
                        racks.Add(Helper.CreateNewRack(solutionGraph, device, 1));
                        RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
                    }
                }
            }

            // Both facts are inserted whether or not a rack was added, so RackExistsFact is
            // present after every run of Then.
            FactLocator.Insert(new RackExistsFact(), this);
            FactLocator.Insert(new RulePassedFact<NotExistsRackAutoRule>(), this);
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            this.WhenResults.Add(new RuleConstraint { Object = deviceGraph, Rule = this });
        }

    }
}

/*
 * Gives each rackless SentronPac device one rack copied from a blueprint. OnDeviceSelected records
 * each device graph whose device has no racks as a when result. Then takes the first Rack fact as
 * the blueprint and builds a new rack for each recorded graph. It adds that rack at position 0 of
 * the global solution graph and replaces the device's subgraph. The pass fact is inserted even
 * when no blueprint rack exists and nothing is built.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.SentronPac.Auto
{
    /// <summary>
    /// If the device has no rack a new rack will be instantiated and added to the solutionGraph
    /// </summary>
    public class NotExistsRackAutoRule : BaseDeviceAutoRule
    {
        public NotExistsRackAutoRule()
        {
            RuleType = "Auto";
        }

        public override bool When()
        {
            return base.When() && this.IterateDevices(d => "SentronPac" == d.DeviceTypeId);
        }

        public override void Then()
        {
            base.Then();
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            var whenResultObjects = GetWhenResultObjects<ISolutionGraph>();
            //just first defaultRack as blueprint
            var defaultRack = FactLocator.Resolve<Rack>(this).FirstOrDefault();
            if (defaultRack != null)
            {
                foreach (var deviceGraph in whenResultObjects)
                {
                    var device = this.GetDevice(deviceGraph);
                    var rack = global::Cyravex.Business.SelectionTool.Model.SolutionFactory.CreateRack(defaultRack.Mlfb);
                    // "Id" is skipped so the copied properties do not overwrite the new rack's own
                    // identity from CreateRack.
                    rack.Properties.Add(defaultRack.Properties, kvp => kvp.Key != "Id");
                    rack.ProposedOrderQuantity = 1;
                    rack.RackType = defaultRack.RackType;
                    // The rack's order flag follows its device, not the blueprint.
                    rack.IsOrder = device.IsOrder;
                    rack.Name = defaultRack.Name;
                    solutionGraph.AddRack(device, rack, 0);
                    // The device subgraph is replaced after each rack is added, using the changed
                    // global graph and the fact locator.
                    RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, this.FactLocator);
                }
            }
            FactLocator.Insert(new RulePassedFact<NotExistsRackAutoRule>(), this);
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = this.GetDevice(deviceGraph);
            var racks = deviceGraph.GetRacks(device);
            // A null rack list and an empty one are both treated as having no rack.
            if (racks == null || !racks.Any())
            {
                WhenResults.Add(new global::Cyravex.Rule.RuleConstraint { Object = deviceGraph, Rule = this });
            }
        }
    }
}

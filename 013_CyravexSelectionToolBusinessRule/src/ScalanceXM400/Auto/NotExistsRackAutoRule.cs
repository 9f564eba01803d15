/*
 * Gives ScalanceXM400 devices a rack when they have none or no Central rack. OnDeviceSelected
 * records graphs lacking a Central rack as When results, and inserts a RulePassedFact at once for
 * the others. Then copies the Rack fact resolved for this rule onto each recorded device in the
 * global solution graph, replaces the device subgraph, and finally inserts the RulePassedFact.
 */
using System;
using System.Linq;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceXM400.Auto
{
    public class NotExistsRackAutoRule : BaseDeviceAutoRule
    {
        public NotExistsRackAutoRule()
        {
            RuleType = "Auto";
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ScalanceXM400" == d.DeviceTypeId);
        }

        public override void Then()
        {
            base.Then();

            var solution = FactLocator.ResolveGlobal<ISolutionGraph>();
            var deviceSolutions = GetWhenResultObjects<ISolutionGraph>();

            var newRack = FactLocator.Resolve<Rack>(this).FirstOrDefault();


            // Without a resolved Rack fact no rack is added, yet the passed fact is still inserted
            // below.
            if (newRack != null)
            {
                foreach (var deviceSolution in deviceSolutions)
                {
                    var device = GetDevice(deviceSolution);

                    // A rack is created per device from the template's order number. Properties
                    // are copied except Id, the quantity is fixed at 1, and IsOrder follows the
                    // device.
                    var fixRack = SolutionFactory.CreateRack(newRack.Mlfb);

                    fixRack.Properties.Add(newRack.Properties, n => n.Key != "Id");

                    fixRack.ProposedOrderQuantity = 1;
                    fixRack.RackType = newRack.RackType;
                    fixRack.IsOrder = device.IsOrder;
                    fixRack.Name = newRack.Name;

                    DeviceHelper.AddRack(solution, device, fixRack, 0);
                    RuleHelper.ReplaceDeviceSubGraph(deviceSolution, device, this, solution, FactLocator);
                }
            }

            FactLocator.Insert(new RulePassedFact<NotExistsRackAutoRule>(), this);
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var deviceRacks = deviceGraph.GetRacks(device).ToList();

            // For example, a device whose only racks are typed Extension, or one with no rack,
            // counts as missing a Central rack.
            if (!deviceRacks.Any() || deviceRacks.All(rack => rack.RackType != "Central"))
            {
                WhenResults.Add(new RuleConstraint {Object = deviceGraph, Rule = this});
            }
            else
            {
                FactLocator.Insert(new RulePassedFact<NotExistsRackAutoRule>(), this);
            }
        }
    }
}

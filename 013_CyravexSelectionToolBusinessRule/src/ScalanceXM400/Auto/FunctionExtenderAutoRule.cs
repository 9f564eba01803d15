/*
 * Moves function-extender racks, identified by one fixed Mlfb, ahead of the other racks of each
 * ScalanceXM400 device. When waits for the rack rules. OnDeviceSelected records a device graph in
 * WhenResults if it holds such a rack, and otherwise inserts a RulePassedFact directly. Then
 * revisits each recorded graph and reorders its racks only if some function extender does not
 * already precede every other rack. It then replaces the device subgraph in the global graph and
 * inserts the passed fact.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceXM400.Auto
{
    public class FunctionExtenderAutoRule : BaseExtenderAutoRule
    {
        public FunctionExtenderAutoRule()
        {
          RuleType = "Auto";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            // Only the Mlfb decides whether a rack is a function extender; the rack type plays no
            // part.
            var function = deviceGraph.GetRacks(device).ToList().Any(rack => rack.Mlfb == "9AE4140-2AA00");
            if (function)
            {
                WhenResults.Add(new RuleConstraint{Object = deviceGraph, Rule = this});
            }
            else
            {
                FactLocator.Insert(new RulePassedFact<FunctionExtenderAutoRule>(), this);                
            }
        }

        public override void Then()
        {
            base.Then();
            ISolutionGraph globalGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            IEnumerable<ISolutionGraph> wheResultObjects = GetWhenResultObjects<ISolutionGraph>();
            foreach (var deviceGraph in wheResultObjects)
            {
                Device device = GetDevice(deviceGraph);

                var racks = deviceGraph.GetRacks(device).ToList();
                var functionExtenders = racks.Where(rack => rack.Mlfb == "9AE4140-2AA00").ToList();
                var otherRacks = racks.Except(functionExtenders).ToList();
                // Min and Max throw on an empty list, so with no other racks the minimum
                // defaults to int.MaxValue and no reordering happens.
                int minOtherRackPosition = otherRacks.Select(rack => RackHelper.GetRackPosition(deviceGraph, rack)).DefaultIfEmpty(int.MaxValue).Min();
                int maxFunctionRackPosition = functionExtenders.Max(rack => RackHelper.GetRackPosition(deviceGraph, rack));

                // Example: function extenders at positions 1 and 3 with other racks at 2 and 4
                // give 3 >= 2, so the racks are repositioned and the subgraph replaced. Function
                // extenders at 1 and 2 with others at 3 and 4 give 2 < 3, and the graph is left as
                // it is.
                if (maxFunctionRackPosition >= minOtherRackPosition)
                {
                    SetExtendersRackPostion(deviceGraph, functionExtenders, otherRacks);
                    RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, globalGraph, FactLocator);
                }
            }

            // Inserted after the loop even when no recorded graph needed reordering.
            FactLocator.Insert(new RulePassedFact<FunctionExtenderAutoRule>(), this);
        }

        public override bool When()
        {
            if (!IsDone<NotExistsRackAutoRule>()) { return false; }
            if (!IsDone<SetRackInfoAutoRule>()) { return false; }
            
            if (base.When())
                IterateDevices(device => device.DeviceTypeId == "ScalanceXM400");
            return true;
        }
    }
}

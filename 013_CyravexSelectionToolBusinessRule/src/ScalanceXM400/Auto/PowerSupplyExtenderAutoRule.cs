/*
 * Repositions power-supply extender racks relative to the other racks of each ScalanceXM400
 * device. When requires the rack rules and FunctionExtenderAutoRule to be done, so this runs after
 * function extenders have been placed. OnDeviceSelected records a graph only if some rack belongs
 * to both the PowerSupply and ExtenderModule article groups; otherwise it inserts the
 * RulePassedFact. Then repositions every recorded graph, replaces its subgraph, and finally
 * inserts the fact.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceXM400.Auto
{
    public class PowerSupplyExtenderAutoRule : BaseExtenderAutoRule
    {
        public PowerSupplyExtenderAutoRule()
        {
            RuleType = "Auto";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            bool powerSupply = deviceGraph.GetRacks(device).ToList().Any(rack => ProductService.IsMemberOfArticleGroup(rack.Mlfb, "PowerSupply")
                                                                                && ProductService.IsMemberOfArticleGroup(rack.Mlfb, "ExtenderModule"));
            if (powerSupply)
            {
                WhenResults.Add(new RuleConstraint { Object = deviceGraph, Rule = this });
            }
            else
            {
                FactLocator.Insert(new RulePassedFact<PowerSupplyExtenderAutoRule>(), this);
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
                // Membership in PowerSupply alone is enough here. As a result, extenders receives
                // every rack outside that group, including any function extenders.
                var powerSupplies = racks.Where(rack => ProductService.IsMemberOfArticleGroup(rack.Mlfb, "PowerSupply")).ToList();
                var extenders = racks.Except(powerSupplies);
                
                // Unlike FunctionExtenderAutoRule, there is no position comparison: each recorded
                // graph is repositioned and its subgraph replaced.
                SetExtendersRackPostion(deviceGraph, powerSupplies, extenders);
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, globalGraph, FactLocator);
            }
            FactLocator.Insert(new RulePassedFact<PowerSupplyExtenderAutoRule>(), this);
        }

        public override bool When()
        {
            if (!IsDone<NotExistsRackAutoRule>()) { return false; }
            if (!IsDone<SetRackInfoAutoRule>()) { return false; }
            if (!IsDone<FunctionExtenderAutoRule>()) { return false; }
            
            if (base.When())
                IterateDevices(device => device.DeviceTypeId == "ScalanceXM400");
            return true;
        }
    }
}

/*
 * Adds a rack to every ScalanceX300 device that has none. When runs IterateDevices, and its
 * OnDeviceSelected callback records each rackless device subgraph in WhenResults. Then clones a
 * template Rack fact into each recorded device and replaces that device's subgraph in the global
 * graph. Finally it inserts the passed fact that SetRackInfoAutoRule requires.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceX300.Auto
{
    public class NotExistsRackAutoRule : BaseDeviceAutoRule
    {
        public NotExistsRackAutoRule()
        {
            RuleType = "Auto";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);

            if (!deviceGraph.GetRacks(device).ToList().Any())
            {
                WhenResults.Add(new RuleConstraint {Object = deviceGraph, Rule = this});
            }
        }

        public override void Then()
        {
            base.Then();
            var graph = FactLocator.ResolveGlobal<ISolutionGraph>();
            IEnumerable<ISolutionGraph> whenResultObjects = GetWhenResultObjects<ISolutionGraph>();

            // The first Rack fact resolved for this rule is used as the template. If there is
            // none, no rack is added, but the passed fact below is still inserted.
            Rack rack = FactLocator.Resolve<Rack>(this).FirstOrDefault();

            if (null != rack)
            {
                foreach (var deviceGraph in whenResultObjects)
                {
                    var device = GetDevice(deviceGraph);
                    Rack racknew = SolutionFactory.CreateRack(rack.Mlfb);
                    // Copies every template property except the one keyed Id, so the template's Id
                    // is not carried over onto the new rack.
                    racknew.Properties.Add(rack.Properties, @property => property.Key != "Id" );
                    racknew.ProposedOrderQuantity = 1;
                    racknew.RackType = rack.RackType;
                    racknew.IsOrder = device.IsOrder;                 
                    racknew.Name = rack.Name;
                    DeviceHelper.AddRack(graph, device, racknew, 0);
                    RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, graph, FactLocator);
                }
            }
            // This insert sits outside the null check, so SetRackInfoAutoRule can proceed even
            // when no template rack was available.
            FactLocator.Insert(new RulePassedFact<NotExistsRackAutoRule>(), this);        
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ScalanceX300" == d.DeviceTypeId);
        }
    }
}

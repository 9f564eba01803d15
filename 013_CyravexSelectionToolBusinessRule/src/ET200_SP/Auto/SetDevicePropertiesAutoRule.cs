/*
 * Auto rule that sets default properties on each matching device. When() keeps devices by
 * DeviceTypeId, and OnDeviceSelected queues their graphs. Then() takes the first root node of each
 * graph as the device, passes it with the product service to
 * RuleHelper.SetDefaultDeviceProperties, and then inserts its passed fact.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.Rule.Attributes;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using static Cyravex.Business.SelectionTool.Model.ArticleProperties.Values;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto
{
    [RuleEntry(OrderInScope = 0, Scope = RuleScope.Local)]
    public class SetDevicePropertiesAutoRule : BaseDeviceAutoRule
    {
        /// <summary>
        /// Resolved once from the service locator in the constructor and reused for every device.
        /// </summary>
        private readonly IProductService _productService;

        public SetDevicePropertiesAutoRule()
        {
            RuleType = "Auto";
            _productService = ServiceLocator.Current.GetInstance<IProductService>();
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraint{ Object = deviceGraph, Rule = this });
        }

        public override void Then()
        {
            base.Then();
            foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                // A graph that is not an IGraph is skipped silently. A graph whose first root node
                // is not a Device aborts the rule with a RuleException.
                var graph = deviceGraph as IGraph;
                if (null == graph)
                {
                    continue;
                }
                var device = graph.RootNodes.FirstOrDefault() as Device;
                if (null == device)
                {
                    throw new RuleException(this, "device is null");
                }
                RuleHelper.SetDefaultDeviceProperties(_productService, device);
            }
            // The passed fact is inserted once, after all queued graphs are handled.
            FactLocator.Insert(new RulePassedFact<SetDevicePropertiesAutoRule>(), this);
        }
    }
}

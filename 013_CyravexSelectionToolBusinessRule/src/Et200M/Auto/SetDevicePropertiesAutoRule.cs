/*
 * Fills in default properties on ET200_M devices. When() selects the devices, OnDeviceSelected
 * queues each device graph as a RuleConstraint, and Then() applies
 * RuleHelper.SetDefaultDeviceProperties to the root Device of each queued graph. It then records a
 * RulePassedFact.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.ServiceLocation;

namespace Cyravex.SelectionTool.Business.Rules.Et200M.Auto
{
    /// <summary>
    ///		ET200M|8243
    /// </summary>
    public class SetDevicePropertiesAutoRule : BaseDeviceAutoRule
    {
        private readonly IProductService _productService;

        public SetDevicePropertiesAutoRule()
        {
            RuleType = "Auto";
            // The product service is resolved once through the service locator and reused for
            // every device.
            _productService = ServiceLocator.Current.GetInstance<IProductService>();
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            return (IterateDevices(d => ("ET200_M" == d.DeviceTypeId)));
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraint { Object = deviceGraph, Rule = this });
        }

        public override void Then()
        {
            base.Then();

            foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                // A queued graph that does not implement IGraph is skipped.
                var solutionGraph = deviceGraph as IGraph;
                if (null == solutionGraph)
                {
                    continue;
                }
                // The device is taken to be the first root node. A graph whose first root is
                // missing or not a Device throws a RuleException and ends the loop.
                var device = solutionGraph.RootNodes.FirstOrDefault() as Device;
                if (null == device)
                {
                    throw new RuleException(this, "device is null");
                }
                RuleHelper.SetDefaultDeviceProperties(_productService, device);
            }
            // Inserted once after all graphs are handled, not once per device.
            FactLocator.Insert(new RulePassedFact<SetDevicePropertiesAutoRule>(), this);
        }
    }
}

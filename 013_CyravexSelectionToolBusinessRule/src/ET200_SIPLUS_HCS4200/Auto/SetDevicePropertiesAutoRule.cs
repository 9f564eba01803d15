/*
 * Applies default device properties to each HCS4200 device. The product service is fetched once
 * from the service locator when the rule is constructed. OnDeviceSelected records each device
 * graph. Then takes the first root node of each graph as the device and hands it to
 * RuleHelper.SetDefaultDeviceProperties, then inserts the passed fact.
 */
namespace Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200.Auto
{
    using System.Linq;

    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Services;
    using Cyravex.Graph;
    using Cyravex.SelectionTool.Business.Rules.Base;
    using Cyravex.Rule;
    using Cyravex.ServiceLocation;
    using Cyravex.Rule.Fact;

    /// <summary>
    /// Represents a rule that sets the device properties to their default values.
    /// </summary>
    public class SetDevicePropertiesAutoRule : BaseDeviceAutoRule
    {
        /// <summary>
        /// Resolved in the constructor, so the service locator must already be configured when the
        /// rule is created.
        /// </summary>
        private readonly IProductService _productService;

        public SetDevicePropertiesAutoRule()
        {
            RuleType = "Auto";
            _productService = ServiceLocator.Current.GetInstance<IProductService>();
        }

        #region Rule Implementation

        /// <param name="deviceGraph">Device graph, part of the current solution graph</param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        public override void Then()
        {
            base.Then();
        
            foreach (var graph in GetWhenResultObjects<ISolutionGraph>())
            {
                // Graphs that are not IGraph are skipped silently, but an IGraph whose first root
                // node is not a Device stops the rule with a RuleException.
                var subGraph = graph as IGraph;

                if (null != subGraph)
                {
                    // Takes the device as the first root node of the subgraph, whereas the other
                    // rules here call GetDevice.
                    var device = subGraph.RootNodes.FirstOrDefault() as Cyravex.Business.SelectionTool.Model.Device;
                   
                    if (null == device)
                    {
                        throw new RuleException(this, "device is null");
                    }

                    RuleHelper.SetDefaultDeviceProperties(_productService, device);
                }
            }

            // Reached only when no RuleException was thrown for any graph.
            FactLocator.Insert(new RulePassedFact<SetDevicePropertiesAutoRule>(), this);
        }

        /// <returns>
        /// Represents <c>true</c> if the rule condition is fulfilled; 
        /// Represents <c>false</c> if the rule condition is not fulfilled.
        /// </returns>
        public override bool When()
        {  
            var whenReturn = base.When();

            if (whenReturn == false)
            {
                return false;
            }

            return IterateDevices(d => "SIPLUS_HCS4200" == d.DeviceTypeId);           
        }

        #endregion
    }
}

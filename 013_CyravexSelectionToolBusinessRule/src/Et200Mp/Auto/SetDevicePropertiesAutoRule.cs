/*
 * Applies default device properties to each ET200_MP device. OnDeviceSelected queues every device
 * graph passed to it, and Then takes the graph's first root node as the device. It calls
 * RuleHelper.SetDefaultDeviceProperties with the IProductService resolved in the constructor, then
 * inserts a RulePassedFact.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.ServiceLocation;

namespace Cyravex.SelectionTool.Business.Rules.Et200Mp.Auto
{
    public class SetDevicePropertiesAutoRule : BaseDeviceAutoRule
    {
        #region Constructors
        public SetDevicePropertiesAutoRule()
        {
            RuleType = "Auto";
            // The product service is resolved once per rule instance through the service locator
            // and kept in _productService for Then.
            _productService = ServiceLocator.Current.GetInstance<IProductService>();
        }
        #endregion

        #region Public Methods
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_MP" == d.DeviceTypeId);
        }

        public override void Then()
        {
            base.Then();
            foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                // The explicit cast gives null only for a null graph, which is then skipped. A
                // graph that is not an IGraph would throw InvalidCastException.
                var graph = (IGraph)deviceGraph;
                if (null == graph)
                {
                    continue;
                }

                // A graph whose first root node is not a Device stops Then with a RuleException.
                var device = graph.RootNodes.FirstOrDefault() as Device;
                if (null == device)
                {
                    throw new RuleException(this, "device is null");
                }

                RuleHelper.SetDefaultDeviceProperties(_productService, device);
            }

            FactLocator.Insert(new RulePassedFact<SetDevicePropertiesAutoRule>(), this);
        }
        #endregion

        #region Protected Methods
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            // Every graph is queued without a null check, so Then does that check.
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }
        #endregion

        #region Private Fields
        private readonly IProductService _productService;
        #endregion
    }
}

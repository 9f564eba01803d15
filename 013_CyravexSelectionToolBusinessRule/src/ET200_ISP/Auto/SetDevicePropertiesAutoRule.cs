/*
 * Fills default properties on each selected ET200_ISP device. OnDeviceSelected records the device
 * graph, and Then takes that graph's first root node as the device and hands it to
 * RuleHelper.SetDefaultDeviceProperties. The product service is resolved once when the rule is
 * constructed, and a passed fact is inserted after all graphs have been processed.
 */
using System.Linq;

using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.ServiceLocation;

using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Rules.ET200_ISP.Auto
{
    /// <summary>
    /// This rule sets the properties (like acc. symbol) to a device after it was selected by the user.
    /// </summary>
    public class SetDevicePropertiesAutoRule : BaseDeviceAutoRule
    {
        private readonly IProductService _productService;

        public SetDevicePropertiesAutoRule()
        {
            RuleType = "Auto";

            // Resolved from the service locator at construction, so the locator must be configured
            // before this rule is created.
            _productService = ServiceLocator.Current.GetInstance<IProductService>();
        }

        /// <inheritdoc />
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_ISP" == d.DeviceTypeId);
        }

        /// <inheritdoc />
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            // The graph itself is the violation object; Then reads it back through
            // GetWhenResultObjects<ISolutionGraph>.
            WhenResults.Add(new RuleConstraintViolation{Object = deviceGraph, Rule = this});
        }

        /// <inheritdoc />
        public override void Then()
        {
            base.Then();

            foreach (var solutionGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                var graph = (IGraph)solutionGraph;
                if (null == graph)
                {
                    continue;
                }

                // The device must be the first root node, and anything else aborts the rule with a
                // RuleException.
                var device = graph.RootNodes.FirstOrDefault() as Device;
                if (null == device)
                {
                    throw new RuleException(this, "device is null");
                }

                RuleHelper.SetDefaultDeviceProperties(_productService, device);
            }

            FactLocator.Insert(new RulePassedFact<SetDevicePropertiesAutoRule>(), this);
        }
    }
}

using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

using Cyravex.ServiceLocation;

namespace Cyravex.SelectionTool.Business.Rules.S71500.Auto
{
    /// <summary>
    /// set default device properties for S71500 devices
    /// </summary>
    public class SetDevicePropertiesAutoRule : BaseDeviceAutoRule
    {
        private readonly IProductService _productService;

        public SetDevicePropertiesAutoRule()
        {
            RuleType = "Auto";
            // The product service is resolved once when the rule is constructed, not through the
            // base property.
            _productService = ServiceLocator.Current.GetInstance<IProductService>();
        }

        /// <summary> Is called after passing the WhenPart (before the Then) to check if the rule is applicable.</summary>
        public override bool When()
        {
            if (!base.When()) // WhenPart not successful
                return false;

            return IterateDevices(d => DeviceTypes.Controller.S1500 == d.DeviceTypeId);
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraint
            {
                Object = deviceGraph,
                Rule = this
            });
        }

        /// <summary>
        /// set the properties for selected device if it is S71500
        /// </summary>
        public override void Then()
        {
            base.Then();

            var deviceGraphs = GetWhenResultObjects<ISolutionGraph>();
            foreach (var deviceGraph in deviceGraphs)
            {
                // Graphs that are not an IGraph are skipped silently.
                var selectedS71500Device = deviceGraph as IGraph;
                if (selectedS71500Device != null)
                {
                    // The device is expected to be the first root node; any other root type is
                    // treated as an error.
                    var device = selectedS71500Device.RootNodes.FirstOrDefault() as Device;

                    if (null == device)
                    {
                        throw new RuleException(this, "device is null");
                    }

                    RuleHelper.SetDefaultDeviceProperties(_productService, device);
                }
            }

            // Inserted unconditionally so the S7-1500 completion rule can proceed.
            FactLocator.Insert(new RulePassedFact<SetDevicePropertiesAutoRule>(), this);
        }
    }
}

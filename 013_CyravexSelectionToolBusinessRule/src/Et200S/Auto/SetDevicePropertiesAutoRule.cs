/*
 * Fills in default properties on each queued ET200S device and keeps its FailsafeType in step with
 * its Failsafe setting. OnDeviceSelected queues the device graphs chosen by When. Then applies
 * RuleHelper.SetDefaultDeviceProperties to each graph's first root node, adjusts FailsafeType, and
 * finally inserts one passed fact.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.ServiceLocation;

// ReSharper disable once CheckNamespace
namespace Cyravex.SelectionTool.Business.Rules.ET200S.Auto
{
    /// <summary>
    ///     Set default properties if no values are set.
    /// </summary>
    public class SetDevicePropertiesAutoRule : BaseDeviceAutoRule
    {
        private readonly IProductService _productService;

        public SetDevicePropertiesAutoRule()
        {
            RuleType = "Auto";
            // The product service is fetched from the service locator at construction, so the
            // locator must already be set up when the rule is created.
            _productService = ServiceLocator.Current.GetInstance<IProductService>();
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_S" == d.DeviceTypeId);
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraint {Object = deviceGraph, Rule = this});
        }

        public override void Then()
        {
            base.Then();

            foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                var solutionGraph = deviceGraph;
                if (null == solutionGraph)
                {
                    continue;
                }

                // The device is taken as the first root node; if that node is missing or is not a
                // Device, the rule throws instead of skipping it.
                var device = solutionGraph.RootNodes.FirstOrDefault() as Device;
                if (null == device)
                {
                    throw new RuleException(this, "device is null");
                }

                RuleHelper.SetDefaultDeviceProperties(_productService, device);

                var failsafeProperty = device.Properties.GetKeyValue("Failsafe") as string;
                // This runs after the defaults, so it sees their Failsafe value. A device that is
                // not Standard, including one with no Failsafe value, gets ProfiSafe only when
                // FailsafeType is absent. An existing FailsafeType is kept, and a Standard device
                // loses any FailsafeType.
                if (failsafeProperty != "Standard" && !device.Properties.ContainsKey("FailsafeType"))
                {
                    device.Properties.SetKeyValue("FailsafeType", "ProfiSafe");
                }
                else if (failsafeProperty == "Standard" && device.Properties.ContainsKey("FailsafeType"))
                {
                    device.Properties.Remove("FailsafeType");
                }
            }

            FactLocator.Insert(new RulePassedFact<SetDevicePropertiesAutoRule>(), this);
        }
    }
}

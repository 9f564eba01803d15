/*
 * Applies default device properties, then reconciles FailsafeType with Failsafe for each queued
 * device of one type. OnDeviceSelected queues the device graphs. Then takes the first root node of
 * each graph as the device, sets defaults through RuleHelper, and adds or removes FailsafeType
 * before inserting this rule's passed fact.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.ServiceLocation;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro.Auto
{
    public class SetDevicePropertiesAutoRule : BaseDeviceAutoRule
    {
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

            return IterateDevices(d => "ET200_PRO" == d.DeviceTypeId);
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        public override void Then()
        {
            base.Then();

            foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                var graph = deviceGraph as IGraph;
                // Graphs that are not IGraph are skipped silently, yet the passed fact is still
                // inserted.
                if (null != graph)
                {
                    var device = graph.RootNodes.FirstOrDefault() as Device;
                    if (null == device)
                    {
                        throw new RuleException(this, "device is null");
                    }

                    // Defaults are applied first so that the Failsafe check below sees them.
                    RuleHelper.SetDefaultDeviceProperties(_productService, device);

                    var failsafeProperty = device.Properties.GetKeyValue("Failsafe") as string;
                    // Any Failsafe other than Standard, including a missing one, gets ProfiSafe
                    // when no FailsafeType exists. For example, a null Failsafe adds ProfiSafe,
                    // while Standard with a FailsafeType present has it removed.
                    if ("Standard" != failsafeProperty && !device.Properties.ContainsKey("FailsafeType"))
                    {
                        device.Properties.SetKeyValue("FailsafeType", "ProfiSafe");
                    }
                    else if ("Standard" == failsafeProperty && device.Properties.ContainsKey("FailsafeType"))
                    {
                        device.Properties.Remove("FailsafeType");
                    }
                }
            }

            FactLocator.Insert(new RulePassedFact<SetDevicePropertiesAutoRule>(), this);
        }
    }
}

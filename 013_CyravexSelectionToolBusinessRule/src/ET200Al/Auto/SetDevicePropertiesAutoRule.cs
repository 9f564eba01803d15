/*
 * Applies default device properties to every selected ET200_AL device. The constructor sets
 * RuleType to "Auto" and resolves IProductService from the service locator. OnDeviceSelected
 * records every selected device graph without further checks. Then() takes each graph's first root
 * node as the Device and passes it to RuleHelper.SetDefaultDeviceProperties.
 */
using System.Linq;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.ServiceLocation;

namespace Cyravex.SelectionTool.Business.Rules.ET200Al.Auto
{
	public class SetDevicePropertiesAutoRule : BaseDeviceAutoRule
	{
		private readonly IProductService _productService;

		public SetDevicePropertiesAutoRule()
		{
			RuleType = "Auto";
			_productService = Cyravex.ServiceLocation.ServiceLocator.Current.GetInstance<IProductService>();
		}

		public override bool When()
		{
			if (!base.When()) return false;
			return IterateDevices(d => "ET200_AL" == d.DeviceTypeId);
		}

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        public override void Then()
		{
			base.Then();
            foreach (var solutionGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                // The explicit cast throws if the object is not an IGraph. The null check only
                // skips a null entry.
                var graph = (IGraph)solutionGraph;
                if(null == graph) continue;

                var device = graph.RootNodes.FirstOrDefault() as Device;
                // Throwing here aborts Then(), so the passed fact below is not inserted.
                if (null == device)
                    throw new RuleException(this, "device is null");

                RuleHelper.SetDefaultDeviceProperties(_productService, device);
            }
            FactLocator.Insert(new RulePassedFact<SetDevicePropertiesAutoRule>(), this);
        }
	}
}

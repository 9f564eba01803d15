/*
 * Applies default device properties to S7_1200 devices. OnDeviceSelected queues each matched
 * device graph. Then takes the first root node of each graph as the device, passes it with the
 * product service to SetDefaultDeviceProperties, and inserts its passed fact.
 */
using System.Linq;

using Cyravex.SelectionTool.Business.Rules.Base;

using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.ServiceLocation;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.S7_1200.Auto
{
	public class SetDevicePropertiesAutoRule : BaseDeviceAutoRule
	{
		private readonly IProductService _productService;

		public SetDevicePropertiesAutoRule() : base()
		{
			RuleType = "Auto";
			// The product service is resolved once, when the rule is constructed, and reused for
			// every device.
			_productService = ServiceLocator.Current.GetInstance<IProductService>();
		}

		public override bool When()
		{
			if (base.When() == false)
			{
				return false;
			}

			return IterateDevices(d => "S7_1200" == d.DeviceTypeId);
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			WhenResults.Add(new RuleConstraint(deviceGraph, this));
		}

		public override void Then()
		{
			base.Then();

			foreach (ISolutionGraph deviceGraph in GetWhenResultObjects<ISolutionGraph>())
			{
				var graph = (IGraph)deviceGraph;
				if (graph == null) continue;
				var device = graph.RootNodes.FirstOrDefault() as Device;

				// A graph whose first root node is not a Device aborts the whole rule, including
				// the passed-fact insertion.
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

/*
 * Applies default device properties to each selected ET200_ECO device. When selects devices by
 * type id, and OnDeviceSelected queues each device graph. Then takes the first root node of each
 * queued graph as the device and passes it, with the product service, to
 * RuleHelper.SetDefaultDeviceProperties. The passed fact is inserted at the end whether or not any
 * graph was processed.
 */
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.ServiceLocation;
using System;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.ET200_ECO.Auto
{
	/// <summary>
	/// The SetDevicePropertiesAutoRule sets properties to ET200_ECO devices.
	/// </summary>
	public class SetDevicePropertiesAutoRule : BaseDeviceAutoRule
	{
		private readonly IProductService _productService;

		/// <summary>
		/// Initializes a new instance of the SetDevicePropertiesAutoRule class.
		/// </summary>
		public SetDevicePropertiesAutoRule()
		{
			RuleType = "Auto";

			// Resolved once at construction, so the service must be registered before this rule is
			// created.
			_productService = ServiceLocator.Current.GetInstance<IProductService>();
		}

		public override bool When()
		{
			if (!base.When())
				return false;

			return IterateDevices(d => "ET200_ECO" == d.DeviceTypeId);
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			WhenResults.Add(new RuleConstraint
			{
				Object = deviceGraph,
				Rule = this
			});
		}

		public override void Then()
		{
			// First() throws on an empty WhenResults list, so Then expects When to have queued at
			// least one device graph.
			if (WhenResults.First() != null)
			{
				base.Then();

				foreach (var solutionGraph in GetWhenResultObjects<ISolutionGraph>())
				{
					// A queued object that is not an IGraph is skipped without error.
					var graph = solutionGraph as IGraph;

					if (graph != null)
					{
						// The device must be the first root node. A graph whose first root is
						// missing or is not a Device raises a RuleException.
						var device = graph.RootNodes.FirstOrDefault() as Device;
						if (null == device)
						{
							throw new RuleException(this, "device is null");
						}

						RuleHelper.SetDefaultDeviceProperties(_productService, device);
					}
				}
			}

			FactLocator.Insert(new RulePassedFact<SetDevicePropertiesAutoRule>(), this);
		}
	}
}

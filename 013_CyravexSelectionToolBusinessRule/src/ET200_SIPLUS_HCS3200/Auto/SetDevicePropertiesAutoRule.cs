/*
 * Applies default device properties to each selected SIPLUS_HCS3200 device. When selects devices
 * by type id, and OnDeviceSelected queues each device graph. Then takes the first root node of
 * each queued graph as the device and hands it, with the product service, to
 * RuleHelper.SetDefaultDeviceProperties. The passed fact is always inserted at the end.
 */
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Rule;
using System.Linq;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS3200.Auto
{
	/// <summary>
	/// The SetDevicePropertiesAutoRule sets properties to SIPLUS_HCS3200 devices.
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

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			WhenResults.Add(new RuleConstraint(deviceGraph, this));
		}

		public override void Then()
		{
			base.Then();

			foreach (var solutionGraph in GetWhenResultObjects<ISolutionGraph>())
			{
				// Queued objects that are not IGraph are skipped silently.
				var graph = solutionGraph as IGraph;

				if (graph != null)
				{
					// A missing or non-Device first root node raises a RuleException.
					var device = graph.RootNodes.FirstOrDefault() as Device;
					if (null == device)
					{
						throw new RuleException(this, "device is null");
					}

					RuleHelper.SetDefaultDeviceProperties(_productService, device);
				}
			}

			// Finishes this rule by committing a boolean rule successful fact.
			FactLocator.Insert(new RulePassedFact<SetDevicePropertiesAutoRule>(), this);
		}

		public override bool When()
		{
			if (!base.When())
				return false;

			return IterateDevices(d => "SIPLUS_HCS3200" == d.DeviceTypeId);
		}
	}
}

using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceXM400
{
	/// <summary>
	/// Port extender requires a power supply rack
	/// </summary>
	public class PortExtenderNeedsPowerSupplyRule : BaseDeviceRuleScalanceXm400
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PortExtenderNeedsPowerSupplyRule"/> class.
		/// </summary>
		public PortExtenderNeedsPowerSupplyRule()
		{
			RuleType = Base.RuleTypes.Warning;
		}

		/// <summary>
		/// Determines whether this instance should be calculated.
		/// </summary>
		/// <returns>
		/// true, if the rule has facts to process
		/// </returns>
		public override bool When()
		{
			if (!base.When())
			{
				return false;
			}

			return IterateDevices(d => DeviceTypes.IndustrialCommunication.ScalanceXM400 == d.DeviceTypeId);
		}

		/// <summary>
		/// Called when [device selected].
		/// </summary>
		/// <param name="deviceGraph">The device graph.</param>
		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			if (null == deviceGraph)
			{
				return;
			}

			var device = GetDevice(deviceGraph);
			if (null == device)
			{
				return;
			}

			// Without a Central rack the device is left to other rules.
			var centralRack = deviceGraph.GetRacks(device).FirstOrDefault(rack => rack.RackType == GraphProperties.Rack.RackType.Central);
			if (null == centralRack)
			{
				return;
			}

			// Only extension racks in the PoE port extender group count; any one of them is enough
			// to raise the warning.
			var extensionRacks =
				deviceGraph.GetRacks(device)
					.Where(ra => ra.RackType == GraphProperties.Rack.RackType.Extension)
					.Where(rack => ProductService.IsMemberOfArticleGroup(rack.Mlfb, ArticleGroups.PoePortExtender)).ToList();

			if (!extensionRacks.Any())
			{
				return;
			}

			// The violation has no involved objects, so the message does not depend on how many
			// extenders there are.
			ConstraintViolations.Add(new Rule.RuleConstraintViolation
				{
					Object = device,
					Rule = this,
					InvolvedObjects = new object[] { }
				});

			// Even though this is a warning, retracting the device stops later rules from checking
			// it.
			FactLocator.Retract(device);
			FactLocator.Retract(deviceGraph);
		}
	}
}

using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.ScalanceXM400.Auto;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceXM400
{
	/// <summary>
	/// If the maximum number of attachable power supply racks is reached.
	/// </summary>
	public class ReachedMaxPowerSupplyRule : BaseDeviceRuleScalanceXm400
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ReachedMaxPowerSupplyRule" /> class.
		/// </summary>
		public ReachedMaxPowerSupplyRule()
		{
			RuleType = Base.RuleTypes.Error;
		}

		/// <summary>
		/// Determines whether the specified rack is a power supply.
		/// </summary>
		/// <param name="rack">The rack.</param>
		/// <returns>
		/// <c>true</c> if [is rack power supply] [the specified rack]; otherwise, <c>false</c>.
		/// </returns>
		private bool IsRackPowerSupply(Rack rack)
		{
			// A rack counts only when it belongs to both the power supply and the extender module
			// article groups.
			return ProductService.IsMemberOfArticleGroup(rack.Mlfb, ArticleGroups.PowerSupply)
				&& ProductService.IsMemberOfArticleGroup(rack.Mlfb, ArticleGroups.ExtenderModule);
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

			var centralRack = deviceGraph.GetRacks(device).FirstOrDefault(rack => rack.RackType == GraphProperties.Rack.RackType.Central);
			if (null == centralRack)
			{
				return;
			}

			// rule is only valid for these two models
			if ((centralRack.Mlfb != "6GK5416-4GR00-2AM2") && (centralRack.Mlfb != "6GK5416-4GS00-2AM2"))
			{
				return;
			}

			// The limit comes from the article property of the central rack, not from a constant.
			int maxPossiblePowerSupplyRacks = ProductService.GetArticlePropertyValue(centralRack.Mlfb, ArticleProperties.Keys.MaxPowerSupplyRacks).AsInt();

			int actualPowerSupplyRacks =
				deviceGraph.GetRacks(device)
					.Where(ra => ra.RackType == GraphProperties.Rack.RackType.Extension)
					.Where(IsRackPowerSupply).Count();

			// Reaching the limit is allowed; only going over it is an error. For example, with a
			// limit of 2, three supply racks fail.
			if (actualPowerSupplyRacks > maxPossiblePowerSupplyRacks)
			{
				ConstraintViolations.Add(new Rule.RuleConstraintViolation
					{
						Object = device,
						Rule = this,
						InvolvedObjects = new object[] { centralRack, maxPossiblePowerSupplyRacks }
					});

				FactLocator.Retract(device);
				FactLocator.Retract(deviceGraph);
			}
		}

		/// <summary>
		/// Checks the conditions.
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
	}
}

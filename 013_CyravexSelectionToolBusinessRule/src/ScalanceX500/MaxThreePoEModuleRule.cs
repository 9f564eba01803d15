using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceX500
{
	/// <summary>
	/// Rule to check, if there are at most three modules for power over ethernet.
	/// </summary>
	public class MaxThreePoEModuleRule : BaseDeviceRuleScalanceX500
	{
		/// <summary>
		/// The constants contains the max count of PoE modules.
		/// </summary>
		private const int MaxPoEModuleCount = 3;

		/// <summary>
		/// Initializes a new instance of the <see cref="MaxThreePoEModuleRule"/> class.
		/// </summary>
		public MaxThreePoEModuleRule()
		{
			RuleType = Rules.Base.RuleTypes.Error;
		}

		/// <summary>
		/// Called when [device selected].
		/// </summary>
		/// <param name="deviceGraph">The device graph.</param>
		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			var device = GetDevice(deviceGraph);
			if (null == device)
			{
				return;
			}

			var pluggedPowerOverEthernetModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "PowerOverEthernet", deviceGraph, ProductService).ToList();

			// Exactly three PoE modules is still allowed; only a fourth or more raises the
			// violation.
			if (pluggedPowerOverEthernetModules.Count <= MaxPoEModuleCount)
			{
				return;
			}

			// The limit is passed along so the message can show the allowed count.
			ConstraintViolations.Add(new Rule.RuleConstraintViolation
				{
					Object = device,
					Rule = this,
					InvolvedObjects = new object[] { MaxPoEModuleCount }
				});

			// Retracting the device and its graph stops further rules from firing on a device
			// already in error.
			FactLocator.Retract(device);
			FactLocator.Retract(deviceGraph);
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

			return IterateDevices(d => DeviceTypes.IndustrialCommunication.ScalanceX500 == d.DeviceTypeId);
		}
	}
}

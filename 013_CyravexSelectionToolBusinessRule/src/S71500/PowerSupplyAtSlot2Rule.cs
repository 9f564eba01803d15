/*
 * Warns when a power supply of an S7-1500 device sits in the slot named "2" of the first rack.
 * Only modules plugged in that rack are considered. The first matching power supply becomes the
 * involved object.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S71500
{
	public class PowerSupplyAtSlot2Rule : BaseDeviceRuleS71500
	{
		/// <summary>
		/// Matched against the slot's Name, not its numeric position, so only the exact text "2"
		/// matches.
		/// </summary>
		private const string Slot2 = "2";

		public PowerSupplyAtSlot2Rule()
		{
			RuleType = "Warning";
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			var device = GetDevice(deviceGraph);

			if (null == device)
			{
				return;
			}

			var rack = DeviceHelper.GetRacks(deviceGraph, device).FirstOrDefault();

			if (null == rack)
			{
				return;
			}

			var powerSupplys =
				RackHelper.GetPluggedModules(deviceGraph, rack).Where(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "PowerSupply")).ToList();

			// No power supply in the rack means there is nothing to warn about.
			if (!powerSupplys.Any())
			{
				return;
			}

			var powerSupplyInSlot2 =
				powerSupplys.FirstOrDefault(po => ArticleHelper.GetSlot(deviceGraph, po).Name == Slot2);

			if (null != powerSupplyInSlot2)
			{
				ConstraintViolations.Add(new RuleConstraintViolation
				{
					Object = device,
					Rule = this,
					InvolvedObjects = new object[]
					{
						powerSupplyInSlot2
					}
				});
			}
		}

		public override bool When()
		{
			if (!base.When())
			{
				return false;
			}

			return IterateDevices(d => "S7_1500" == d.DeviceTypeId);
		}
	}
}

using System.Linq;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceX500.Auto
{
	/// <summary>
	/// Fills in missing rack types and slots on devices that already have at least one rack.
	/// </summary>
	public class SetRackInfoAutoRule : BaseDeviceAutoRule
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SetRackInfoAutoRule"/> class.
		/// </summary>
		public SetRackInfoAutoRule()
		{
			RuleType = RuleTypes.Auto;
		}

		/// <summary>
		/// Called when a device is selected
		/// </summary>
		/// <param name="deviceGraph">Value "DeviceGraph" of type ISolutionGraph.</param>
		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			var localFactLocator = FactLocator;
			var solutionGraph = localFactLocator.ResolveGlobal<ISolutionGraph>();

			var device = GetDevice(deviceGraph);
			var racks = deviceGraph.GetRacks(device).ToList();
			if (racks.Count >= 1)
			{
				foreach (var rack in racks
					.Where(rack => string.IsNullOrEmpty(rack.RackType)))
				{
					// The first untyped rack becomes Central only if no Central rack exists yet;
					// every later one becomes Extension. For example, three untyped racks become
					// Central, Extension, Extension.
					rack.RackType = racks.Count(ra => ra.RackType == GraphProperties.Rack.RackType.Central) < 1
						? GraphProperties.Rack.RackType.Central
						: GraphProperties.Rack.RackType.Extension;
				}

				// Slots are filled after the types are set, because the slot lookup depends on the
				// rack type.
				foreach (var rack in racks
					.Where(rack => !deviceGraph.GetSlots(rack).Any()))
				{
					SetSlots(solutionGraph, device, rack);
				}

				RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
			}
		}

		/// <summary>
		/// Sets the slots.
		/// </summary>
		/// <param name="deviceGraph">The context.</param>
		/// <param name="device">The device.</param>
		/// <param name="rack">The rack.</param>
		private void SetSlots(ISolutionGraph deviceGraph, Device device, Rack rack)
		{
			var slotTypes = ProductService.GetSlotTypes(rack.Mlfb, device.DeviceTypeId, rack.RackType);

			// A rack with no known slot types stays empty instead of throwing an error.
			if (slotTypes == null || !slotTypes.Any())
			{
				return;
			}

			var sortedSlots = slotTypes.OrderBy(item => item.SlotPositionInRack);
			foreach (var slot in sortedSlots.Select(SolutionFactory.CreateSlot))
			{
				RackHelper.AddSlot(deviceGraph, rack, slot);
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

			return IterateDevices(d => DeviceTypes.IndustrialCommunication.ScalanceX500 == d.DeviceTypeId);
		}

		/// <summary>
		/// Adds new facts as action
		/// </summary>
		public override void Then()
		{
			base.Then();

			var ruleSetRackInfoDoneFact = new RulePassedFact<SetRackInfoAutoRule>();
			FactLocator.Insert(ruleSetRackInfoDoneFact, this);
		}
	}
}

using System.Linq;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceX500.Auto
{
	/// <summary>
	/// Set the slots to the modules
	/// </summary>
	public class SetSlotsToModulesAutoRule : BaseDeviceAutoRule
	{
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
		/// Called when a device is selected
		/// </summary>
		/// <param name="deviceGraph">Value "DeviceGraph" of type ISolutionGraph.</param>
		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			var localFactLocator = FactLocator;
			var solutionGraph = localFactLocator.ResolveGlobal<ISolutionGraph>();

			var device = GetDevice(deviceGraph);
			var modules = deviceGraph.GetModules(device);

			bool hasChanged = false;
			foreach (var module in modules)
			{
				// Only modules with no slots yet get them, so running the rule twice never adds a
				// slot twice.
				var hasOutgoingSlots = ModuleHelper.GetSlotsOutgoing(deviceGraph, module).Any();

				if (!hasOutgoingSlots && ProductService.HasRackInformation(module.Mlfb, device.DeviceTypeId))
				{
					// Slot types are always looked up as Central and sorted by position, so slots
					// are added in rack order.
					var slotTypes = ProductService.GetSlotTypes(module.Mlfb, device.DeviceTypeId, GraphProperties.Rack.RackType.Central).OrderBy(st => st.SlotPositionInRack);

					foreach (var slot in slotTypes.Select(SolutionFactory.CreateSlot))
					{
						ModuleHelper.AddSlot(solutionGraph, module, slot);

						hasChanged = true;
					}
				}
			}

			// The subgraph is replaced only when a slot was added, which avoids needless fact
			// churn.
			if (hasChanged)
			{
				RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
			}
		}

		/// <summary>
		/// Adds new facts as action
		/// </summary>
		public override void Then()
		{
			base.Then();

			// The done fact is inserted even when nothing changed, so rules waiting on it are not
			// blocked.
			var ruleSetRackInfoDoneFact = new RulePassedFact<SetSlotsToModulesAutoRule>();
			FactLocator.Insert(ruleSetRackInfoDoneFact, this);
		}
	}
}

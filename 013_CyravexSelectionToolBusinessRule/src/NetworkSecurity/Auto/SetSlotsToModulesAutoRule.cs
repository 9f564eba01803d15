/*
 * For NetworkSecurity devices, gives each module that has no outgoing slots the slot types the
 * product service lists for the module's article under "ScalanceXR300". The new slots are added to
 * the global solution graph. If at least one slot was added, the device subgraph is replaced
 * through RuleHelper. Then inserts a passed fact.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.Services;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.NetworkSecurity.Auto
{
	/// <summary>
	/// Adds available slots to modules without slots.
	/// </summary>
	public class SetSlotsToModulesAutoRule : BaseDeviceAutoRule
	{
		/// <summary>
		///  Rule When
		/// </summary>
		public override bool When()
		{
			if (!base.When())
			{
				return false;
			}

			return IterateDevices((D) => "NetworkSecurity" == D.DeviceTypeId);
		}

		/// <summary>
		/// Registers devices that match to this rule.
		/// </summary>
		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			// New slots go into the global solution graph, while the existing slots are read from
			// deviceGraph.
			ISolutionGraph solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
			Device deviceE = GetDevice(deviceGraph);
			var modules = DeviceHelper.GetModules(deviceGraph, deviceE, false);
			Boolean modified = false;
			foreach (Module module in modules)
			{
				var slotsOutgoing = ModuleHelper.GetSlotsOutgoing(deviceGraph, module);
				// Modules that already have any outgoing slot are left unchanged, so reruns add no
				// duplicates.
				if (!slotsOutgoing.Any())
				{
					// Slots are created and added in ascending SlotPositionInRack order.
					foreach (Slot slot in ProductService.GetSlotTypes(module.Mlfb, "ScalanceXR300").OrderBy(st=>st.SlotPositionInRack).Select(SolutionFactory.CreateSlot ))
					{
						ModuleHelper.AddSlot(solutionGraph, module, slot);
						modified = true;
					}
				}
			}
			// The subgraph is replaced only when something was added. An untouched device keeps
			// its existing facts.
			if (modified)
			{
				RuleHelper.ReplaceDeviceSubGraph(deviceGraph, deviceE, this, solutionGraph, FactLocator);
			}
		}

		/// <summary>
		/// Marks the rule as passed.
		/// </summary>
		public override void Then()
		{
			base.Then();
			FactLocator.Insert(new RulePassedFact<SetSlotsToModulesAutoRule>(), this);
		}
	}
}

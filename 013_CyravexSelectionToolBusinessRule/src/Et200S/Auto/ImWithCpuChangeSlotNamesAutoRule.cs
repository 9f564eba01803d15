using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.Et200S.Auto
{
	/// <summary>
	///     This rule changes the slot names of a interface module in such way, that a CPU uses the "normal" in slot name
	///     while all other modules take a offset of 4.
	/// </summary>
	/// <example>
	///     An interface module plugged without CPU has following slot names:
	///     slot 0 = interface module
	///     slot 1 = first module
	///     slot 2 = second module
	///     slot 3 = third module
	///     An interface module plugged with CPU has following slot names:
	///     slot 2 = CPU
	///     slot 4 = first module
	///     slot 5 = second module
	///     slot 6 = third module
	/// </example>
	public class ImWithCpuChangeSlotNamesAutoRule : BaseDeviceAutoRule
	{
		private const string ImSlotNameCpu = "2";

		private const string ImSlotName = "0";

		/// <summary>
		///     Initializes a new instance of the ImWithCpuChangeSlotNamesAutoRule class.
		/// </summary>
		public ImWithCpuChangeSlotNamesAutoRule()
		{
			RuleType = "Auto";
		}

		/// <summary>
		///     Checks whether the rule holds.
		/// </summary>
		/// <returns>
		///     True, if the rule holds. Otherwise, false.
		/// </returns>
		public override bool When()
		{
			// Only continue if base rule returns true
			if (!base.When())
			{
				return false;
			}

			return IterateDevices(d => "ET200_S" == d.DeviceTypeId);
		}

		public override void Then()
		{
			base.Then();

			var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
			if (solutionGraph == null)
			{
				throw new NullReferenceException("solutionGraph");
			}

			foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>())
			{
				var device = GetDevice(deviceGraph);

				// A single plugged module in the "Cpu" article group is enough to switch the whole
				// device to CPU slot naming.
				var hasCpu =
					device.GetPluggedModulesInRacksByArticleGroup(
						"Cpu",
						deviceGraph,
						ProductService).Any();

				var rack = deviceGraph.GetRacks(device).ToList().FirstOrDefault();
				if (rack != null)
				{
					// The slots being renamed belong to the first entry of the GetRacks(device,
					// false) overload, not to the rack checked above.
					var firstRack = deviceGraph.GetRacks(device, false).FirstOrDefault();
					var slots =
						deviceGraph.GetSlots(firstRack)
							.OrderBy(s => s.SlotPositionInRack).ToList();

					// The name of the second slot by position tells which naming is currently in
					// use. The slot list must therefore hold at least two entries, or the indexer
					// throws. Renaming happens only when the naming does not match the CPU state,
					// which avoids rewriting names on every run.
					if (hasCpu)
					{
						if (slots[1].Name != ImSlotNameCpu)
						{
							RenameSlotsForCpu(slots);
						}
					}
					else
					{
						if (slots[1].Name != ImSlotName)
						{
							RenameSlotsWithoutCpu(slots);
						}
					}
				}
			}
			FactLocator.Insert(new RulePassedFact<ImWithCpuChangeSlotNamesAutoRule>(), this);
		}

		private static void RenameSlotsWithoutCpu(IEnumerable<Slot> slots)
		{
			// Slots are numbered 0, 1, 2 and so on in position order. Slots with a null or empty
			// name are skipped and do not use up a number.
			var i = 0;
			foreach (var slot in slots)
			{
				if (!string.IsNullOrEmpty(slot.Name))
				{
					slot.Name = $"{i}";
					i++;
				}
			}
		}

		private static void RenameSlotsForCpu(IList<Slot> slots)
		{
			// The first slot takes the CPU name "2", and later slots are numbered from 4. For
			// example, positions 0, 1, 2, 3 become 2, 4, 5, 6.
			slots[0].Name = ImSlotNameCpu;
			var i = 4;
			foreach (var slot in slots.Where(s => s.SlotPositionInRack > 0))
			{
				if (!string.IsNullOrEmpty(slot.Name))
				{
					slot.Name = $"{i}";
					i++;
				}
			}
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			WhenResults.Add(new RuleConstraint
			{
				Object = deviceGraph,
				Rule = this
			});
		}
	}
}

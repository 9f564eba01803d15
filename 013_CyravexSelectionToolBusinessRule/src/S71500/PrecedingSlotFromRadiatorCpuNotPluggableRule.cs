/*
 * Rejects an S7-1500 device when the CPU with one specific article number has a module plugged in
 * the slot just before it. The CPU is found among the device's plugged CPUs and its slot is
 * resolved. The slot at the previous position in the first rack is then checked. On violation an
 * Error naming the CPU's article number is added, and the device and its graph are retracted.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S71500
{
	public class PrecedingSlotFromRadiatorCpuNotPluggableRule : BaseDeviceRuleS71500
	{
		public PrecedingSlotFromRadiatorCpuNotPluggableRule()
		{
			RuleType = "Error";
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			var device = GetDevice(deviceGraph);

			if (null == device)
			{
				return;
			}

			var cpus = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Cpu", deviceGraph, ProductService);

			if (!cpus.Any())
			{
				return;
			}

			var radiatorCpu = cpus.FirstOrDefault(cpu => cpu.Mlfb == "6AG1516-3AN00-7AB0");

			if (radiatorCpu == null)
			{
				return;
			}

			var racks = DeviceHelper.GetRacks(deviceGraph, device);

			if (!racks.Any())
			{
				return;
			}

			var rack = racks.FirstOrDefault();

			var slot = ArticleHelper.GetSlot(deviceGraph, radiatorCpu);

			if (slot == null)
			{
				return;
			}

			// Example: a CPU at position 3 leads to position 2 being checked; when no slot is
			// returned for the previous position, nothing is reported.
			var precedingSlot = RackHelper.GetSlot(deviceGraph, rack, slot.SlotPositionInRack - 1);

			if (precedingSlot == null)
			{
				return;
			}

			var precedingModule = SlotHelper.GetModule(deviceGraph, precedingSlot);

			// An empty preceding slot is allowed; only an occupied one is reported.
			if (precedingModule == null)
			{
				return;
			}

			ConstraintViolations.Add(new RuleConstraintViolation
			{
				Object = device,
				Rule = this,
				InvolvedObjects = new object[]
				{
					radiatorCpu.Mlfb
				}
			});
			FactLocator.Retract(device);
			FactLocator.Retract(deviceGraph);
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

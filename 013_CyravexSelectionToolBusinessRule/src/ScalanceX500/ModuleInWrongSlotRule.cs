using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceX500
{
	/// <summary>
	/// ModulesInWrongSlotRule
	/// </summary>
	public class ModuleInWrongSlotRule : BaseDeviceRuleScalanceX500
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ModuleInWrongSlotRule"/> class.
		/// </summary>
		public ModuleInWrongSlotRule()
		{
			RuleType = Base.RuleTypes.Error;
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

			foreach (Rack rack in deviceGraph.GetRacks(device))
			{
				string rackType = rack.RackType;

				// A rack whose type has no slot structure in the product data cannot be checked,
				// so it is skipped.
				var rackStructure = ProductService.GetSlotTypes(rack.Mlfb, device.DeviceTypeId, rackType).ToList();

				if (!rackStructure.Any())
				{
					continue;
				}

				var slots = deviceGraph.GetSlots(rack);

				foreach (var currentSlot in slots)
				{
					// Empty slots are left to the unplugged-modules rule; this rule only judges
					// plugged modules.
					var module = deviceGraph.GetModule(currentSlot);
					if (null == module)
					{
						continue;
					}

					CheckModuleSlotPosition(currentSlot, module, device, rackStructure, deviceGraph);
				}
			}
		}

		/// <summary>
		/// Checks the module slot position.
		/// </summary>
		/// <param name="currentSlot">The slot.</param>
		/// <param name="module">The module.</param>
		/// <param name="device">The device.</param>
		/// <param name="rackStructure">The rack structure.</param>
		/// <param name="deviceGraph">The device graph.</param>
		/// <exception cref="Cyravex.Rule.RuleException">module is null</exception>
		private void CheckModuleSlotPosition(Slot currentSlot, Module module, Device device, IEnumerable<SlotType> rackStructure, ISolutionGraph deviceGraph)
		{
			// Callers already skip empty slots, so a null here means the caller broke that
			// precondition.
			if (null == module)
			{
				throw new Rule.RuleException(this, "module is null");
			}

			if (!ProductService.AllowToSelectSlot(currentSlot, module.Mlfb, false, device.DeviceTypeId, deviceGraph))
			{
				var possibleSlots = ProductService.GetSlotAssignment(module.Mlfb);
				var possibleSlotNames = new StringBuilder();
				if (possibleSlots != null)
				{
					var rackStructureSlots = rackStructure.ToList();
					foreach (var possibleSlotType in possibleSlots)
					{
						// Only slots the module may use that also exist in this rack are offered,
						// so the list fits the actual rack.
						var possibleSlot = rackStructureSlots.Where(slotType => slotType.SlotId == possibleSlotType.SlotId).FirstOrDefault();

						if (null != possibleSlot)
						{
							// Each name is followed by ", ", so a list of two slots reads "A, B, "
							// with a trailing separator.
							possibleSlotNames.Append(possibleSlotType.SlotName + ", ");
						}
					}
				}

				// The violation carries the module, the slot it sits in now and the allowed slot
				// names, in that order.
				ConstraintViolations.Add(new Rule.RuleConstraintViolation
					{
						Object = device,
						Rule = this,
						InvolvedObjects = new object[] { module, currentSlot.Name, possibleSlotNames.ToString() }
					});

				// Retracting the device keeps other rules from working on it once it is in error;
				// the device graph itself stays.
				FactLocator.Retract(device);
			}
		}

		/// <summary>
		/// Whens this instance.
		/// </summary>
		/// <returns>true, if valid</returns>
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

#region Using

using System;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

#endregion

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
	/// <summary>
	/// Class MaxModuleCountRule.
	/// </summary>
	public class MaxModuleCountRule : BaseDeviceRuleEt200Sp
	{
		/// <summary>Initializes a new instance of the <see cref="MaxModuleCountRule" /> class.
		/// </summary>
		public MaxModuleCountRule()
		{
			RuleType = "Error";
		}

		/// <summary>
		/// Called when [device selected].
		/// </summary>
		/// <param name="deviceGraph">The device graph.</param>
		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			var device = GetDevice(deviceGraph);
			var racks = deviceGraph.GetRacks(device);
			if (racks == null)
			{
				return;
			}

			var list = racks.ToList();
			if (!list.Any())
			{
				return;
			}

			// The first rack is treated as the central rack, and its slot 0 is expected to hold
			// the interface module.
			var rack = list[0];
			if (null == rack)
			{
				// A null rack or slot is treated as an inconsistent graph and raises an exception
				// rather than being skipped.
				throw new RuleException(this, "central rack doesn not exist");
			}

			var slot = deviceGraph.GetSlot(rack, 0);
			if (null == slot)
			{
				throw new RuleException(this, "slot does not exist");
			}

			var module = deviceGraph.GetModule(slot);
			if (null == module || !ProductService.IsMemberOfArticleGroup(module.Mlfb, "Interfacemodule"))
			{
				// no interface module plugged, we cannot check this parameter without a tech unit
				return;
			}

			// The module limit comes from the interface module's article property.
			var maxModuleCount = ProductService.GetArticlePropertyValue(module.Mlfb, "MaxModuleCount").AsInt();
			var res = CalculationService.CalculateValueWithUnit("Limits.ModuleCount.Current", device, deviceGraph);
			// If the calculated module count does not parse as an integer, nothing is reported.
			if (!int.TryParse(res.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out int moduleCount))
			{
				return;
			}

			// Reaching exactly the maximum passes. The violation carries the interface module and
			// the limit.
			if (moduleCount > maxModuleCount)
			{
				var involvedObjects = new object[] { module, maxModuleCount };
				RuleConstraintViolation constraint = new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = involvedObjects };

				ConstraintViolations.Add(constraint);
				FactLocator.Retract(device);
				FactLocator.Retract(deviceGraph);
			}
		}

		/// <summary>
		/// Called when [before selection update].
		/// </summary>
		/// <returns></returns>
		public override bool When()
		{
			if (!base.When())
			{
				return false;
			}

			IterateDevices(d => d.DeviceTypeId == "ET200_SP");

			return false;
		}
	}
}

/*
 * Flags an ET200_SP device whose calculated input address space exceeds its calculated maximum,
 * but only once an interface module is plugged in one of its racks. When selects the devices.
 * OnDeviceSelected reads both limits from CalculationService and may lower the current value
 * through ChangedAdressSpaceByEnergyMeters. On excess it records an Error violation and retracts
 * the device and its graph.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
	/// <summary>Class AdressSpaceInputExceededRule, for ET200 SP
	/// </summary>
	public class AdressSpaceInputExceededRule : BaseDeviceRuleEt200Sp
	{
		/// <summary>Initializes a new instance of the <see cref="AdressSpaceInputExceededRule" /> class.
		/// </summary>
		public AdressSpaceInputExceededRule()
		{
			RuleType = "Error";
		}

		/// <summary>
		/// Changed the adress space for the energy meter modules
		/// </summary>
		/// <param name="pluggedModules">The plugged modules.</param>
		/// <param name="addressSpace">The current address space.</param>
		/// <returns></returns>
		private int ChangedAdressSpaceByEnergyMeters(IEnumerable<Module> pluggedModules, int addressSpace)
		{
			// Counts the modules that are in the EnergyMeter group but not in the Siplus group and
			// subtracts 42 for each, so three such meters lower 300 to 300 - 3 * 42 = 174.
			var energyMeters = pluggedModules.Where(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "EnergyMeter") &&
															!ProductService.IsMemberOfArticleGroup(module.Mlfb, "Siplus"));
			if (energyMeters.Any())
			{
				addressSpace -= energyMeters.Count() * 42;
			}

			return addressSpace;
		}

		/// <summary>Called when [device selected].
		/// </summary>
		/// <param name="deviceGraph">The device graph.</param>
		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			bool havePlugableModules = false;

			var device = GetDevice(deviceGraph);

			// Without any interface module plugged in the racks, the rule stops and adds no
			// violation.
			var haveInterfaceModule = DeviceHelper.GetArticlesPluggedInRacks(deviceGraph, device).Any(x => ProductService.IsMemberOfArticleGroup(x.Mlfb, "Interfacemodule"));
			if (!haveInterfaceModule)
			{
				return;
			}

			// The slots of all racks are flattened into one sequence. The check below runs at most
			// once, on the first slot that holds a Module, because the flag is never cleared and
			// that block always returns.
			var slotsOfRacks = deviceGraph.GetRacks(device).Select(rack => deviceGraph.GetSlots(rack).ToList()).SelectMany(slots => slots);
			foreach (var slot in slotsOfRacks)
			{
				var articles = deviceGraph.GetArticles(slot);
				foreach (var article in articles)
				{
					if (article is Module)
					{
						havePlugableModules = true;
					}
				}

				if (havePlugableModules)
				{
					// If either calculated value does not parse as an integer under the invariant
					// culture, the rule ends without a violation.
					if (!int.TryParse(CalculationService.CalculateValueWithUnit("Limits.AdressSpaceIn.Current", device, deviceGraph).ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out int addressSpaceInput))
					{
						return;
					}

					if (!int.TryParse(CalculationService.CalculateValueWithUnit("Limits.AdressSpaceIn.Max", device, deviceGraph).ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out int maxAddressSpaceInput))
					{
						return;
					}

					var pluggedModules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device);
					// The energy meter reduction applies only when a module with exactly this Mlfb
					// is among the plugged modules.
					if (pluggedModules.FirstOrDefault(module => module.Mlfb == "6ES7155-6AR00-0AN0") != null)
					{
						addressSpaceInput = ChangedAdressSpaceByEnergyMeters(pluggedModules, addressSpaceInput);
					}

					if (addressSpaceInput > maxAddressSpaceInput & haveInterfaceModule)
					{
						// The violation carries the adjusted current value and the maximum as
						// involved objects, and the device and graph facts are retracted
						// afterwards.
						ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { addressSpaceInput, maxAddressSpaceInput } });
						FactLocator.Retract(device);
						FactLocator.Retract(deviceGraph);
					}
					return;
				}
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

			return IterateDevices(d => d.DeviceTypeId == "ET200_SP");
		}
	}
}

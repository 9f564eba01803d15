using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
	/// <summary>Class AdressSpaceOutputExceededRule
	/// </summary>
	public class AdressSpaceOutputExceededRule : BaseDeviceRuleEt200Sp
	{
		/// <summary>Initializes a new instance of the <see cref="AdressSpaceOutputExceededRule" /> class.
		/// </summary>
		public AdressSpaceOutputExceededRule()
		{
			RuleType = "Error";
		}

		/// <summary>
		/// Changed the adress space for the energy meter modules
		/// </summary>
		/// <param name="pluggedModules">The plugged modules.</param>
		/// <param name="addressSpace">The current address space.</param>
		/// <returns></returns>
		private ValueWithUnit ChangedAdressSpaceByEnergyMeters(IEnumerable<Module> pluggedModules, ValueWithUnit addressSpace)
		{
			var energyMeters = pluggedModules.Where(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "EnergyMeter") &&
															!ProductService.IsMemberOfArticleGroup(module.Mlfb, "Siplus"));
			// Each EnergyMeter that is not Siplus takes 42 bytes off the output space. Three
			// meters reduce 300 bytes to 174, and with no meters the value is unchanged.
			return addressSpace - (energyMeters.Count() * 42).As(Unit.Byte);
		}

		/// <summary>Called when [device selected].
		/// </summary>
		/// <param name="deviceGraph">The device graph.</param>
		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			var device = GetDevice(deviceGraph);

			// Without an interface module in the racks there is no output limit to check.
			if (!DeviceHelper.GetArticlesPluggedInRacks(deviceGraph, device).Any(x => ProductService.IsMemberOfArticleGroup(x.Mlfb, "Interfacemodule")))
			{
				return;
			}

			var addressSpaceOutput = CalculationService.CalculateValueWithUnit("Limits.AdressSpaceOut.Current", device, deviceGraph);
			var maxAddressSpaceInOutput = CalculationService.CalculateValueWithUnit("Limits.AdressSpaceOut.Max", device, deviceGraph);

			var pluggedModules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).ToList();

			// The energy meter correction applies only when a module with this exact article
			// number is plugged.
			if (pluggedModules.FirstOrDefault(module => module.Mlfb == "6ES7155-6AR00-0AN0") != null)
			{
				addressSpaceOutput = ChangedAdressSpaceByEnergyMeters(pluggedModules, addressSpaceOutput);
			}
			

			// The comparison is strict, so using exactly the maximum passes. Both values are
			// reported as whole bytes.
			if (addressSpaceOutput > maxAddressSpaceInOutput)
			{
				ConstraintViolations.Add(new RuleConstraintViolation
				{
					Object = device,
					Rule = this,
					InvolvedObjects = new object[] { addressSpaceOutput.AsUnit(Unit.Byte).AsInt(), maxAddressSpaceInOutput.AsUnit(Unit.Byte).AsInt() }
				});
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

			return IterateDevices(d => d.DeviceTypeId == "ET200_SP");
		}
	}
}

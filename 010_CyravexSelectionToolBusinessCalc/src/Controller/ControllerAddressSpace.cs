/*
 * Computes the input or output address space of a controller's plugged modules for several
 * controller families. Each family's partial calculation service picks the modules and hands them,
 * together with its own digital and analog address space functions, to the shared Sum. For each
 * module and signal kind, Sum decides whether to add a value and whether the total is still
 * complete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Units;
using static Cyravex.Business.SelectionTool.Model.ArticleProperties.Values;

namespace Cyravex.SelectionTool.Business.Calculation.Controller
{
	/// <summary>
	/// Sums the input or output address space of the modules of a controller, with the address
	/// space functions of its family.
	/// </summary>
	internal static class ControllerAddressSpace
	{
		/// <summary>
		/// Digital and analog address space of every module in a digital or analog group of the
		/// direction ("Input" or "Output"); a CPU adds its onboard signals. The sum is given in whole
		/// bytes; a module of a signal group without its signal count marks the result incomplete.
		/// </summary>
		public static CalculationResult Sum(IEnumerable<Module> modules, IProductService productService, string direction,
			Func<Module, ValueWithUnit> digital, Func<Module, ValueWithUnit> analog)
		{
			// The sum starts at zero bytes; every amount is converted to bytes before it is added.
			var sum = ValueWithUnit.Create("0", Unit.Byte);
			var isComplete = true;
			foreach (var module in modules)
			{
				// A CPU is checked for both kinds even outside the signal groups, so its onboard
				// signals are picked up.
				var isCpu = productService.IsMemberOfArticleGroup(module.Mlfb, "Cpu");
				foreach (var kind in new[] { "Digital", "Analog" })
				{
					// Group names are built from strings. For Input, the digital pass checks
					// DigitalInput or DigitalInputInputOutput is not used; it checks DigitalInput
					// or DigitalInputOutput, and the analog pass checks AnalogInput or
					// AnalogInputOutput.
					var inGroup = productService.IsMemberOfArticleGroup(module.Mlfb, kind + direction)
						|| productService.IsMemberOfArticleGroup(module.Mlfb, kind + "InputOutput");
					if (!isCpu && !inGroup)
					{
						continue;
					}

					// The count property (such as DigitalInputCount) only decides whether to add;
					// the amount comes from the delegate. Example: a CPU in no DigitalInput group
					// and without that count adds nothing and stays complete. A non-CPU module in
					// DigitalInput without the count makes the result Incomplete.
					if (productService.GetArticlePropertyValue(module.Mlfb, kind + direction + "Count").IsNull)
					{
						// A CPU without onboard signals of this kind adds nothing.
						isComplete &= !inGroup;
						continue;
					}

					// Only the matching delegate is called for each kind, and its result is
					// converted to bytes.
					sum += (kind == "Digital" ? digital(module) : analog(module)).AsUnit(Unit.Byte);
				}
			}

			// Rounding happens once, on the total, so the fractional byte shares of several
			// modules are combined before the result is rounded.
			return new CalculationResult(sum.Ceiling(), isComplete ? CalculationStatus.Complete : CalculationStatus.Incomplete);
		}
	}

	internal partial class CalculationServiceS71200
	{
		private CalculationResult CalculateAdressSpaceInput(Device device, ISolutionGraph solutionGraph)
		{
			// Only modules of the signal input groups or of the Cpu group are passed, and Sum
			// applies its own group checks on top.
			var modules = GetPluggedModules(device, solutionGraph, ArticleGroup.SignalInputModules.Concat(new[] { "Cpu" }).ToList());
			return ControllerAddressSpace.Sum(modules, ProductService, "Input", CalculateAdressSpaceDigitalInput, CalculateAdressSpaceAnalogInput);
		}

		private CalculationResult CalculateAdressSpaceOutput(Device device, ISolutionGraph solutionGraph)
		{
			var modules = GetPluggedModules(device, solutionGraph, ArticleGroup.SignalOutputModules.Concat(new[] { "Cpu" }).ToList());
			return ControllerAddressSpace.Sum(modules, ProductService, "Output", CalculateAdressSpaceDigitalOutput, CalculateAdressSpaceAnalogOutput);
		}
	}

	internal partial class CalculationServiceS71500
	{
		private CalculationResult CalculateAdressSpaceInput(Device device, ISolutionGraph solutionGraph)
		{
			// Every module plugged in the racks is passed; Sum skips the modules that are neither
			// CPUs nor in a matching signal group.
			return ControllerAddressSpace.Sum(DeviceHelper.GetModulesPluggedInRacks(solutionGraph, device), ProductService, "Input",
				CalculateAdressSpaceDigitalInput, CalculateAdressSpaceAnalogInput);
		}

		private CalculationResult CalculateAdressSpaceOutput(Device device, ISolutionGraph solutionGraph)
		{
			return ControllerAddressSpace.Sum(DeviceHelper.GetModulesPluggedInRacks(solutionGraph, device), ProductService, "Output",
				CalculateAdressSpaceDigitalOutput, CalculateAdressSpaceAnalogOutput);
		}
	}

	internal partial class CalculationServiceS7300
	{
		private CalculationResult CalculateAdressSpaceInput(Device device, ISolutionGraph solutionGraph)
		{
			return ControllerAddressSpace.Sum(DeviceHelper.GetModulesPluggedInRacks(solutionGraph, device), ProductService, "Input",
				CalculateAdressSpaceDigitalInput, CalculateAdressSpaceAnalogInput);
		}

		private CalculationResult CalculateAdressSpaceOutput(Device device, ISolutionGraph solutionGraph)
		{
			return ControllerAddressSpace.Sum(DeviceHelper.GetModulesPluggedInRacks(solutionGraph, device), ProductService, "Output",
				CalculateAdressSpaceDigitalOutput, CalculateAdressSpaceAnalogOutput);
		}
	}

	public partial class CalculationServiceS7400
	{
		private CalculationResult CalculateAdressSpaceInput(Device device, ISolutionGraph solutionGraph)
		{
			return ControllerAddressSpace.Sum(DeviceHelper.GetModulesPluggedInRacks(solutionGraph, device), _productService, "Input",
				CalculateAdressSpaceDigitalInput, CalculateAdressSpaceAnalogInput);
		}

		private CalculationResult CalculateAdressSpaceOutput(Device device, ISolutionGraph solutionGraph)
		{
			return ControllerAddressSpace.Sum(DeviceHelper.GetModulesPluggedInRacks(solutionGraph, device), _productService, "Output",
				CalculateAdressSpaceDigitalOutput, CalculateAdressSpaceAnalogOutput);
		}
	}
}

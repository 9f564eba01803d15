/*
 * Builds the overview rows that compare target and actual signal counts, plus one device-count
 * row. Row data from the central modules and from all decentral units is expanded into rows per
 * signal type, and the device-count row is appended. AccumulateData then groups these rows by name
 * and yields one row for each entry of OverviewRowNames, in that order. For the plain and failsafe
 * digital and analog input and output rows, the actual value is recomputed from the modules
 * plugged in the devices' racks. Targets always come from the row data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation;
using Cyravex.SelectionTool.Product.PlantConfigurator.ValueObjects;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Helper
{
	internal static class OverviewRowHelper
	{
		public static IEnumerable<OverviewRow> GetOverviewData(ServiceWrapper service, ISolutionGraph solutionGraph, IGraph model, IEnumerable<Device> allDevices)
		{
			var data = new List<OverviewRow>();
			var centralModuleRowData = ModuleRowDataHelper.GetCentralModuleRowData(service, model);
			var decentralModuleRowData = ModuleRowDataHelper.GetModuleRowDataForAllUnits(service, model);
			data.AddRange(centralModuleRowData.SelectMany(CreateOverviewRows));
			data.AddRange(decentralModuleRowData.SelectMany(CreateOverviewRows));

			// Reuses the list or materialises it once, because the devices are enumerated twice:
			// once for the count and once for the plugged modules.
			var devices = allDevices as IList<Device> ?? allDevices.ToList();
			data.AddRange(GetDeviceCountOverviewRows(devices));

			// This is lazy and is only evaluated when AccumulateData calls ToList.
			var modules = devices.SelectMany(device => DeviceHelper.GetModulesPluggedInRacks(solutionGraph, device));

			return AccumulateData(service, data, modules);
		}

		/// <summary>
		/// This order is the output order. Rows whose name is not listed, such as the module-count
		/// rows from the default case of CreateNormalOverviewRows, are dropped by AccumulateData.
		/// </summary>
		private static readonly IEnumerable<string> OverviewRowNames = new[]
		{
			"PlantConfigurator.ModuleTypes.DigitalInput",
			"PlantConfigurator.ModuleTypes.DigitalOutput",
			"PlantConfigurator.ModuleTypes.DigitalInputOutput",
			"PlantConfigurator.ModuleTypes.AnalogInput",
			"PlantConfigurator.ModuleTypes.AnalogOutput",
			"PlantConfigurator.ModuleTypes.AnalogInputOutput",
			"PlantConfigurator.ModuleTypes.FailsafeDigitalInput",
			"PlantConfigurator.ModuleTypes.FailsafeDigitalOutput",
			"PlantConfigurator.Result.DeviceCount",
		};

		/// <summary>
		/// Rows named here are yielded with addToTable set to false.
		/// </summary>
		private static readonly IEnumerable<string> OverviewRowsWithoutTarget = new[]
		{
			"PlantConfigurator.Result.DeviceCount",
		};

		private static IEnumerable<OverviewRow> AccumulateData(ServiceWrapper service, IEnumerable<OverviewRow> allModuleData, IEnumerable<Module> allModules)
		{
			var modules = allModules.ToList();
			var groupedByName = allModuleData.GroupBy(data => data.Name).ToList();
			foreach (var rowName in OverviewRowNames)
			{
				// When no row of this name was produced, the grouping is null, so both target and
				// actual fall back to 0.
				var groupings = groupedByName.FirstOrDefault(grouping => grouping.Key == rowName);
				var target = groupings?.Sum(row => row.Target) ?? 0;
				var actual = groupings?.Sum(row => row.Actual) ?? 0;

				switch (rowName)
				{
					case "PlantConfigurator.ModuleTypes.DigitalInput":
					case "PlantConfigurator.ModuleTypes.DigitalOutput":
					case "PlantConfigurator.ModuleTypes.AnalogInput":
					case "PlantConfigurator.ModuleTypes.AnalogOutput":
						// This replaces the summed actual with signal counts read from the plugged
						// modules. rowName itself is the lookup key in the signal-count property
						// mapping. The input/output mixed rows are not in this switch, so they
						// keep the actuals summed from the row data.
						actual = modules.Sum(module => GetSignalCount(service, module, rowName, false));
						break;
					case "PlantConfigurator.ModuleTypes.FailsafeDigitalInput":
						actual = modules.Sum(module => GetSignalCount(service, module, "PlantConfigurator.ModuleTypes.DigitalInput", true));
						break;
					case "PlantConfigurator.ModuleTypes.FailsafeDigitalOutput":
						actual = modules.Sum(module => GetSignalCount(service, module, "PlantConfigurator.ModuleTypes.DigitalOutput", true));
						break;
				}

				// For example, a target of 16 and an actual of 24 give a rest of 8; a shortfall
				// gives a negative rest.
				var rest = actual - target;

				var addToTable = !OverviewRowsWithoutTarget.Contains(rowName);
				yield return new OverviewRow(rowName, target, actual, rest, addToTable);
			}
		}

		/// <summary>
		/// Returns the module's signal count from its article properties, or 0 when the module does
		/// not belong to the requested failsafe class or lacks the property.
		/// </summary>
		private static int GetSignalCount(ServiceWrapper service, Module module, string signalType, bool failsafe)
		{
			// For articles other than failsafe 1200 CPUs, a module counts only when its failsafe
			// state matches the requested one. Failsafe 1200 CPUs skip this check.
			if (failsafe != service.IsFailsafe(module.Mlfb) && !service.IsFailsafe1200Cpu(module.Mlfb))
				return 0;
			// A failsafe 1200 CPU therefore adds its signals only to the non-failsafe rows.
			if (service.IsFailsafe1200Cpu(module.Mlfb) && failsafe)
				return 0;

			var propertyName = DatabaseMappings.ModuleTypeSignalCountPropertyMapping[signalType];
			return service.HasProperty(module.Mlfb, propertyName)
						? service.GetIntPropertyValue(module.Mlfb, propertyName)
						: 0;
		}

		/// <summary>
		/// Each ModuleRowData yields its normal rows first and then at most one mixed row.
		/// </summary>
		private static IEnumerable<OverviewRow> CreateOverviewRows(ModuleRowData data)
		{
			return CreateNormalOverviewRows(data).Concat(CreateMixedOverviewRows(data));
		}

		/// <summary>
		/// Input/output module types are split into separate input and output rows, and
		/// one-direction types use only their own side. For example, DigitalInputOutput with input
		/// target 8 and input actual 16 gives a DigitalInput row of 8, 16, rest 8. Any other type
		/// yields its module count as both target and actual, with a rest of 0.
		/// </summary>
		private static IEnumerable<OverviewRow> CreateNormalOverviewRows(ModuleRowData data)
		{
			var unusedSignalCountInput = data.ActualSignalCountInput - data.TargetSignalCountInput;
			var unusedSignalCountOutput = data.ActualSignalCountOutput - data.TargetSignalCountOutput;
			switch (data.ModuleType)
			{
				case "PlantConfigurator.ModuleTypes.AnalogInputOutput":
					yield return new OverviewRow("PlantConfigurator.ModuleTypes.AnalogInput", data.TargetSignalCountInput, data.ActualSignalCountInput, unusedSignalCountInput);
					yield return new OverviewRow("PlantConfigurator.ModuleTypes.AnalogOutput", data.TargetSignalCountOutput, data.ActualSignalCountOutput, unusedSignalCountOutput);
					break;
				case "PlantConfigurator.ModuleTypes.DigitalInputOutput":
					yield return new OverviewRow("PlantConfigurator.ModuleTypes.DigitalInput", data.TargetSignalCountInput, data.ActualSignalCountInput, unusedSignalCountInput);
					yield return new OverviewRow("PlantConfigurator.ModuleTypes.DigitalOutput", data.TargetSignalCountOutput, data.ActualSignalCountOutput, unusedSignalCountOutput);
					break;
				case "PlantConfigurator.ModuleTypes.AnalogInput":
				case "PlantConfigurator.ModuleTypes.DigitalInput":
				case "PlantConfigurator.ModuleTypes.FailsafeDigitalInput":
					yield return new OverviewRow(data.ModuleType, data.TargetSignalCountInput, data.ActualSignalCountInput, unusedSignalCountInput);
					break;
				case "PlantConfigurator.ModuleTypes.AnalogOutput":
				case "PlantConfigurator.ModuleTypes.DigitalOutput":
				case "PlantConfigurator.ModuleTypes.FailsafeDigitalOutput":
					yield return new OverviewRow(data.ModuleType, data.TargetSignalCountOutput, data.ActualSignalCountOutput, unusedSignalCountOutput);
					break;
				default:
					yield return new OverviewRow(data.ModuleType, data.ModuleCount, data.ModuleCount, 0);
					break;
			}
		}

		/// <summary>
		/// The mixed row carries only ActualMixedSignalCount, with target and rest 0. Failsafe
		/// digital types feed the digital mixed row, and unknown types yield nothing.
		/// </summary>
		private static IEnumerable<OverviewRow> CreateMixedOverviewRows(ModuleRowData data)
		{
			switch (data.ModuleType)
			{
				case "PlantConfigurator.ModuleTypes.AnalogInputOutput":
				case "PlantConfigurator.ModuleTypes.AnalogInput":
				case "PlantConfigurator.ModuleTypes.AnalogOutput":
					yield return new OverviewRow("PlantConfigurator.ModuleTypes.AnalogInputOutput", 0, data.ActualMixedSignalCount, 0);
					break;
				case "PlantConfigurator.ModuleTypes.DigitalInputOutput":
				case "PlantConfigurator.ModuleTypes.DigitalInput":
				case "PlantConfigurator.ModuleTypes.DigitalOutput":
				case "PlantConfigurator.ModuleTypes.FailsafeDigitalInput":
				case "PlantConfigurator.ModuleTypes.FailsafeDigitalOutput":
					yield return new OverviewRow("PlantConfigurator.ModuleTypes.DigitalInputOutput", 0, data.ActualMixedSignalCount, 0);
					break;
			}
		}

		private static IEnumerable<OverviewRow> GetDeviceCountOverviewRows(IEnumerable<Device> allDevices)
		{
			// Yields a single row whose actual is the number of devices; AccumulateData later
			// marks it as not added to the table.
			yield return new OverviewRow("PlantConfigurator.Result.DeviceCount", 0, allDevices.Count(), 0);
		}
	}
}

/*
 * Computes limit values and detail tables for one device by looking at the modules plugged into
 * its racks and reading their article properties and group memberships from the shared product
 * service. CalculateAsResult and CalculateDetails map a value name to a single calculation, and
 * most of that work is passed on to static helpers. The shared product service is the only state
 * these methods use. CalculateLoadPowerCurrent reads the table produced by CalculatePowerSegments,
 * so it relies on that table's column layout. The detailed address-space table has one row for
 * each signal, CPU or technology module, grouped rack by rack.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.SelectionTool.Business.Calculation.Motion;
using Cyravex.Units;
using Module = Cyravex.Business.SelectionTool.Model.Module;

namespace Cyravex.SelectionTool.Business.Calculation.Controller
{	
	internal partial class CalculationServiceS71500 : CalculationServiceBase
	{
		/// <summary>
		/// Passes the product service to the base class, and every calculation here reads it
		/// through ProductService.
		/// </summary>
		public CalculationServiceS71500(IProductService productService) : base(productService)
        {
        }

		/// <summary>
		/// Modules that should be ignored when calculating module count.
		/// </summary>
		private static IEnumerable<string> NotForModuleCout
		{
			// Because this is an iterator, each enumeration yields the three group names again.
			// CalculateModuleCount intersects a module's group names with them, so a module in any
			// one of these groups is left out of the count.
			get
			{
				yield return "Powermodule";
				yield return "PowerSupply";
				yield return "Cpu";
			}
		}

		/// <summary>
		/// Calculates the analog input address space for the given module.
		/// </summary>
		/// <param name="countModule"></param>
		/// <returns></returns>
		private ValueWithUnit CalculateAdressSpaceAnalogInput(Module countModule)
		{
			return AddressSpaceHelperS71500.AnalogInput(ProductService, countModule);
		}

		/// <summary>
		/// Calculates the analog output address space for the given module.
		/// </summary>
		/// <param name="countModule"></param>
		/// <returns></returns>
		private ValueWithUnit CalculateAdressSpaceAnalogOutput(Module countModule)
		{
			return AddressSpaceHelperS71500.AnalogOutput(ProductService, countModule);
		}

		/// <summary>
		/// Calculates the digital input address space for the given module.
		/// </summary>
		/// <param name="countModule"></param>
		/// <returns></returns>
		private ValueWithUnit CalculateAdressSpaceDigitalInput(Module countModule)
		{
			return AddressSpaceHelperS71500.DigitalInput(ProductService, countModule);
		}

		/// <summary>
		/// Calculates the digital output address space for the given module.
		/// </summary>
		/// <param name="countModule"></param>
		/// <returns></returns>
		private ValueWithUnit CalculateAdressSpaceDigitalOutput(Module countModule)
		{
			return AddressSpaceHelperS71500.DigitalOutput(ProductService, countModule);
		}

		/// <summary>
		/// Calculates a value for the given name for the article.
		/// </summary>
		/// <param name="valueName"></param>
		/// <param name="solutionGraph"></param>
		/// <param name="device"></param>
		/// <returns></returns>
		public override CalculationResult CalculateAsResult(string valueName, Device device, ISolutionGraph solutionGraph)
		{
			// Names are matched by exact string equality, so a caller must pass each key exactly
			// as written here, including "Limist.PowerSegments". Any other name throws, with the
			// requested name included in the message.
			switch (valueName)
			{
				case "Limits.ModuleCount.Current":
					return CalculateModuleCount(device, solutionGraph);
				case "Limits.ModuleCount.Max":
					return CalculateMaxModuleCount(device, solutionGraph);
				case "Limits.DeviceDimension.Width":
					return CalculateDeviceDimensionWidth(device, solutionGraph);
				case "Limits.DeviceDimension.Height":
					return CalculateDeviceDimensionHeight(device, solutionGraph);
				case "Limits.DeviceDimension.Depth":
					return CalculateDeviceDimensionDepth(device, solutionGraph);
				case "Limits.PowerLoss.Typic":
					return CalculatePowerLoss(device, solutionGraph);
				case "Limits.AdressSpaceIn.Current":
					return CalculateAdressSpaceInput(device, solutionGraph);
				case "Limits.AdressSpaceIn.Max":
					return CalculateMaxAdressSpaceInput(device, solutionGraph);
				case "Limits.AdressSpaceOut.Current":
					return CalculateAdressSpaceOutput(device, solutionGraph);
				case "Limits.AdressSpaceOut.Max":
					return CalculateMaxAdressSpaceOutput(device, solutionGraph);
				case "Limits.InputOutputSignals":
					return CalculateInputOutputSignals(device, solutionGraph);
				case "Limist.PowerSegments":
					return CalculatePowerSegments(device, solutionGraph);
				case "Limits.LoadPower.Current":
					return CalculateLoadPowerCurrent(device, solutionGraph);
				case "Limits.LoadPower.Max":
					return CalculateLoadPowerMax(device, solutionGraph);
				case "Limits.DeviceDimensionModules.Width":
					return CalculateDeviceDimensionModulesWidth(device, solutionGraph);
				case "Limits.MotionCpuLoad":
					return CalculateMotionCpuLoadSum(device, solutionGraph);
				case "Limits.MotionProcessingTime.Typic":
					return CalculateMotionProcessingTime(device, solutionGraph);
				case "Limits.CurrentConsumption":
					// These two current-consumption keys go straight to the DC 24 V helper, which
					// takes the product service, graph and device in that order, not the
					// device-first order used by the other helpers.
					return CalculationHelperDc24V.CalculateCurrentConsumptionSummaryForArticlesInRack(ProductService, solutionGraph, device);
				case "Limits.LimitsSumCurrentConsumption":
					return CalculationHelperDc24V.CalculateSumCurrentConsumptionForArticlesInRack(ProductService, solutionGraph, device);
				case "Limits.SafetyReactionTime.Max":
					return this.CalculateSafetyReactionTime(device, solutionGraph);
				default:
					throw new CalculationServiceException("Calculation Controller-1500 for " + valueName + " not possible!");
			}
		}
		
		private CalculationResult CalculateSafetyReactionTime(Device device, ISolutionGraph solutionGraph)
		{
			// The helper's raw value is wrapped in a CalculationResult without an explicit status.
			var result=CalculationHelperSafetyReactionTime.CalculateSafetyReactionTime (solutionGraph, ProductService, device);

			return new CalculationResult (result);
		}

	
		/// <summary>
		/// Current consumption for a single article is computed by the DC 24 V helper from that
		/// article's position in its rack.
		/// </summary>
		public override CurrentConsumptionInfo CalculateCurrentConsumption(Article article, ISolutionGraph solutionGraph)
		{
			return CalculationHelperDc24V.CalculateCurrentConsumptionInRack(ProductService, solutionGraph, article);
		}

		/// <summary>
		/// Calculates a detailed address space table for an S7-1500.
		/// </summary>
		/// <param name="device"></param>
		/// <param name="solutionGraph"></param>
		/// <returns></returns>
		private DataTable CalculateDetailedAdressSpace(Device device, ISolutionGraph solutionGraph)
		{
			// Racks come back already ordered, so rows in the table follow rack order and then the
			// order of plugged modules within each rack.
			List<Rack> racks = DetailedCalculationHelper.GetOrderedRacks(device, solutionGraph);
			string[] columns = {
				"Limits.OrderNumber",
				"MDC.CO.Slot",
				"Limits.AdressSpaceIn.Current",
				"Limits.AdressSpaceIn.Max",
				"Limits.AdressSpaceOut.Current",
				"Limits.AdressSpaceOut.Max"
			};
			// The table gets one column for each name in the columns array, and the values in each
			// added row must follow that same order.
			DataTable result = DetailedCalculationHelper.GetEmptyDataTableWithColumns(columns.Length, columns);
		
			// A rack suffix is added only when there are several racks. For example, slot "3" in
			// rack "R1" becomes "3(R1)" with two racks but stays "3" with one rack; a rack with a
			// null name adds no suffix.
			bool multipleRacks = racks.Count > 1;
			foreach (Rack rack in racks)
			{				
				foreach (Module module in RackHelper.GetPluggedModules(solutionGraph, rack))
				{
					// Only modules in a signal input or output group, or in the Cpu or
					// TechnologyModule group, get a row.
					if (CheckIfModuleBelongsToSignalModules(module.Mlfb))
					{
						// The slot name is formatted with the invariant culture, so the position
						// text does not depend on the user's locale.
						string position = ArticleHelper.GetSlot(solutionGraph, module).Name.ToString(System.Globalization.CultureInfo.InvariantCulture);
						if (multipleRacks)
                        {
							position += rack.Name != null ? "(" + rack.Name + ")" : string.Empty;
						}
						
						ValueWithUnit positionResult = ValueWithUnit.Create(position, Unit.String);
						//determine which modules do have digital and/or analog input/output
						bool hasOutput = false;
						bool hasInput = false;
						// All four parts start as null Bit values, so a module that matches no
						// group keeps null parts.
						ValueWithUnit inputAnalog = ValueWithUnit.CreateNull(Unit.Bit);
						ValueWithUnit inputDigital = ValueWithUnit.CreateNull(Unit.Bit);
						ValueWithUnit outputAnalog = ValueWithUnit.CreateNull(Unit.Bit);
						ValueWithUnit outputDigital = ValueWithUnit.CreateNull(Unit.Bit);
						// The analog chain and the digital chain are checked separately, so a
						// module can get both analog and digital values. Within each chain the
						// combined input/output group is tested first, so a module that is in it
						// and also in a single-direction group gets both directions.
						if (ProductService.IsMemberOfArticleGroup(module.Mlfb, "AnalogInputOutput"))
                        {
							inputAnalog = AddressSpaceHelperS71500.AnalogInput(ProductService, module);
							outputAnalog = AddressSpaceHelperS71500.AnalogOutput(ProductService, module);
							hasInput = true;
							hasOutput = true;
						}
						else if (ProductService.IsMemberOfArticleGroup(module.Mlfb, "AnalogInput"))
                        {
							inputAnalog = AddressSpaceHelperS71500.AnalogInput(ProductService, module);
							hasInput = true;
						}
						else if (ProductService.IsMemberOfArticleGroup(module.Mlfb, "AnalogOutput"))
                        {
							outputAnalog = AddressSpaceHelperS71500.AnalogOutput(ProductService, module);
							hasOutput = true;
						}
						if (ProductService.IsMemberOfArticleGroup(module.Mlfb, "DigitalInputOutput"))
                        {
							outputDigital = AddressSpaceHelperS71500.DigitalOutput(ProductService, module);
							inputDigital = AddressSpaceHelperS71500.DigitalInput(ProductService, module);
							hasInput = true;
							hasOutput = true;
						}
						else if (ProductService.IsMemberOfArticleGroup(module.Mlfb, "DigitalInput"))
                        {
							inputDigital = AddressSpaceHelperS71500.DigitalInput(ProductService, module);
							hasInput = true;
						}
						else if (ProductService.IsMemberOfArticleGroup(module.Mlfb, "DigitalOutput"))
                        {
							outputDigital = AddressSpaceHelperS71500.DigitalOutput(ProductService, module);
							hasOutput = true;
						}
						else if (ProductService.IsMemberOfArticleGroup(module.Mlfb, "TechnologyModule"))
                        {
							outputDigital = ProductService.GetArticlePropertyValue(module.Mlfb, "AdressSpaceOutput");
							inputDigital = ProductService.GetArticlePropertyValue(module.Mlfb, "AdressSpaceInput");
							hasOutput = true;
							hasInput = true;
						}

						// The two parts are added together only when at least one of them is a
						// non-null reference.
						bool hasInputModules = inputAnalog != null || inputDigital != null;
						bool hasOutputModules = outputAnalog != null || outputDigital != null;
						ValueWithUnit inputCount = ValueWithUnit.CreateNull(Unit.Bit);
						ValueWithUnit outputCount = ValueWithUnit.CreateNull(Unit.Bit);
						if (hasInputModules)
                        {
							inputCount = inputAnalog + inputDigital;
						}
						if (hasOutputModules)
                        {
							outputCount = outputAnalog + outputDigital;
						}
					
						CalculationResult mlfbResult = new CalculationResult(ValueWithUnit.Create(module.Mlfb, Unit.String));
						CalculationResult positionOnRackResult = new CalculationResult(positionResult);
						// A module marked as having input reports its summed input with Ok status,
						// or with Warning when neither input part is a non-null reference. A
						// module not marked as having input gets a null value with default status.
						CalculationResult inputCountResult = hasInput ? new CalculationResult(inputCount, hasInputModules ? CalculationStatus.Ok : CalculationStatus.Warning) : new CalculationResult(ValueWithUnit.CreateNull(inputCount.Unit));
						// The Max columns are always filled with null string values in this table.
						CalculationResult inputMaxResult = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));
						CalculationResult outputCountResult = hasOutput ? new CalculationResult(outputCount, hasOutputModules ? CalculationStatus.Ok : CalculationStatus.Warning) : new CalculationResult(ValueWithUnit.CreateNull(inputCount.Unit));
						CalculationResult outputMaxResult = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));

						// Cells are CalculationResult objects, not plain numbers, in the same
						// order as the columns array.
						result.Rows.Add(new object[] { mlfbResult, positionOnRackResult, inputCountResult, inputMaxResult, outputCountResult, outputMaxResult });
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Calculates detailed info for a given name
		///
		/// Returns an empty table if no information for the given value name is available.
		/// </summary>
		/// <param name="valueName"></param>
		/// <param name="solutionGraph"></param>
		/// <param name="device"></param>
		/// <returns></returns>
		public override DataTable CalculateDetails(string valueName, Device device, ISolutionGraph solutionGraph)
		{
			// Unlike CalculateAsResult, an unknown name here returns an empty table and does not
			// throw. Several keys also differ from the single-value keys, for example
			// "Limits.ModuleCount" without a ".Current" suffix.
			switch (valueName)
			{
				case "Limits.ModuleCount":
					return DetailedCalculationHelper.CalculateDetailedModuleCount(device, solutionGraph, ProductService);
				case "Limits.DeviceDimension":
					return DetailedCalculationHelper.CalculateDetailedModuleDimensions(device, solutionGraph, ProductService);
				case "Limits.InputOutputSignals":
					return DetailedCalculationHelper.CalculateDetailedDigitalAnalogInputOutput(device, solutionGraph, ProductService);
				case "Limits.PowerLoss":
					return DetailedCalculationHelper.CalculateDetailedModulePowerLoss(device, solutionGraph, ProductService);
				case "Limits.AdressSpace":
					return CalculateDetailedAdressSpace(device, solutionGraph);
				case "Limist.PowerSegments":
					return DetailedCalculationHelper.CalculateDetailedPowerSegments(device, solutionGraph, ProductService);
				case "Limits.CurrentConsumption":
					return CalculationHelperDc24V.CalculateDetailedCurrentConsumptionForArticlesInRack(ProductService, solutionGraph, device);
				case "Limits.MotionCpuLoad":
					return MotionCalculationHelper.CalculateDetailedMotionCpuLoad(ProductService, solutionGraph, device);
				case "Limits.SafetyReactionTime.Max":
					return CalculationHelperSafetyReactionTime.CalculateDetailedLimits(solutionGraph, device);
				default:
					return new DataTable();
			}
		}

		/// <summary>
		/// Calculates the device dimension depth
		/// </summary>
		/// <param name="currentDevice"></param>
		/// <param name="solutionGraph"></param>
		/// <returns></returns>
		private CalculationResult CalculateDeviceDimensionDepth(Device currentDevice, ISolutionGraph solutionGraph)
		{
			// Takes the Depth property of every module plugged into the device's racks and passes
			// those values to the helper, which combines them into one dimension.
			return CalculationHelper.CalculateDimensionInDouble(solutionGraph.GetModulesPluggedInRacks(currentDevice).ToList().
				Select(module => ProductService.GetArticlePropertyValue(module.Mlfb, "Depth")));
		}

		/// <summary>
		/// Calculates the device dimension height
		/// </summary>
		/// <param name="currentDevice"></param>
		/// <param name="solutionGraph"></param>
		/// <returns></returns>
		private CalculationResult CalculateDeviceDimensionHeight(Device currentDevice, ISolutionGraph solutionGraph)
		{
			// Works the same way as the depth calculation, but uses the Height property of each
			// plugged module.
			return CalculationHelper.CalculateDimensionInDouble(solutionGraph.GetModulesPluggedInRacks(currentDevice).ToList().
				Select(countModule => ProductService.GetArticlePropertyValue(countModule.Mlfb, "Height")));
		}

		/// <summary>
		/// Calculates CalculateDeviceDimensionModulesWidth
		/// </summary>
		/// <param name="currentDevice"></param>
		/// <param name="solutionGraph"></param>
		/// <returns></returns>
		private CalculationResult CalculateDeviceDimensionModulesWidth(Device currentDevice, ISolutionGraph solutionGraph)
		{
			return CalculationHelper.CalculateDimensionModulesWidth(currentDevice, solutionGraph, ProductService);
		}

		/// <summary>
        /// Calculates the device dimension width.
        /// </summary>
		/// <param name="currentDevice"></param>
		/// <param name="solutionGraph"></param>
		/// <returns></returns>
		private CalculationResult CalculateDeviceDimensionWidth(Device currentDevice, ISolutionGraph solutionGraph)
		{
			return CalculationHelper.CalculateDeviceDimensionWidth(currentDevice, solutionGraph, ProductService);
		}
		
		/// <summary>
		/// Calculates the input output signals
		/// </summary>
		/// <param name="device"></param>
		/// <param name="solutionGraph"></param>
		/// <returns></returns>
		private CalculationResult CalculateInputOutputSignals(Device device, ISolutionGraph solutionGraph)
		{
			return CalculationHelper.CalculateInputOutputSignals(device, solutionGraph, ProductService);
		}

		/// <summary>
		/// Calculates the current load power
		/// </summary>
		/// <param name="device"></param>
		/// <param name="solutionGraph"></param>
		/// <returns></returns>
		private CalculationResult CalculateLoadPowerCurrent(Device device, ISolutionGraph solutionGraph)
		{
			// Returns a null Watt value when no modules are plugged in or none of them is in the
			// Powermodule group, so the segment table is built only when a power module is
			// present.
			List<Module> countModules = solutionGraph.GetModulesPluggedInRacks(device).ToList();
			if (!countModules.Any())
            {
				return new CalculationResult(ValueWithUnit.CreateNull(Unit.Watt));
			}

			Module powerModule = countModules.FirstOrDefault(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Powermodule"));
			if (null == powerModule)
            {
				return new CalculationResult(ValueWithUnit.CreateNull(Unit.Watt));
			}

			// The power segments result must carry a DataTable in its Value. A value of any other
			// type makes this cast throw.
			DataTable segmentTable = (DataTable)CalculatePowerSegments(device, solutionGraph).Value;
			ValueWithUnit sumPower = ValueWithUnit.CreateNull(Unit.Watt);
			// Only rows with at least three cells count, and column 1 must hold the segment's
			// load. Cells that are not a CalculationResult are skipped. For example, rows carrying
			// 10 W and 15 W give a sum of 25 W, starting from a null Watt value.
			foreach (DataRow row in segmentTable.Rows.Cast<DataRow>().Where(row => row.ItemArray.Length >= 3))
            {
				CalculationResult loadInfo = row.ItemArray[1] as CalculationResult;
				if (loadInfo != null)
					sumPower += loadInfo.ValueWithUnit;
			}

			return new CalculationResult(sumPower);
		}

		/// <summary>
		/// Calculates the max load power.
		/// </summary>
		/// <param name="device"></param>
		/// <param name="solutionGraph"></param>
		/// <returns></returns>
		private CalculationResult CalculateLoadPowerMax(Device device, ISolutionGraph solutionGraph)
		{
			// No modules, or no module in the Powermodule group, gives a null Ampere value with
			// default status.
			List<Module> countModules = solutionGraph.GetModulesPluggedInRacks(device).ToList();
			if (!countModules.Any())
			{
				return new CalculationResult(ValueWithUnit.CreateNull(Unit.Ampere));
			}

			// Only the first matching power module is used, even when several are plugged in.
			Module powerModule = countModules.FirstOrDefault(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Powermodule"));
			if (null == powerModule)
			{
				return new CalculationResult(ValueWithUnit.CreateNull(Unit.Ampere));
			}

			// The power module's AdressSpaceOutput property is returned as is. A null property
			// gives a null Ampere result with Warning status.
			ValueWithUnit loadPowerCurrent = ProductService.GetArticlePropertyValue(powerModule.Mlfb, "AdressSpaceOutput");
			if (!loadPowerCurrent.IsNull)
            {
				return new CalculationResult(loadPowerCurrent);
			}
			return new CalculationResult(ValueWithUnit.CreateNull(Unit.Ampere), CalculationStatus.Warning);
		}

		/// <summary>
		/// Current maximum input address space for the specific PLC
		/// </summary>
		/// <param name="currentDevice"></param>
		/// <param name="solutionGraph"></param>
		/// <returns></returns>
		private CalculationResult CalculateMaxAdressSpaceInput(Device currentDevice, ISolutionGraph solutionGraph)
		{
            // Without a CPU the result is a null Bit value with default status, not Warning.
            Article cpuModule = CalculationHelper.GetCpuModule(currentDevice, solutionGraph, ProductService);
			if (null == cpuModule)
            {
				return new CalculationResult(ValueWithUnit.CreateNull(Unit.Bit));
			}
			ValueWithUnit maxValue = AddressSpaceHelperS71500.MaxInput(ProductService, cpuModule.Mlfb);
			// A maximum that is numerically zero is still returned, but marked Warning. Any other
			// value is Ok.
			return new CalculationResult(maxValue, (!maxValue.NumberValueIsEqual(0.0)) ? CalculationStatus.Ok : CalculationStatus.Warning);
		}

		/// <summary>
		/// Current maximum output address space for specific PLC
		/// </summary>
		/// <param name="currentDevice"></param>
		/// <param name="solutionGraph"></param>
		/// <returns></returns>
		private CalculationResult CalculateMaxAdressSpaceOutput(Device currentDevice, ISolutionGraph solutionGraph)
		{
            // Works like the maximum input calculation: no CPU gives a null Bit value, and a zero
            // maximum gives Warning.
            Article cpuModule = CalculationHelper.GetCpuModule(currentDevice, solutionGraph, ProductService);
            if (null == cpuModule)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Bit));
            }
			ValueWithUnit maxValue = AddressSpaceHelperS71500.MaxOutput(ProductService, cpuModule.Mlfb);
			return new CalculationResult(maxValue, (!maxValue.NumberValueIsEqual(0.0)) ? CalculationStatus.Ok : CalculationStatus.Warning);
		}

		/// <summary>
		/// Current Maximum of PLC modules as number.
		/// </summary>
		/// <param name="currentDevice"></param>
		/// <param name="solutionGraph"></param>
		/// <returns></returns>
		private CalculationResult CalculateMaxModuleCount(Device currentDevice, ISolutionGraph solutionGraph)
		{
            // Unlike the address-space maximums, a missing CPU here gives Warning status.
            Article cpuModule = CalculationHelper.GetCpuModule(currentDevice, solutionGraph, ProductService);
			if (null == cpuModule)
            {
				return new CalculationResult(ValueWithUnit.CreateNull(Unit.Number), CalculationStatus.Warning);
			}
			ValueWithUnit maxValue = ProductService.GetArticlePropertyValue(cpuModule.Mlfb, "MaxModuleCount");	
			// A null MaxModuleCount property on the CPU also gives a null Number value with
			// Warning.
			return !maxValue.IsNull ? new CalculationResult(maxValue) : new CalculationResult(ValueWithUnit.CreateNull(Unit.Number), CalculationStatus.Warning);
		}

		/// <summary>
		/// Calculates the current module count
		/// </summary>
		/// <param name="currentDevice"></param>
		/// <param name="solutionGraph"></param>
		/// <returns></returns>
		private CalculationResult CalculateModuleCount(Device currentDevice, ISolutionGraph solutionGraph)
		{
			// Counts the plugged modules whose group names share nothing with NotForModuleCout.
			// For example, a power supply, a CPU and three signal modules give a count of 3.
			return new CalculationResult(ValueWithUnit.Create(solutionGraph.GetModulesPluggedInRacks(currentDevice)
				.Count(mod => !ProductService.GetArticleGroupNames(mod.Mlfb).Intersect(NotForModuleCout).Any()), Unit.Number));
		}

		/// <summary>
		/// Calculates the power loss
		/// </summary>
		/// <param name="currentDevice"></param>
		/// <param name="solutionGraph"></param>
		/// <returns></returns>
		private CalculationResult CalculatePowerLoss(Device currentDevice, ISolutionGraph solutionGraph)
		{
			return CalculationHelper.CalculatePowerLoss(currentDevice, solutionGraph, ProductService);
		}

		/// <summary>
		/// Calculates the power segments
		/// </summary>
		/// <param name="device"></param>
		/// <param name="solutionGraph"></param>
		/// <returns></returns>
		private CalculationResult CalculatePowerSegments(Device device, ISolutionGraph solutionGraph)
		{
			// CalculateLoadPowerCurrent reads the table returned here, so the helper must keep
			// each segment's load in column 1 of rows that have at least three cells.
			return CalculationHelper.CalculatePowerSegements(device, solutionGraph, ProductService, true);
		}

		/// <summary>
		/// Checks if modules belongs to the signal modules.
		/// </summary>
		/// <param name="mlfb"></param>
		/// <returns></returns>
		private bool CheckIfModuleBelongsToSignalModules(string mlfb)
		{
			// Both group lists are rebuilt on every call. Cpu is added only to the input list,
			// while TechnologyModule is added to both.
			IEnumerable<string> signalModules = Cyravex.Business.SelectionTool.Model.ArticleProperties.Values.ArticleGroup.SignalInputModules.Concat(new List<string> {
				"Cpu",
				"TechnologyModule" });

			IEnumerable<string> outputModules = Cyravex.Business.SelectionTool.Model.ArticleProperties.Values.ArticleGroup.SignalOutputModules.Concat(new List<string> {
				"TechnologyModule"
			});

			List<string> articleGroupNames = ProductService.GetArticleGroupNames(mlfb).ToList();

			// A module qualifies when any of its group names appears in either list, so a module
			// in no group at all never gets an address-space row.
			return articleGroupNames.Intersect(signalModules).Any() || articleGroupNames.Intersect(outputModules).Any();
		}
	}
}

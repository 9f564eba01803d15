/*
 * Computes device limit values and per-module detail tables from article properties, which it
 * looks up through the product service for the racks and modules in the solution graph.
 * CalculateAsResult and CalculateDetails map a value name to the matching calculation; for an
 * unknown name the first throws and the second returns an empty table. For backplane bus current,
 * racks are split into central racks (holding a Cpu or Im4611 module) and extension racks. Racks
 * in the RackUr2h group are further split into two slot halves, and each half gets its own supply
 * row. Maximum address space and maximum module count each switch between a single-CPU path and a
 * multi-CPU path, which call each other under complementary CPU-count checks. The only state held
 * is the injected product service.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Calculation.Controller
{
  public partial class CalculationServiceS7400 : CalculationServiceBase
  {
    /// <summary>
    /// Article-group name used in the group checks below to recognise power-supply modules.
    /// </summary>
    private const string Powersupply = "PowerSupply";
    /// <summary>
    /// Fallback label for an unnamed central rack in the supply-source captions.
    /// </summary>
    private const string Rack = "Rack";
    /// <summary>
    /// Fallback label for an unnamed extension rack in the supply-source captions.
    /// </summary>
    private const string ExtensionRack = "ExtensionRack";
    private readonly IProductService _productService;
    private const string InterfaceModule = "IM";


    /// <summary>
    /// Keeps its own reference to the product service that is also handed to the base class; the
    /// code below uses both this field and the inherited ProductService.
    /// </summary>
    public CalculationServiceS7400(IProductService productService) : base(productService)
    {
      _productService = productService;
    }

    /// <summary>
    /// Returns the Height property of the rack article itself, not a sum over the plugged modules;
    /// a missing rack yields a null value in metres.
    /// </summary>
    public override ValueWithUnit CalculateModulesHeight(Rack rack, ISolutionGraph solutionGraph)
    {
      if (null == rack)
      {
        return ValueWithUnit.CreateNull(Unit.Meter);
      }

      return _productService.GetArticlePropertyValue(rack.Mlfb, "Height");
    }

    /// <summary>
    /// Same pattern as the height: the rack's Width property, or a null metre value when no rack is
    /// given.
    /// </summary>
    public override ValueWithUnit CalculateModulesWidth(Rack rack, ISolutionGraph solutionGraph)
    {
      if (null == rack)
      {
        return ValueWithUnit.CreateNull(Unit.Meter);
      }
      return ProductService.GetArticlePropertyValue(rack.Mlfb, "Width");
    }

    /// <summary>
    /// The analog input address size is the channel count times the per-channel resolution, rounded
    /// up; for example, 8 channels at a 16 bit resolution give 128 bits.
    /// </summary>
    private ValueWithUnit CalculateAdressSpaceAnalogInput(IArticle countModule)
    {
      ValueWithUnit inputCount = _productService.GetArticlePropertyValue(countModule.Mlfb, "AnalogInputCount");
      // Without a channel count the resolution lookup is skipped, and the null count is multiplied
      // by a null Bit value.
      if (inputCount.IsNull)
      {
        return inputCount * ValueWithUnit.CreateNull(Unit.Bit);
      }

      return (CalculationHelper.GetAnalogInputResolution(countModule.Mlfb, _productService) * inputCount).Ceiling();
    }

    /// <summary>
    /// Output counterpart of the analog input calculation, using AnalogOutputCount and the output
    /// resolution.
    /// </summary>
    private ValueWithUnit CalculateAdressSpaceAnalogOutput(IArticle countModule)
    {
      ValueWithUnit inputCount = _productService.GetArticlePropertyValue(countModule.Mlfb, "AnalogOutputCount");
      if (inputCount.IsNull)
      {
        return inputCount * ValueWithUnit.CreateNull(Unit.Bit);
      }

      return (CalculationHelper.GetAnalogOutputResolution(countModule.Mlfb, _productService) * inputCount).Ceiling();
    }

    /// <summary>
    /// Each digital channel takes one bit, so 16 inputs give 16 bits; Ceiling keeps the result a
    /// whole number.
    /// </summary>
    private ValueWithUnit CalculateAdressSpaceDigitalInput(IArticle countModule)
    {
      return (_productService.GetArticlePropertyValue(countModule.Mlfb, "DigitalInputCount") * ValueWithUnit.Create("1", Unit.Bit)).Ceiling();
    }

    /// <summary>
    /// Digital outputs also take one bit per channel, read from DigitalOutputCount.
    /// </summary>
    private ValueWithUnit CalculateAdressSpaceDigitalOutput(IArticle countModule)
    {
      return (_productService.GetArticlePropertyValue(countModule.Mlfb, "DigitalOutputCount") * ValueWithUnit.Create("1", Unit.Bit)).Ceiling();
    }

    /// <summary>
    /// Builds the summary table with one row per supply section, central racks first and extension
    /// racks after, in three CalculationResult columns.
    /// </summary>
    private CalculationResult CalculateBackplaneBusCurrent(Device device, ISolutionGraph solutionGraph)
    {
      var racks = DeviceHelper.GetRacks(solutionGraph, device).ToList();
      // The extension set is derived from this central list, so the central list has to be built
      // first.
      List<Rack> cpuRacks = GetRacksWithCpuOrIm461Module(solutionGraph, racks).ToList();
      DataTable cpuRackBackplaneBusCurrent = GetCentralRackBackplaneBusCurrent(solutionGraph, cpuRacks);
      IEnumerable<Rack> extentionsRacks = GetExtensionsRacks(racks, cpuRacks);
      DataTable extentionsRackBackplaneBusCurrent = GetExtentionsRackBackplaneBusCurrent(solutionGraph, extentionsRacks);
      // Merge appends the extension rows after the central rows, because both tables have the same
      // three column names.
      cpuRackBackplaneBusCurrent.Merge(extentionsRackBackplaneBusCurrent);

      if (cpuRackBackplaneBusCurrent.Rows.Count > 0)
      {
        return new CalculationResult(cpuRackBackplaneBusCurrent, CalculationStatus.FinishedSuccessfully);
      }

      // When there are no rows at all, one placeholder row of three null ampere results is added
      // so the caller still gets a row, and the status becomes Undefined.
      cpuRackBackplaneBusCurrent.Rows.Add(new CalculationResult(ValueWithUnit.CreateNull(Unit.Ampere)), new CalculationResult(ValueWithUnit.CreateNull(Unit.Ampere)), new CalculationResult(ValueWithUnit.CreateNull(Unit.Ampere)));
      return new CalculationResult(cpuRackBackplaneBusCurrent, CalculationStatus.Undefined);
    }

    /// <summary>
    /// Current that a single module draws from the backplane bus, read directly from its
    /// CurrentConsumptionBackplaneBus property.
    /// </summary>
    private ValueWithUnit CalculateCentralRackBackplaneBusCurrentModule(Module module)
    {
      return _productService.GetArticlePropertyValue(module.Mlfb, "CurrentConsumptionBackplaneBus");
    }

    /// <summary>
    /// Detail table with one row per plugged module across the ordered racks: order number, slot,
    /// supply source, the module's consumption, and for power supplies the current they supply.
    /// </summary>
    private DataTable CalculateDetailedBackplaneBusCurrent(Device device, ISolutionGraph solutionGraph)
    {
      List<Rack> racks = DetailedCalculationHelper.GetOrderedRacks(device, solutionGraph);
      List<Rack> cpuRacks = GetRacksWithCpuOrIm461Module(solutionGraph, racks).ToList();
      List<Rack> extensionRacks = GetExtensionsRacks(racks, cpuRacks).ToList();
      
      var additionalColumnsForDetails = new[] { "Limits.OrderNumber", "MDC.CO.Slot", "Limits.BackplaneBusCurrentSource", "Limits.BackplaneBusCurrent.Current", "Limits.BackplaneBusCurrent.Max" };
      DataTable dataTable = DetailedCalculationHelper.GetEmptyDataTableWithColumns(additionalColumnsForDetails.Length, additionalColumnsForDetails);
      // Rack names are appended to slot names only when the device has more than one rack.
      bool hasMoreThanOneRack = racks.Count > 1;

      foreach (var rack in racks)
      {
        foreach (Module module in RackHelper.GetPluggedModules(solutionGraph, rack))
        {
          // Item1 is the supply capacity, which is null for modules outside the power-supply
          // group; Item2 is true unless a power supply lacks its supply value.
          Tuple<ValueWithUnit, bool> maxBackplaneBusCurrentValues = GetMaxBackplaneBusCurrent(module);
          ValueWithUnit maxBackplaneBusCurrent = maxBackplaneBusCurrentValues.Item1;
          bool currentConsumptionIsNull = maxBackplaneBusCurrentValues.Item2;

          // Starts as a null ampere value; a module in a rack that is neither central nor
          // extension keeps this null value and gets an empty source caption.
          ValueWithUnit backplaneBusCurrent = ValueWithUnit.CreateNull(Unit.Ampere);
          string rackName = rack.Name;
          string nameForPowerSupply = string.Empty;

          if (cpuRacks.Contains(rack))
          {
            backplaneBusCurrent += CalculateCentralRackBackplaneBusCurrentModule(module);
            rackName = rackName ?? Rack;
            nameForPowerSupply = "PowerSupply (" + rackName + ")";
          }
          else if (extensionRacks.Contains(rack))
          {
            ValueWithUnit currentSupplyBackplaneBus = _productService.GetArticlePropertyValue(module.Mlfb, "CurrentConsumptionBackplaneBus");
            // In an extension rack, a missing consumption on a module that is not a power supply
            // turns the row status to Undefined; a power supply may lack a consumption value
            // without that effect.
            if (currentSupplyBackplaneBus.IsNull && !_productService.IsMemberOfArticleGroup(module.Mlfb, Powersupply))
            {
              currentConsumptionIsNull = false;
            }
            backplaneBusCurrent += currentSupplyBackplaneBus;
            rackName = rackName ?? ExtensionRack;
            nameForPowerSupply = "IM (" + rackName + ")";
          }

          string slotName = ArticleHelper.GetSlot(solutionGraph, module).Name;

          if (hasMoreThanOneRack)
          {
            // For example, slot "4" in rack "R2" becomes "4 (R2)"; an unnamed rack adds nothing.
            slotName += (rack.Name != null ? " (" + rack.Name + ")" : string.Empty);
          }
          ValueWithUnit slotNameUnit = ValueWithUnit.Create(slotName, Unit.String);
          var orderNumber = new CalculationResult(ValueWithUnit.Create(module.Mlfb, Unit.String));
          var mdcSlot = new CalculationResult(slotNameUnit);
          var backplaneCurrentSource = new CalculationResult(ValueWithUnit.Create(nameForPowerSupply, Unit.String));
          // Despite its name, the flag being true means the data is complete, so true maps to
          // FinishedSuccessfully and false to Undefined.
          var currentConsumption = new CalculationResult(backplaneBusCurrent, currentConsumptionIsNull ? CalculationStatus.FinishedSuccessfully : CalculationStatus.Undefined);
          var maxCurrentInfo = new CalculationResult(maxBackplaneBusCurrent);

          dataTable.Rows.Add(orderNumber, mdcSlot, backplaneCurrentSource, currentConsumption, maxCurrentInfo);
        }
      }

      return dataTable;
    }

    /// <summary>
    /// Groups a rack's plugged modules into supply sections: a rack outside the RackUr2h group
    /// forms one section, and a rack in that group forms two.
    /// </summary>
    private IEnumerable<List<Module>> GetPluggedModulesPerRack(ISolutionGraph solutionGraph, Rack currentRack)
    {
      List<Module> pluggedModules = RackHelper.GetPluggedModules(solutionGraph, currentRack).ToList();
      if (!ProductService.IsMemberOfArticleGroup(currentRack.Mlfb, "RackUr2h"))
      {
        return new List<List<Module>>
        {
          pluggedModules
        };
      }

      List<Slot> slotsPerRack = RackHelper.GetSlots(solutionGraph, currentRack).ToList();
      // Slots are split by position using integer division; with 9 slots, the first 4 form the
      // top-left section and the remaining 5 the bottom-right.
      int halfOfRackSlots = slotsPerRack.Count/2;
      List<Slot> slotsTopLeft = slotsPerRack.Take(halfOfRackSlots).Where(slot => SlotHelper.HasModule(solutionGraph, slot)).ToList();
      // Removing the occupied first-half slots and then keeping only occupied slots leaves exactly
      // the occupied slots of the second half.
      IEnumerable<Slot> slotsBottomRight = slotsPerRack.Except(slotsTopLeft).Where(slot => SlotHelper.HasModule(solutionGraph, slot));

      // Distinct lists a module returned for several slots of the same half only once, so its
      // current is not added twice to that section's sum.
      var modulesTopLeft = slotsTopLeft.Select(slot => SlotHelper.GetModule(solutionGraph, slot)).Distinct().ToList();
      var modulesBottomRight = slotsBottomRight.Select(slot => SlotHelper.GetModule(solutionGraph, slot)).Distinct().ToList();

      return new List<List<Module>>
      {
        modulesTopLeft, modulesBottomRight
      };
    }

    /// <summary>
    /// Detail table of height, depth and width for each plugged module; each value is marked
    /// Undefined when its property is missing.
    /// </summary>
    public DataTable CalculateDetailedModuleDimensions(Device device, ISolutionGraph solutionGraph)
    {
      List<Rack> racks = DetailedCalculationHelper.GetOrderedRacks(device, solutionGraph);
      var additionalColumnsForDetails = new[] { "Limits.OrderNumber", "MDC.CO.Slot", "Limits.DeviceDimension.Height", "Limits.DeviceDimension.Depth", "Limits.DeviceDimension.Width" };
      DataTable dataTable = DetailedCalculationHelper.GetEmptyDataTableWithColumns(additionalColumnsForDetails.Length, additionalColumnsForDetails);
      bool hasMoreThanOneRack = racks.Count > 1;

      foreach (var rack in racks)
      {
        foreach (Module module in RackHelper.GetPluggedModules(solutionGraph, rack))
        {
          string slotName = ArticleHelper.GetSlot(solutionGraph, module).Name;

          if (hasMoreThanOneRack)
          {
            // Unlike the backplane detail table, this suffix has no space before the bracket, as
            // in "4(R2)".
            slotName += (rack.Name != null ? "(" + rack.Name + ")" : string.Empty);
          }
          ValueWithUnit slotNameUnit = ValueWithUnit.Create(slotName, Unit.String);
          var orderNumber = new CalculationResult(ValueWithUnit.Create(module.Mlfb, Unit.String));
          var mdcSlot = new CalculationResult(slotNameUnit);
          ValueWithUnit heightValue = _productService.GetArticlePropertyValue(module.Mlfb, "Height");
          ValueWithUnit depthValue = _productService.GetArticlePropertyValue(module.Mlfb, "Depth");
          ValueWithUnit widthValue = _productService.GetArticlePropertyValue(module.Mlfb, "Width");
          ValueWithUnit depthOfDedicatedModule = depthValue;
          var height = new CalculationResult(heightValue, heightValue.IsNull ? CalculationStatus.Undefined : CalculationStatus.FinishedSuccessfully);
          var depth = new CalculationResult(depthOfDedicatedModule, depthValue.IsNull ? CalculationStatus.Undefined : CalculationStatus.FinishedSuccessfully);
          var width = new CalculationResult(widthValue, widthValue.IsNull ? CalculationStatus.Undefined : CalculationStatus.FinishedSuccessfully);

          dataTable.Rows.Add(orderNumber, mdcSlot, height, depth, width);
        }
      }
      return dataTable;
    }

    /// <summary>
    /// Depth is the first rack's Depth plus the combined module depth from the helper; the status
    /// is taken only from the module part.
    /// </summary>
    private CalculationResult CalculateDeviceDimensionDepth(Device currentDevice, ISolutionGraph solutionGraph)
    {
      var rackDepth = ValueWithUnit.CreateNull(Unit.Meter);
      // Only the first rack is used for the rack depth; with no rack it stays a null metre value.
      Rack rackForDetails = DeviceHelper.GetRacks(solutionGraph, currentDevice).FirstOrDefault();

      if (null != rackForDetails)
      {
        rackDepth = _productService.GetArticlePropertyValue(rackForDetails.Mlfb, "Depth");
      }
      var depthValue = CalculationHelper.CalculateDimensionInDouble(DeviceHelper.GetModulesPluggedInRacks(solutionGraph, currentDevice).ToList().Select(countModule => _productService.GetArticlePropertyValue(countModule.Mlfb, "Depth")));
      ValueWithUnit depthValueWithUnit = depthValue.ValueWithUnit;
      return new CalculationResult(rackDepth + depthValueWithUnit, depthValue.Status);
    }

    /// <summary>
    /// Height stacks all racks: the sum of the rack heights plus one gap between each pair of
    /// neighbouring racks.
    /// </summary>
    private CalculationResult CalculateDeviceDimensionHeight(Device currentDevice, ISolutionGraph solutionGraph)
    {
      var racks = DeviceHelper.GetRacks(solutionGraph, currentDevice).ToList();
      CalculationResult rackHeight = CalculationHelper.CalculateTotalSumFromPropertiesInDouble(racks.Select(rack => _productService.GetArticlePropertyValue(rack.Mlfb, "Height")), Unit.Meter);
      ValueWithUnit heightInDeviceProperties = rackHeight.ValueWithUnit;

      var marginBetweenRacks = currentDevice.Properties.GetKeyValue("DistanceBetweenRacks.Value");
      // Without a configured gap, or without any racks, the summed height is returned with status
      // Undefined.
      if (marginBetweenRacks.IsStringAndNullOrEmpty() || racks.Count <= 0)
      {
        return new CalculationResult(heightInDeviceProperties, CalculationStatus.Undefined);
      }

      ValueWithUnit marginBetweenRacksValue = ValueWithUnit.Create(marginBetweenRacks as string, Unit.MilliMeter);
      // For example, three racks and a gap of "50" give the sum of the heights plus 2 × 50 mm; a
      // single rack adds no gap.
      heightInDeviceProperties = heightInDeviceProperties + ValueWithUnit.Create(racks.Count - 1, Unit.Number) * marginBetweenRacksValue;
      return new CalculationResult(heightInDeviceProperties, rackHeight.Status);
    }

    private CalculationResult CalculateDeviceDimensionModulesWidth(Device currentDevice, ISolutionGraph solutionGraph)
    {
      return CalculationHelper.CalculateDimensionModulesWidth(currentDevice, solutionGraph, _productService);
    }

    private CalculationResult CalculateDeviceDimensionWidth(Device currentDevice, ISolutionGraph solutionGraph)
    {
      return CalculationHelper.CalculateDeviceDimensionWidth(currentDevice, solutionGraph, _productService);
    }

    private CalculationResult CalculateInputOutputSignals(Device device, ISolutionGraph solutionGraph)
    {
      return CalculationHelper.CalculateInputOutputSignals(device, solutionGraph, _productService);
    }

    /// <summary>
    /// The current number of extension racks comes from the shared helper and is wrapped without an
    /// explicit status.
    /// </summary>
    private static CalculationResult CalculateLimitsExtensionRackCountCurrent(Device device, ISolutionGraph solutionGraph)
    {
      return new CalculationResult(CalculationHelper.CalculateLimitsExtensionRackCountCurrent(device, solutionGraph));
    }

    /// <summary>
    /// Fixed maximum number of extension racks; it does not depend on the configuration.
    /// </summary>
    private static CalculationResult CalculateLimitsExtensionRackCountMax()
    {
      return new CalculationResult(ValueWithUnit.Create(21, Unit.Number));
    }

    /// <summary>
    /// With more than one CPU this takes the multi-CPU path; otherwise it uses the first CPU's
    /// AdressSpaceInput, or a null bit value when there is no CPU.
    /// </summary>
    private CalculationResult CalculateMaxAdressSpaceInput(Device currentDevice, ISolutionGraph solutionGraph)
    {
      // This ">1" test and the "<2" test in CalculateMaxAdressSpaceInputLessCpu are complementary,
      // so the two methods never keep calling each other back and forth.
      if (SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(currentDevice, new List<string> { "Cpu" }, solutionGraph, _productService).ToList().Count > 1)
      {
        return new CalculationResult(CalculateMaxAdressSpaceInputLessCpu(currentDevice, solutionGraph));
      }

      Article cpuModule = GetCpuModule(currentDevice, solutionGraph);

      if (null == cpuModule)
      {
        return new CalculationResult(ValueWithUnit.CreateNull(Unit.Bit));
      }
      return new CalculationResult(_productService.GetArticlePropertyValue(cpuModule.Mlfb, "AdressSpaceInput"));
    }

    /// <summary>
    /// With two or more CPUs, the input address spaces of all CPUs are added together; with fewer,
    /// the single-CPU maximum is returned.
    /// </summary>
    public ValueWithUnit CalculateMaxAdressSpaceInputAllCpuMax(Device currentDevice, ISolutionGraph solutionGraph)
    {
      var cpuModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(currentDevice, new List<string> { "Cpu" }, solutionGraph, _productService).ToList();
      var maxAdressSpaceInputCpus =
        cpuModules.Select(cpu => _productService.GetArticlePropertyValue(cpu.Mlfb, "AdressSpaceInput")).ToList();

      if (cpuModules.Count >= 2)
      {
        return maxAdressSpaceInputCpus.DefaultIfEmpty(ValueWithUnit.CreateNull(Unit.Bit)).Sum();
      }
      return CalculateMaxAdressSpaceInput(currentDevice, solutionGraph).ValueWithUnit;
    }

    /// <summary>
    /// For two or more CPUs this returns the largest AdressSpaceInput among them; with fewer CPUs
    /// it falls back to the single-CPU path.
    /// </summary>
    public ValueWithUnit CalculateMaxAdressSpaceInputLessCpu(Device currentDevice, ISolutionGraph solutionGraph)
    {
      var cpuModule = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(currentDevice, new List<string> {"Cpu"}, solutionGraph, _productService).ToList();
      if (cpuModule.Count < 2)
      {
        return CalculateMaxAdressSpaceInput(currentDevice, solutionGraph).ValueWithUnit;
      }

      // A one-element array holds the running value so that the filter lambda below reads the
      // value stored by earlier loop iterations.
      ValueWithUnit[] maxAdressSpaceInput = { ValueWithUnit.CreateNull(Unit.Bit) };

      // The Where filter runs lazily, once per CPU, just before each iteration; a candidate is
      // stored when the stored value equals zero or the candidate is larger. For example, once
      // 8192 is stored, 16384 replaces it and a later 4096 does not.
      foreach (
        var currentMaxAdressSpaceInput in
          cpuModule.Select(cpu => _productService.GetArticlePropertyValue(cpu.Mlfb, "AdressSpaceInput")).Where(
            maxCurrentAdressSpaceInput =>
              maxAdressSpaceInput[0].NumberValueIsEqual(0) ||
              maxCurrentAdressSpaceInput > maxAdressSpaceInput[0]))
      {
        maxAdressSpaceInput[0] = currentMaxAdressSpaceInput;
      }
      return maxAdressSpaceInput[0];
    }

    /// <summary>
    /// Output counterpart of the maximum input path; unlike the input path, a CPU with no
    /// AdressSpaceOutput value gives an Undefined result.
    /// </summary>
    private CalculationResult CalculateMaxAdressSpaceOutput(Device currentDevice, ISolutionGraph solutionGraph)
    {
      if (SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(currentDevice, new List<string> { "Cpu" }, solutionGraph, _productService).ToList().Count > 1)
      {
        return new CalculationResult(CalculateMaxAdressSpaceOutputLessCpu(currentDevice, solutionGraph));
      }

      Article cpuModule = GetCpuModule(currentDevice, solutionGraph);

      if (null == cpuModule)
      {
        return new CalculationResult(ValueWithUnit.CreateNull(Unit.Bit));
      }

      ValueWithUnit propertyValue = _productService.GetArticlePropertyValue(cpuModule.Mlfb, "AdressSpaceOutput");

      return !propertyValue.IsNull ? new CalculationResult(propertyValue) : new CalculationResult(propertyValue, CalculationStatus.Undefined);
    }

    /// <summary>
    /// Adds up the AdressSpaceOutput of all CPUs when there are two or more; otherwise returns the
    /// single-CPU maximum.
    /// </summary>
    public ValueWithUnit CalculateMaxAdressSpaceOutputAllCpu(Device currentDevice, ISolutionGraph solutionGraph)
    {
      var cpuModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(currentDevice, new List<string> { "Cpu" }, solutionGraph, _productService).ToList();
      var maxAdressSpaceOutputCpus = cpuModules.Select(cpu => _productService.GetArticlePropertyValue(cpu.Mlfb, "AdressSpaceOutput")).ToList();

      if (cpuModules.Count >= 2)
      {
        return maxAdressSpaceOutputCpus.DefaultIfEmpty(ValueWithUnit.CreateNull(Unit.Bit)).Sum();
      }
      return CalculateMaxAdressSpaceOutput(currentDevice, solutionGraph).ValueWithUnit;
    }

    /// <summary>
    /// Returns the largest AdressSpaceOutput among two or more CPUs, using the same lazily filtered
    /// running-maximum loop as the input variant.
    /// </summary>
    public ValueWithUnit CalculateMaxAdressSpaceOutputLessCpu(Device currentDevice, ISolutionGraph solutionGraph)
    {

      var cpuModule = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(currentDevice, new List<string> { "Cpu" }, solutionGraph, _productService).ToList();
      if (cpuModule.Count < 2)
      {
        return CalculateMaxAdressSpaceOutput(currentDevice, solutionGraph).ValueWithUnit;
      }

      ValueWithUnit[] maxAdressSpaceOutput = { ValueWithUnit.CreateNull(Unit.Bit) };

      foreach (
        var currentMaxAdressSpaceOutput in
          cpuModule.Select(cpu => _productService.GetArticlePropertyValue(cpu.Mlfb, "AdressSpaceOutput")).Where(
            maxCurrentAdressSpaceOutput =>
              maxAdressSpaceOutput[0].NumberValueIsEqual(0) ||
              maxCurrentAdressSpaceOutput > maxAdressSpaceOutput[0]))
      {
        maxAdressSpaceOutput[0] = currentMaxAdressSpaceOutput;
      }
      return maxAdressSpaceOutput[0];
    }

    /// <summary>
    /// Maximum module count: more than one CPU takes the multi-CPU path; otherwise it uses the
    /// first CPU's MaxModuleCount, which is Undefined when the property is missing and null when
    /// there is no CPU.
    /// </summary>
    private CalculationResult CalculateMaxModuleCount(Device currentDevice, ISolutionGraph solutionGraph)
    {
      if (
        SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(currentDevice, new List<string> { "Cpu" }, solutionGraph,
          _productService).ToList().Count > 1)
      {
        return new CalculationResult(CalculateMaxModuleCountLessCpu(currentDevice, solutionGraph));
      }

      Article cpuModule = GetCpuModule(currentDevice, solutionGraph);

      if (null == cpuModule)
      {
        return new CalculationResult(ValueWithUnit.CreateNull(Unit.Number));
      }
      ValueWithUnit maxModuleCountProperty = _productService.GetArticlePropertyValue(cpuModule.Mlfb, "MaxModuleCount");

      return !maxModuleCountProperty.IsNull ? new CalculationResult(maxModuleCountProperty) : new CalculationResult(maxModuleCountProperty, CalculationStatus.Undefined);
    }

    /// <summary>
    /// With two or more CPUs, this adds up each CPU's MaxModuleCount, so two CPUs of 32 give 64;
    /// otherwise it casts the single-CPU result's Value to int.
    /// </summary>
    public int CalculateMaxModuleCountAllCpu(Device currentDevice, ISolutionGraph solutionGraph)
    {

      var cpuModules =
        SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(currentDevice, new List<string> {"Cpu"}, solutionGraph,
          _productService).ToList();
      if (cpuModules.Count >= 2)
      {
        return cpuModules.Sum(cpu => _productService.GetArticlePropertyValue(cpu.Mlfb, "MaxModuleCount").AsInt());
      }
      
      return (int)CalculateMaxModuleCount(currentDevice, solutionGraph).Value;
    }

    /// <summary>
    /// For two or more CPUs the limit is the smallest non-null MaxModuleCount, so 32 and 24 give
    /// 24; if every value is null, a null number is returned.
    /// </summary>
    public ValueWithUnit CalculateMaxModuleCountLessCpu(Device currentDevice, ISolutionGraph solutionGraph)
    {
      var cpuModule = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(currentDevice, new List<string> { "Cpu" }, solutionGraph, _productService).ToList();
      if (cpuModule.Count < 2)
      {
        return CalculateMaxModuleCount(currentDevice, solutionGraph).ValueWithUnit;
      }

      return
        cpuModule.Select(
          cpu => _productService.GetArticlePropertyValue(cpu.Mlfb, "MaxModuleCount")).Where(c => !c.IsNull).DefaultIfEmpty(ValueWithUnit.CreateNull(Unit.Number)).Min();
    }

    /// <summary>
    /// Counts only the plugged modules that belong to none of the Cpu, power-supply and
    /// ActivationModule groups; a module in any of these groups is left out.
    /// </summary>
    private CalculationResult CalculateModuleCount(Device currentDevice, ISolutionGraph solutionGraph)
    {
      return new CalculationResult(ValueWithUnit.Create(DeviceHelper.GetModulesPluggedInRacks(solutionGraph, currentDevice).Count(
        module =>
          !_productService.IsMemberOfArticleGroup(module.Mlfb, "Cpu") &&
          !_productService.IsMemberOfArticleGroup(module.Mlfb, Powersupply) &&
          !_productService.IsMemberOfArticleGroup(module.Mlfb, "ActivationModule")), Unit.Number));
    }

    private CalculationResult CalculatePowerLoss(Device currentDevice, ISolutionGraph solutionGraph)
    {
      return CalculationHelper.CalculatePowerLoss(currentDevice, solutionGraph, _productService);
    }

    /// <summary>
    /// Adds one row per supply section of each central rack: the source caption, the summed module
    /// consumption, and the section power supply's CurrentSupplyBackplaneBus as the maximum.
    /// </summary>
    private DataTable GetCentralRackBackplaneBusCurrent(ISolutionGraph solutionGraph, IEnumerable<Rack> cpuRacks)
    {
      var result = new DataTable();
      result.Columns.Add(new DataColumn("Limits.BackplaneBusCurrentSource", typeof(CalculationResult)));
      result.Columns.Add(new DataColumn("Limits.BackplaneBusCurrent.Current", typeof(CalculationResult)));
      result.Columns.Add(new DataColumn("Limits.BackplaneBusCurrent.Max", typeof(CalculationResult)));

      foreach (var rack in cpuRacks)
      {
        List<List<Module>> plugedModulesPerRack = GetPluggedModulesPerRack(solutionGraph, rack).ToList();

        for (var i = 0; i < plugedModulesPerRack.Count; i++)
        {
          List<Module> modules = plugedModulesPerRack[i];

          ValueWithUnit maxBackplaneBusCurrent = ValueWithUnit.CreateNull(Unit.Ampere);
          // Only the first power supply found in a section sets the maximum; without one, the
          // maximum stays a null ampere value.
          Module powerSupplyPerRack = modules.FirstOrDefault(module => _productService.IsMemberOfArticleGroup(module.Mlfb, Powersupply));
          if (null != powerSupplyPerRack)
          {
            maxBackplaneBusCurrent = _productService.GetArticlePropertyValue(powerSupplyPerRack.Mlfb, "CurrentSupplyBackplaneBus");
          }
          // The sum covers every module of the section, the power supply included; an empty
          // section sums to a null milliampere value.
          ValueWithUnit backplaneBusCurrent = modules.Select(CalculateCentralRackBackplaneBusCurrentModule).DefaultIfEmpty(ValueWithUnit.CreateNull(Unit.MilliAmpere)).Sum();
          string rackName = rack.Name ?? Rack;
          // A suffix is added only when the rack is split; for example, a RackUr2h rack named "R2"
          // yields "PowerSupply (R2_1)" and "PowerSupply (R2_2)".
          string counter = plugedModulesPerRack.Count > 1 ? "_" + (i + 1) : string.Empty;
          string nameForPowerSupply = "PowerSupply (" + rackName + counter + ")";
          result.Rows.Add(new CalculationResult(ValueWithUnit.Create(nameForPowerSupply, Unit.String)), new CalculationResult(backplaneBusCurrent), new CalculationResult(maxBackplaneBusCurrent));
        }
      }

      return result;
    }

    /// <summary>
    /// Returns the first module in the Cpu group, or null when there is none or the helper returns
    /// null.
    /// </summary>
    private Article GetCpuModule(Device currentDevice, ISolutionGraph solutionGraph)
    {
      var cpuModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(currentDevice, new List<string> { "Cpu" }, solutionGraph, _productService);
      return cpuModules?.FirstOrDefault();
    }

    /// <summary>
    /// Adds one row per supply section of each extension rack, captioned "IM(name)" with the same
    /// _1/_2 suffix rule as central sections.
    /// </summary>
    private DataTable GetExtentionsRackBackplaneBusCurrent(ISolutionGraph solutionGraph, IEnumerable<Rack> extentionsRacks)
    {
      var result = new DataTable();
      result.Columns.Add(new DataColumn("Limits.BackplaneBusCurrentSource", typeof(CalculationResult)));
      result.Columns.Add(new DataColumn("Limits.BackplaneBusCurrent.Current", typeof(CalculationResult)));
      result.Columns.Add(new DataColumn("Limits.BackplaneBusCurrent.Max", typeof(CalculationResult)));

      foreach (var rack in extentionsRacks)
      {
        string rackName = rack.Name ?? ExtensionRack;
        List<List<Module>> plugedModulesPerRack = GetPluggedModulesPerRack(solutionGraph, rack).ToList();

        for (var i = 0; i < plugedModulesPerRack.Count; i++)
        {
          List<Module> modules = plugedModulesPerRack[i];

          Module powerSupplyPerRack = modules.FirstOrDefault(module => _productService.IsMemberOfArticleGroup(module.Mlfb, Powersupply));
          string counter = plugedModulesPerRack.Count > 1 ? "_" + (i + 1) : string.Empty;
          var nameForPowerSupply = ValueWithUnit.Create("IM(" + rackName + counter + ")", Unit.String);

          // A section without a power supply gets null number values marked Undefined for both
          // current and maximum.
          if (null == powerSupplyPerRack)
          {
            result.Rows.Add(new CalculationResult(nameForPowerSupply), new CalculationResult(ValueWithUnit.CreateNull(Unit.Number), CalculationStatus.Undefined),
                            new CalculationResult(ValueWithUnit.CreateNull(Unit.Number), CalculationStatus.Undefined));
          }
          else
          {
            ValueWithUnit maxBackplaneBusCurrent = _productService.GetArticlePropertyValue(powerSupplyPerRack.Mlfb, "CurrentSupplyBackplaneBus");
            ValueWithUnit currentFormBackPlaneBus = maxBackplaneBusCurrent;

            // Consumption is summed in amperes by the helper, which also supplies the status; the
            // maximum is Undefined when the supply value is missing.
            CalculationResult backplaneBusCurrent = CalculationHelper.CalculateTotalSumFromPropertiesInDouble(modules.Select(module => _productService.GetArticlePropertyValue(module.Mlfb, "CurrentConsumptionBackplaneBus")), Unit.Ampere);
            ValueWithUnit backplaneBusCurrentValue = backplaneBusCurrent.ValueWithUnit;

            result.Rows.Add(new CalculationResult(nameForPowerSupply), new CalculationResult(backplaneBusCurrentValue, backplaneBusCurrent.Status), new CalculationResult(currentFormBackPlaneBus, maxBackplaneBusCurrent.IsNull ? CalculationStatus.Undefined : CalculationStatus.FinishedSuccessfully));
          }
        }
      }

      return result;
    }

    /// <summary>
    /// An extension rack is any rack whose RackType is "Extension" and that is not already a
    /// central rack.
    /// </summary>
    private static IEnumerable<Rack> GetExtensionsRacks(IEnumerable<Rack> racks, IEnumerable<Rack> cpuRacks)
    {
      return racks.Where(rack => cpuRacks.Contains(rack) == false && rack.RackType == "Extension");
    }

    /// <summary>
    /// A power supply reports its supply capacity and sets the flag false only when that capacity
    /// is missing; any other module gets a null capacity and true.
    /// </summary>
    private Tuple<ValueWithUnit, bool> GetMaxBackplaneBusCurrent(IArticle module)
    {
      ValueWithUnit maxBackplaneBusCurrent = ValueWithUnit.CreateNull(Unit.Ampere);
      bool currentConsumptionIsNull = true;
      if (!_productService.IsMemberOfArticleGroup(module.Mlfb, Powersupply))
      {
        return new Tuple<ValueWithUnit, bool>(maxBackplaneBusCurrent, true);
      }

      ValueWithUnit currentSupplyBackplaneBus = _productService.GetArticlePropertyValue(module.Mlfb, "CurrentSupplyBackplaneBus");
      if (currentSupplyBackplaneBus.IsNull)
      {
        currentConsumptionIsNull = false;
      }
      return new Tuple<ValueWithUnit, bool>(currentSupplyBackplaneBus, currentConsumptionIsNull);
    }

    /// <summary>
    /// A rack counts as central when any plugged module is in the Cpu or Im4611 group; the query is
    /// lazy, so each enumeration queries the graph again.
    /// </summary>
    private IEnumerable<Rack> GetRacksWithCpuOrIm461Module(ISolutionGraph solutionGraph, IEnumerable<Rack> racks)
    {
      return racks.Where(rack => RackHelper.GetPluggedModules(solutionGraph, rack).Any(module => _productService.IsMemberOfArticleGroup(module.Mlfb, "Cpu") || _productService.IsMemberOfArticleGroup(module.Mlfb, "Im4611")));
    }

    /// <summary>
    /// Maps a detail value name to the builder for its table; most names go to shared helpers, and
    /// an unknown name returns an empty DataTable instead of throwing.
    /// </summary>
    public override DataTable CalculateDetails(string valueName, Device device, ISolutionGraph solutionGraph)
    {
      switch (valueName)
      {
        case "Limits.ModuleCount":
          return DetailedCalculationHelper.CalculateDetailedModuleCount(device, solutionGraph, _productService);
        case "Limits.DeviceDimension":
          return CalculateDetailedModuleDimensions(device, solutionGraph);
        case "Limits.InputOutputSignals":
          return DetailedCalculationHelper.CalculateDetailedDigitalAnalogInputOutput(device, solutionGraph, _productService);
        case "Limits.PowerLoss":
          return DetailedCalculationHelper.CalculateDetailedModulePowerLoss(device, solutionGraph, _productService);
        case "Limits.AdressSpace":
          return DetailedCalculationHelper.CalculateDetailedAdressSpace(device, solutionGraph, _productService);
        case "Limits.BackplaneBusCurrent":
          return CalculateDetailedBackplaneBusCurrent(device, solutionGraph);
        case "Limits.ExtensionRackCount":
          return DetailedCalculationHelper.CalculateDetailedExtensionRackCount(device, solutionGraph, _productService);
        case "Limits.CurrentConsumption":
          return CalculationHelperDc24V.CalculateDetailedCurrentConsumptionForArticlesInRack(ProductService, solutionGraph, device);
        default:
          return new DataTable();
      }
    }

    /// <summary>
    /// Maps a summary value name to its calculation; an unknown name throws
    /// CalculationServiceException with the name in the message.
    /// </summary>
    public override CalculationResult CalculateAsResult(string valueName, Device device, ISolutionGraph solutionGraph)
    {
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
        case "Limits.BackplaneBusCurrent":
          return CalculateBackplaneBusCurrent(device, solutionGraph);
        case "Limits.ExtensionRackCount.Current":
          return CalculateLimitsExtensionRackCountCurrent(device, solutionGraph);
        case "Limits.ExtensionRackCount.Max":
          return CalculateLimitsExtensionRackCountMax();
        case "Limits.DeviceDimensionModules.Width":
          return CalculateDeviceDimensionModulesWidth(device, solutionGraph);
        case "Limits.CurrentConsumption":
          return CalculationHelperDc24V.CalculateCurrentConsumptionSummaryForArticlesInRack(ProductService, solutionGraph, device);
        default:
          throw new CalculationServiceException("Calculation S7-400 for " + valueName + " not possible!");
      }
    }

    /// <summary>
    /// A power supply is calculated from its own article values; any other article gets its in-rack
    /// consumption passed through CalculateNormalFromMax.
    /// </summary>
    public override CurrentConsumptionInfo CalculateCurrentConsumption(Article article, ISolutionGraph solutionGraph)
    {
      if (_productService.IsMemberOfArticleGroup(article.Mlfb, Powersupply))
      {
        return CalculationHelperDc24V.CalculateCurrentConsumptionForSingleArticle(_productService, article);
      }

      return CalculationHelperDc24V.CalculateNormalFromMax(CalculationHelperDc24V.CalculateCurrentConsumptionInRack(_productService, solutionGraph, article));
    }
  }
}

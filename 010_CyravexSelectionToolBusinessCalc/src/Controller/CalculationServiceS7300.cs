/*
 * Works out the limit values for an S7-300 controller device: module counts, dimensions, address
 * space, rack counts and current consumption. CalculateAsResult and CalculateDetails take a value
 * name and pick the matching calculation; unknown names throw in the first and return an empty
 * table in the second. Most calculations read article properties through the ProductService from
 * the base class. Many others are passed straight on to CalculationHelper,
 * DetailedCalculationHelper or CalculationHelperDc24V. The S7-300 rules here find the CPU among
 * the modules plugged in the device's racks and read its limit properties, returning a null value
 * with a Warning status when a needed property is missing.
 */
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.Units;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Calculation.Controller
{
   internal partial class CalculationServiceS7300 : CalculationServiceBase
   {
      /// <summary>
      /// Article group names that exclude a module from the periphery count in
      /// CalculateModuleCount. A module is excluded if any one of its groups matches.
      /// </summary>
      private static readonly IEnumerable<string> NotPeripheryModules = new List<string>() { "Cpu", "PowerSupply", "ActivationModule" };

      public CalculationServiceS7300(IProductService productService)
         : base(productService)
      {

      }


      public override ValueWithUnit CalculateModulesHeight(Rack rack, ISolutionGraph solutionGraph)
      {
         return CalculationHelper.CalculateModulesHeightWithoutAccessories(rack, solutionGraph, ProductService);
      }

      public override ValueWithUnit CalculateModulesWidth(Rack rack, ISolutionGraph solutionGraph)
      {
         return CalculationHelper.CalculateModulesWidth(rack, solutionGraph, ProductService);
      }

      /// <summary>
      /// Analog address space is channel count times resolution, rounded up to whole bytes. A
      /// missing resolution falls back to 10, so 4 channels give 40, which converts to 5 bytes if
      /// the product is in bits. A missing channel count gives a null bit value instead.
      /// </summary>
      private ValueWithUnit CalculateAdressSpaceAnalogInput(Module countModule)
      {
         ValueWithUnit analogInput = ProductService.GetArticlePropertyValue(countModule.Mlfb, "AnalogInputCount");

         if (analogInput.IsNull) return ValueWithUnit.CreateNull(Unit.Bit);

         // Unlike the input variant, no fallback is applied to the output resolution here.
         return (CalculationHelper.GetAnalogInputResolution(countModule.Mlfb, ProductService).ReplaceNullValue(10) * analogInput).AsUnit(Unit.Byte).Ceiling();
      }

      private ValueWithUnit CalculateAdressSpaceAnalogOutput(Module countModule)
      {
         ValueWithUnit analogOutput = ProductService.GetArticlePropertyValue(countModule.Mlfb, "AnalogOutputCount");

         if (analogOutput.IsNull) return ValueWithUnit.CreateNull(Unit.Bit);

         return (CalculationHelper.GetAnalogOutputResolution(countModule.Mlfb, ProductService) * analogOutput).AsUnit(Unit.Byte).Ceiling();
      }

      /// <summary>
      /// Each digital channel takes one bit, so 10 inputs make 10 bits, 1.25 bytes, and Ceiling
      /// rounds this to 2 bytes.
      /// </summary>
      private ValueWithUnit CalculateAdressSpaceDigitalInput(Module countModule)
      {
         ValueWithUnit digitalInput = ProductService.GetArticlePropertyValue(countModule.Mlfb, "DigitalInputCount");

         // The null count is multiplied by a null bit value, so the result carries the bit unit
         // while staying null.
         if (digitalInput.IsNull) return digitalInput * ValueWithUnit.CreateNull(Unit.Bit);

         return (digitalInput * ValueWithUnit.Create("1", Unit.Bit)).AsUnit(Unit.Byte).Ceiling();
      }

      private ValueWithUnit CalculateAdressSpaceDigitalOutput(Module countModule)
      {
         ValueWithUnit digitalOutput = ProductService.GetArticlePropertyValue(countModule.Mlfb, "DigitalOutputCount");

         if (digitalOutput.IsNull) return digitalOutput * ValueWithUnit.CreateNull(Unit.Bit);

         return (digitalOutput * ValueWithUnit.Create("1", Unit.Bit)).AsUnit(Unit.Byte).Ceiling();
      }

      private CalculationResult CalculateBackplaneBusCurrent(Device device, ISolutionGraph solutionGraph)
      {
         return CalculationHelper.CalculateBackplaneBusCurrentForS7300OrS7MEc(device, solutionGraph, ProductService);
      }

      private CalculationResult CalculateDeviceDimensionDepth(Device device, ISolutionGraph solutionGraph)
      {
         return CalculationHelper.CalculateDeviceDimensionDepth(device, solutionGraph, ProductService);
      }

      /// <summary>
      /// Device height is the stacked height of all its racks plus the gaps between them, unless a
      /// single plugged module is taller than that whole stack.
      /// </summary>
      private CalculationResult CalculateDeviceDimensionHeight(Device currentDevice, ISolutionGraph solutionGraph)
      {
         List<Rack> racks = DeviceHelper.GetRacks(solutionGraph, currentDevice).ToList();

         // Sums the "Height" property of every rack in the device, seeded with a null meter value.
         ValueWithUnit heightSum = racks.Select(rack => ProductService.GetArticlePropertyValue(rack.Mlfb, "Height")).DefaultIfEmpty().Sum(ValueWithUnit.CreateNull(Unit.Meter));
         object distance = currentDevice.Properties.GetKeyValue("DistanceBetweenRacks.Value");

         // Without a configured rack distance the plain rack sum is returned, flagged as a Warning
         // because the spacing could not be added.
         if (distance.IsStringAndNullOrEmpty())
         {
            return new CalculationResult(heightSum, CalculationStatus.Warning);
         }

         ValueWithUnit widthBetweenRacks = ValueWithUnit.Create(distance as String, Unit.MilliMeter);
         // There is one gap fewer than racks. For example, 3 racks of 125 mm with 50 mm distance
         // give 375 + 2 × 50 = 475 mm.
         heightSum += ValueWithUnit.Create(racks.Count - 1, Unit.Number) * widthBetweenRacks;

         // Takes the tallest module across all racks, seeded with a null meter value.
         ValueWithUnit maxModuleHeight = DeviceHelper.GetModulesPluggedInRacks(solutionGraph, currentDevice).Select(module => ProductService.GetArticlePropertyValue(module.Mlfb, "Height")).DefaultIfEmpty().Max(ValueWithUnit.CreateNull(Unit.Meter));

         if (maxModuleHeight > heightSum)
         {
            return new CalculationResult(maxModuleHeight);
         }
         return new CalculationResult(heightSum);
      }

      private CalculationResult CalculateDeviceDimensionModulesWidth(Device currentDevice, ISolutionGraph solutionGraph)
      {
         return CalculationHelper.CalculateDimensionModulesWidth(currentDevice, solutionGraph, ProductService);
      }

      private CalculationResult CalculateDeviceDimensionWidth(Device currentDevice, ISolutionGraph solutionGraph)
      {
         return CalculationHelper.CalculateDeviceDimensionWidth(currentDevice, solutionGraph, ProductService);
      }

      private CalculationResult CalculateInputOutputSignals(Device device, ISolutionGraph solutionGraph)
      {
         return CalculationHelper.CalculateInputOutputSignals(device, solutionGraph, ProductService);
      }

      private static CalculationResult CalculateLimitsExtensionRackCountCurrent(Device device, ISolutionGraph solutionGraph)
      {
         return new CalculationResult(CalculationHelper.CalculateLimitsExtensionRackCountCurrent(device, solutionGraph));
      }

      /// <summary>
      /// The maximum extension rack count is the CPU's MaxRackCount minus one, so 4 racks allow 3
      /// extensions. With no CPU, or a MaxRackCount of 0, the result is null with no warning. A
      /// missing property gives null with a Warning.
      /// </summary>
      private CalculationResult CalculateLimitsExtensionRackCountMax(Device device, ISolutionGraph solutionGraph)
      {
         Module cpuModule = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Cpu", solutionGraph, ProductService).FirstOrDefault();

         if (null == cpuModule)
         {
            return new CalculationResult(ValueWithUnit.CreateNull(Unit.Number));
         }

         ValueWithUnit maxRackCount = ProductService.GetArticlePropertyValue(cpuModule.Mlfb, "MaxRackCount");

         if (maxRackCount.IsNull)
         {
            return new CalculationResult(ValueWithUnit.CreateNull(Unit.Number), CalculationStatus.Warning);
         }

         if (maxRackCount.AsInt() == 0)
         {
            return new CalculationResult(ValueWithUnit.CreateNull(Unit.Number));
         }

         return new CalculationResult(maxRackCount - ValueWithUnit.Create(1, Unit.Number));
      }

      /// <summary>
      /// Reads the CPU's "AdressSpaceInput" property. A device with no CPU yields a null value
      /// without a warning. A CPU lacking the property yields null with a Warning.
      /// </summary>
      private CalculationResult CalculateMaxAdressSpaceInput(Device currentDevice, ISolutionGraph solutionGraph)
      {
         Article cpuModule = GetCpuModule(currentDevice, solutionGraph);
         if (null == cpuModule)
         {
            return new CalculationResult(ValueWithUnit.CreateNull(Unit.Bit));
         }

         ValueWithUnit maxValue = ProductService.GetArticlePropertyValue(cpuModule.Mlfb, "AdressSpaceInput");
         return maxValue.IsNull ? new CalculationResult(maxValue, CalculationStatus.Warning) : new CalculationResult(maxValue);
      }

      private CalculationResult CalculateMaxAdressSpaceOutput(Device currentDevice, ISolutionGraph solutionGraph)
      {
         Article cpuModule = GetCpuModule(currentDevice, solutionGraph);
         if (null == cpuModule)
         {
            return new CalculationResult(ValueWithUnit.CreateNull(Unit.Bit));
         }

         ValueWithUnit maxValue = ProductService.GetArticlePropertyValue(cpuModule.Mlfb, "AdressSpaceOutput");
         return maxValue.IsNull ? new CalculationResult(maxValue, CalculationStatus.Warning) : new CalculationResult(maxValue);
      }
      /// <summary>
      /// The maximum module count is the per-rack limit times the rack limit of the CPU; for
      /// example, 8 per rack and 4 racks give 32. MaxModuleCountPerRack is checked first, so when
      /// both properties are missing the warning carries that one.
      /// </summary>
      private CalculationResult CalculateMaxModuleCount(Device currentDevice, ISolutionGraph solutionGraph)
      {
         Article cpuModule = GetCpuModule(currentDevice, solutionGraph);

         if (null == cpuModule)
         {
            return new CalculationResult(ValueWithUnit.CreateNull(Unit.Number));
         }

         ValueWithUnit maxModuleCount = ProductService.GetArticlePropertyValue(cpuModule.Mlfb, "MaxModuleCountPerRack");
         ValueWithUnit maxRackCount = ProductService.GetArticlePropertyValue(cpuModule.Mlfb, "MaxRackCount");

         if (maxModuleCount.IsNull)
         {
            return new CalculationResult(maxModuleCount, CalculationStatus.Warning);
         }

         if (maxRackCount.IsNull)
         {
            return new CalculationResult(maxRackCount, CalculationStatus.Warning);
         }

         return new CalculationResult(maxModuleCount * maxRackCount);
      }

      /// <summary>
      /// Counts only periphery modules: every module plugged in the device's racks whose article
      /// groups share no name with NotPeripheryModules.
      /// </summary>
      private CalculationResult CalculateModuleCount(Device currentDevice, ISolutionGraph solutionGraph)
      {
         return new CalculationResult(ValueWithUnit.Create(DeviceHelper.GetModulesPluggedInRacks(solutionGraph, currentDevice).Where(module => !NotPeripheryModules.Intersect(ProductService.GetArticleGroupNames(module.Mlfb)).Any()).Count(), Unit.Number));
      }

      private CalculationResult CalculatePowerLoss(Device currentDevice, ISolutionGraph solutionGraph)
      {
         return CalculationHelper.CalculatePowerLoss(currentDevice, solutionGraph, ProductService);
      }

      /// <summary>
      /// Returns the first module plugged in the device's racks that belongs to the "Cpu" group,
      /// typed as Article. It returns null when there is no such module or when the helper returns
      /// null.
      /// </summary>
      private Article GetCpuModule(Device currentDevice, ISolutionGraph solutionGraph)
      {
         IEnumerable<Module> pluggedModulesInRack = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(currentDevice, new List<string>() { "Cpu" }, solutionGraph, ProductService);

         if (pluggedModulesInRack == null)
         {
            return null;
         }

         return pluggedModulesInRack.FirstOrDefault();
      }

      /// <summary>
      /// Gives a detail table for a base value name, without the ".Current"/".Max" suffix used by
      /// CalculateAsResult. An unknown name yields an empty table rather than an error.
      /// </summary>
      public override DataTable CalculateDetails(string valueName, Device device, ISolutionGraph solutionGraph)
      {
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
               // The address space details use the helper variant with the standard resolution.
               return DetailedCalculationHelper.CalculateDetailedAdressSpaceWithStandartResolution(device, solutionGraph, ProductService);
            case "Limits.BackplaneBusCurrent":
               return DetailedCalculationHelper.CalculateDetailedBackplaneBusCurrentForS7300AndS7mEC(device, solutionGraph, ProductService);
            case "Limits.ExtensionRackCount":
               return DetailedCalculationHelper.CalculateDetailedExtensionRackCount(device, solutionGraph, ProductService);
            case "Limits.CurrentConsumption":
               return CalculationHelperDc24V.CalculateDetailedCurrentConsumptionForArticlesInRack(ProductService, solutionGraph, device);
            default:
               return new DataTable();
         }
      }

      /// <summary>
      /// Maps each full value name to one calculation. The ".Current" and ".Max" pairs let callers
      /// compare the used amount with the CPU limit.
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
               // The current address space calculations are declared elsewhere in this partial
               // class.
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
               return CalculateLimitsExtensionRackCountMax(device, solutionGraph);
            case "Limits.DeviceDimensionModules.Width":
               return CalculateDeviceDimensionModulesWidth(device, solutionGraph);
            case "Limits.CurrentConsumption":
               return CalculationHelperDc24V.CalculateCurrentConsumptionSummaryForArticlesInRack(ProductService, solutionGraph, device);
            default:
               // Any name not listed here is treated as unsupported for this controller and raises
               // CalculationServiceException.
               throw new CalculationServiceException("Calculation Controller-300 for " + valueName + " not possible!");
         }
      }

      /// <summary>
      /// Works out the rack current consumption for one article. A CPU keeps the result unchanged.
      /// Any other article has its result passed through CalculateNormalFromMax before it is
      /// returned.
      /// </summary>
      public override CurrentConsumptionInfo CalculateCurrentConsumption(Article article, ISolutionGraph solutionGraph)
      {
         CurrentConsumptionInfo result = CalculationHelperDc24V.CalculateCurrentConsumptionInRack(ProductService, solutionGraph, article);
         if (ProductService.IsMemberOfArticleGroup(article.Mlfb, "Cpu"))
         {
            return result;
         }

         return CalculationHelperDc24V.CalculateNormalFromMax(result);
      }
   }
}

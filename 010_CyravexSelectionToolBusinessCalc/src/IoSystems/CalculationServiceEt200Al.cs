/*
 * Computes the limit figures of a device configuration, such as module count, address space,
 * dimensions, power and current, from the modules plugged into its racks. CalculateAsResult maps a
 * value name to one private calculator, and CalculateDetails maps a value name to a breakdown
 * table. Most calculators pass the device, the solution graph and the inherited ProductService to
 * shared helper classes. The address-space calculators add the IO-Link master contribution of each
 * module to the helper's total, and the maximum figures are read from the last plugged interface
 * module. An unknown name throws in CalculateAsResult but yields an empty table in
 * CalculateDetails.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Calculation.IoSystems
{
  internal partial class CalculationServiceEt200Al : CalculationServiceBase
  {
    /// <summary>
    /// The product service goes to the base class and is used here as ProductService for every
    /// article-group and property lookup.
    /// </summary>
    public CalculationServiceEt200Al(IProductService productService) : base(productService)
    {
    }

    /// <summary>
    /// Article groups whose members are left out of the current module count; a module that belongs
    /// to any one of these groups is not counted.
    /// </summary>
    private static IEnumerable<string> NotForModuleCount
    {
      get
      {
        yield return "Powermodule";
        yield return "PowerSupply";
        yield return "Cpu";
        yield return "Interfacemodule";
      }
    }

    /// <summary>
    /// Returns the helper's input address space plus one byte amount per plugged module in the
    /// "IoLink" article group. The status is Error if the helper result is incomplete or any such
    /// module lacks the property.
    /// </summary>
    private CalculationResult CalculateAdressSpaceInput(Device device, ISolutionGraph solutionGraph)
    {
      var modulesWithAdressSpaceIoLinkMaster =
        SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "IoLink", solutionGraph, ProductService);
      var dataToAdd = ValueWithUnit.CreateNull(Unit.Bit);
      bool isCompleted = true;
      foreach (var moduleWithAdressSpaceInput in modulesWithAdressSpaceIoLinkMaster)
      {
        // The property is read as a string; a missing or non-string value gives null, which marks
        // the result incomplete.
        var adressSpaceIoMaster = moduleWithAdressSpaceInput.Properties.GetKeyValue("AddressSpaceIoLinkMaster") as string;
        if (adressSpaceIoMaster == null)
          isCompleted = false;

        // A null string is still passed in: it falls to the switch default and adds the null value
        // in bits.
        dataToAdd += GetAdressSpaceByte(adressSpaceIoMaster);
      }

      // The helper's input total for the whole device, to which the IO-Link amounts are added.
      var adressSpaceByte = CalculationHelper.CalculateAdressSpaceInput(device, solutionGraph, ProductService);

      // Both checks must pass for Complete; for example, one IO-Link module without the property
      // makes the whole result Error even when the helper total is complete.
      var isCalculated = adressSpaceByte.IsCompleted && isCompleted ? CalculationStatus.Complete : CalculationStatus.Error;
      return new CalculationResult(adressSpaceByte.ValueWithUnit + dataToAdd, isCalculated);
    }

    /// <summary>
    /// Mirrors CalculateAdressSpaceInput and reads the same "AddressSpaceIoLinkMaster" property.
    /// Because GetAdressSpaceByte gives one amount per string, each IO-Link module adds the same
    /// bytes to output as to input.
    /// </summary>
    private CalculationResult CalculateAdressSpaceOutput(Device device, ISolutionGraph solutionGraph)
    {
      var modulesWithAdressSpaceIoLinkMaster =
        SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "IoLink", solutionGraph, ProductService);
      var dataToAdd = ValueWithUnit.CreateNull(Unit.Bit);
      bool isCompleted = true;
      foreach (var moduleWithAdressSpaceOutput in modulesWithAdressSpaceIoLinkMaster)
      {
        var adressSpaceIoMaster = moduleWithAdressSpaceOutput.Properties.GetKeyValue("AddressSpaceIoLinkMaster") as string;
        if (adressSpaceIoMaster == null)
          isCompleted = false;
          // This addition belongs to the loop, not to the if above it, so it runs for every
          // IO-Link module.
          dataToAdd += GetAdressSpaceByte(adressSpaceIoMaster);
        }

      // The helper's output total for the device, combined with the IO-Link amounts below.
      var adressSpaceByte = CalculationHelper.CalculateAdressSpaceOutput(device, solutionGraph, ProductService);

      var isCalculated = adressSpaceByte.IsCompleted && isCompleted ? CalculationStatus.Complete : CalculationStatus.Error;
      return new CalculationResult(adressSpaceByte.ValueWithUnit + dataToAdd, isCalculated);
    }

    private CalculationResult CalculateDeviceDimensionDepth(Device device, ISolutionGraph solutionGraph)
    {
      return CalculationHelper.CalculateDeviceDimensionDepth(device, solutionGraph, ProductService);
    }

    private CalculationResult CalculateDeviceDimensionHeight(Device currentDevice, ISolutionGraph solutionGraph)
    {
      return CalculationHelper.CalculateDimensionHeight(currentDevice, solutionGraph, ProductService);
    }

    private CalculationResult CalculateDeviceDimensionModulesWidth(Device currentDevice, ISolutionGraph solutionGraph)
    {
      return CalculationHelper.CalculateDimensionModulesWidth(currentDevice, solutionGraph, ProductService);
    }

    private CalculationResult CalculateDeviceDimensionWidth(Device currentDevice, ISolutionGraph solutionGraph)
    {
      return CalculationHelper.CalculateDeviceDimensionWidth(currentDevice, solutionGraph, ProductService);
    }

    private CalculationResult CalculateDeviceWeight(Device device, ISolutionGraph solutionGraph)
    {
      return CalculationHelper.CalculateDimensionWeight(device, solutionGraph, ProductService);
    }

    private CalculationResult CalculateInputOutputSignals(Device device, ISolutionGraph solutionGraph)
    {
      return CalculationHelper.CalculateInputOutputSignals(device, solutionGraph, ProductService);
    }


    /// <summary>
    /// Returns an empty ampere value without looking at the device or graph.
    /// </summary>
    private static CalculationResult CalculateLoadPowerCurrent(Device device, ISolutionGraph solutionGraph)
    {
      return new CalculationResult(ValueWithUnit.CreateNull(Unit.Ampere));
    }

    /// <summary>
    /// Reads the "MaxSumCurrent" property of the first plugged module in the "Powermodule" group.
    /// With no rack modules or no power module, it returns a null value with the default status.
    /// Only a missing property gives Error.
    /// </summary>
    private CalculationResult CalculateLoadPowerMax(Device device, ISolutionGraph solutionGraph)
    {
      var rackModules = DeviceHelper.GetModulesPluggedInRacks(solutionGraph, device).ToList();

      if (!rackModules.Any())
        return new CalculationResult(ValueWithUnit.CreateNull(Unit.Watt));

      // If several power modules are plugged, only the first in rack order is used.
      var powerSupplyArticle = rackModules.FirstOrDefault(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Powermodule"));

      if (null == powerSupplyArticle)
        return new CalculationResult(ValueWithUnit.CreateNull(Unit.Watt));


      // The property value is returned as it comes from the product data, with its own unit.
      var maxSumCurrent = ProductService.GetArticlePropertyValue(powerSupplyArticle.Mlfb, "MaxSumCurrent");

      if (maxSumCurrent.IsNull)
        return new CalculationResult(ValueWithUnit.CreateNull(Unit.Watt), CalculationStatus.Error);

      return new CalculationResult(maxSumCurrent);     
    }

    /// <summary>
    /// With no interface module, it returns a null bit value with the default status. A module
    /// whose "MaxAdressSpace" property is missing gives that null value with Error.
    /// </summary>
    private CalculationResult CalculateMaxAdressSpaceInput(Device currentDevice, ISolutionGraph solutionGraph)
    {
      var article = GetInterfaceModule(currentDevice, solutionGraph);
      if (null == article)
      {
        return new CalculationResult(ValueWithUnit.CreateNull(Unit.Bit));
      }
      // The same "MaxAdressSpace" property serves as the input limit here and as the output limit
      // in CalculateMaxAdressSpaceOutput.
      var maxInput = ProductService.GetArticlePropertyValue(article.Mlfb, "MaxAdressSpace");

      if (maxInput.IsNull)
        return new CalculationResult(maxInput, CalculationStatus.Error);

      return new CalculationResult(maxInput);
    }

    /// <summary>
    /// Same lookup as the input maximum, so both limits report the same figure for a given
    /// interface module.
    /// </summary>
    private CalculationResult CalculateMaxAdressSpaceOutput(Device currentDevice, ISolutionGraph solutionGraph)
    {
      var article = GetInterfaceModule(currentDevice, solutionGraph);
      if (null == article)
      {
        return new CalculationResult(ValueWithUnit.CreateNull(Unit.Bit));
      }
      var maxOutput = ProductService.GetArticlePropertyValue(article.Mlfb, "MaxAdressSpace");

      if (maxOutput.IsNull)
        return new CalculationResult(maxOutput, CalculationStatus.Error);

      return new CalculationResult(maxOutput);
    }

    /// <summary>
    /// Reads the module limit from the interface module's "MaxModuleCount" property. No interface
    /// module gives a null number, and a missing property gives Error.
    /// </summary>
    private CalculationResult CalculateMaxModuleCount(Device currentDevice, ISolutionGraph solutionGraph)
    {
      Article article = GetInterfaceModule(currentDevice, solutionGraph);
      if (null == article)
      {
        return new CalculationResult(ValueWithUnit.CreateNull(Unit.Number));
      }

      var maxModules = ProductService.GetArticlePropertyValue(article.Mlfb, "MaxModuleCount");

      if (maxModules.IsNull)
        return new CalculationResult(maxModules, CalculationStatus.Error);

      return new CalculationResult(maxModules);
    }

    private CalculationResult CalculateModuleCount(Device currentDevice, ISolutionGraph solutionGraph)
    {
      // Counts rack modules that share no article group with NotForModuleCount; for example, an
      // interface module, a power module and two I/O modules count as 2.
      return new CalculationResult(
        ValueWithUnit.Create(DeviceHelper.GetModulesPluggedInRacks(solutionGraph, currentDevice).Count(
          mod => !ProductService.GetArticleGroupNames(mod.Mlfb).Intersect(NotForModuleCount).Any()),
          Unit.Number));
    }

    private CalculationResult CalculatePowerLoss(Device currentDevice, ISolutionGraph solutionGraph)
    {
      return CalculationHelper.CalculatePowerLoss(currentDevice, solutionGraph, ProductService);
    }

    private CalculationResult CalculatePowerSegements(Device device, ISolutionGraph solutionGraph)
    {
      return CalculationHelper.CalculatePowerSegements(device, solutionGraph, ProductService, false);
    }

    /// <summary>
    /// Turns an IO-Link master address-space setting into a byte amount; each setting's input and
    /// output sizes are equal, and the input figure is returned.
    /// </summary>
    public static ValueWithUnit GetAdressSpaceByte(string adressSpaceByteString)
    {
      switch (adressSpaceByteString)
      {
        case "1ByteInput1ByteOutput":
          {
            return ValueWithUnit.Create(1, Unit.Byte);
          }
        case "2ByteInput2ByteOutput":
          {
            return ValueWithUnit.Create(2, Unit.Byte); ;
          }
        case "4ByteInput4ByteOutput":
          {
            return ValueWithUnit.Create(4, Unit.Byte); ;
          }
        case "8ByteInput8ByteOutput":
          {
            return ValueWithUnit.Create(8, Unit.Byte); ;
          }
        case "16ByteInput16ByteOutput":
          {
            return ValueWithUnit.Create(16, Unit.Byte); ;
          }
        case "32ByteInput32ByteOutput":
          {
            return ValueWithUnit.Create(32, Unit.Byte); ;
          }
        // Unknown strings and null land here and give a null value in bits, not bytes.
        default:
          {
            return ValueWithUnit.CreateNull(Unit.Bit);
          }
      }
    }

    /// <summary>
    /// Returns the last plugged module in the "Interfacemodule" group, or null when there is none
    /// or the helper returns null.
    /// </summary>
    private Article GetInterfaceModule(Device currentDevice, ISolutionGraph solutionGraph)
    {
      var interfaceModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(currentDevice, "Interfacemodule", solutionGraph, ProductService);

      if (null != interfaceModules)
      {
        return interfaceModules.LastOrDefault();
      }

      return null;
    }

    /// <summary>
    /// Builds the breakdown table for a value name; any name not listed returns an empty table
    /// rather than throwing.
    /// </summary>
    public override DataTable CalculateDetails(string valueName, Device device, ISolutionGraph solutionGraph)
    {
      switch (valueName)
      {
        case "Limits.ModuleCount":
        {
          return DetailedCalculationHelper.CalculateDetailedModuleCount(device, solutionGraph, ProductService);
        }
        case "Limits.PowerLoss":
        {
          return DetailedCalculationHelper.CalculateDetailedModulePowerLoss(device, solutionGraph, ProductService);
        }
        case "Limits.AdressSpace":
        {
          // The address-space breakdown comes from CalculateDetailedAdressSpaceWithIoLink, which
          // this class does not define here.
          return CalculateDetailedAdressSpaceWithIoLink(device, solutionGraph);
        }
        case "Limits.CurrentConsumption":
        {
          return CalculationHelperDc24V.CalculateDetailedCurrentConsumptionForArticlesInRack(ProductService, solutionGraph, device);
        }
          default:
          return new DataTable();
      }
    }

    /// <summary>
    /// Dispatches a value name to its calculator; each case returns at once, and an unmatched name
    /// reaches the throw at the end.
    /// </summary>
    public override CalculationResult CalculateAsResult(string valueName, Device device, ISolutionGraph solutionGraph)
    {
      switch (valueName)
      {
        case "Limits.ModuleCount.Current":
          {
            return CalculateModuleCount(device, solutionGraph);
          }
        case "Limits.ModuleCount.Max":
          {
            return CalculateMaxModuleCount(device, solutionGraph);
          }
        case "Limits.DeviceDimension.Width":
          {
            return CalculateDeviceDimensionWidth(device, solutionGraph);
          }
        case "Limits.DeviceDimension.Height":
          {
            return CalculateDeviceDimensionHeight(device, solutionGraph);
          }
        case "Limits.DeviceDimension.Depth":
          {
            return CalculateDeviceDimensionDepth(device, solutionGraph);
          }
        case "Limits.PowerLoss.Typic":
        {
          return CalculatePowerLoss(device, solutionGraph);
        }
        case "Limits.AdressSpaceIn.Current":
        {
          return CalculateAdressSpaceInput(device, solutionGraph);
        }
        case "Limits.AdressSpaceIn.Max":
        {
          return CalculateMaxAdressSpaceInput(device, solutionGraph);
        }
        case "Limits.AdressSpaceOut.Current":
        {
          return CalculateAdressSpaceOutput(device, solutionGraph);
        }
        case "Limits.AdressSpaceOut.Max":
        {
          return CalculateMaxAdressSpaceOutput(device, solutionGraph);
        }
        case "Limits.InputOutputSignals":
          {
            return CalculateInputOutputSignals(device, solutionGraph);
          }
        // The key is spelled "Limist", so a caller must pass this exact text to reach the
        // power-segment calculation.
        case "Limist.PowerSegments":
          {
            return CalculatePowerSegements(device, solutionGraph);
          }
        case "Limits.LoadPower.Current":
        {
          return CalculateLoadPowerCurrent(device, solutionGraph);
        }
        case "Limits.LoadPower.Max":
        {
          return CalculateLoadPowerMax(device, solutionGraph);
        }
        case "Limits.DeviceDimensionModules.Width":
        {
          return CalculateDeviceDimensionModulesWidth(device, solutionGraph);
        }
        case "Limits.Weight.Current":
          {
            return CalculateDeviceWeight(device, solutionGraph);
          }
        // Current consumption is summed by the 24 V DC helper over the articles in the device's
        // racks.
        case "Limits.CurrentConsumption":
        {
          return CalculationHelperDc24V.CalculateCurrentConsumptionSummaryForArticlesInRack(ProductService, solutionGraph, device);
        }

      }

      // Reached only when no case matched; the exception names the value that could not be
      // calculated.
      throw new CalculationServiceException("Calculation ET 200Al for " + valueName + " not possible!");
    }

    /// <summary>
    /// Per-article current consumption is passed straight to the 24 V DC helper for the article's
    /// rack.
    /// </summary>
    public override CurrentConsumptionInfo CalculateCurrentConsumption(Article article, ISolutionGraph solutionGraph)
    {
      return CalculationHelperDc24V.CalculateCurrentConsumptionInRack(ProductService, solutionGraph, article);
    }
  }
}

/*
 * Computes limit values and detail tables for one device in a solution graph. The limits cover
 * module count, dimensions, power loss, input and output address space, 24 V and 400 V load-group
 * currents, L1 current and current consumption. Callers choose a value by name: CalculateAsResult
 * returns one CalculationResult, and CalculateDetails returns a DataTable whose cells are
 * CalculationResult objects. Most calculations walk the modules plugged into the device's racks,
 * read article data through ProductService and per-instance settings from module Properties, then
 * sum them. Address-space sums use a packed or unpacked rule chosen by the device's
 * AdressSpacePack setting. Load groups are rebuilt from slot order on every call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using static Cyravex.Business.SelectionTool.Model.ArticleProperties.Values;
using static Cyravex.Business.SelectionTool.Model.Mlfbs;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Calculation.IoSystems
{
   #region CalculationServiceEt200S

   /// <summary>
   /// Implements CalculationServiceBase for this device family. The three overrides at the end are
   /// the entry points, and every private calculation is reached from their switch statements by a
   /// value name. Apart from constants and fixed group lists, the class keeps no fields, so its
   /// calculations do not depend on call order.
   /// </summary>
   public class CalculationServiceEt200S : CalculationServiceBase
   {
      #region private members

      /// <summary>
      /// Direction selectors passed as inputOrOutput to the byte-mapping methods. Those methods
      /// compare only against Input, so any other string, Output included, is treated as the output
      /// direction.
      /// </summary>
      private const string Input = "Input";
      private const string Output = "Output";

      /// <summary>
      /// Article groups whose modules add to the L1 current. Both the total in
      /// CalculateLimitsCurrentL1Current and the per-module rows in CalculateDetailedCurrentL1
      /// filter with this list, so editing it changes both together.
      /// </summary>
      private static readonly IEnumerable<string> CurrentL1ModuleTypes = new List<string>() { "Interfacemodule", "FunctionModule", "DigitalInput", "DigitalInputOutput", "AnalogInput" };
      /// <summary>
      /// Groups left out of the periphery rows in CalculateDetailsModuleCount. CalculateModuleCount
      /// repeats the same three names inline instead of reading this list, so a change here must be
      /// mirrored there to keep the total and the detail rows consistent.
      /// </summary>
      private static readonly IEnumerable<string> NotPeripheryModules = new List<string>() { "Interfacemodule", "BrakeControl", "DistanceModule" };
      /// <summary>
      /// Filter for modules that take part in the address-space calculations: a module is fetched
      /// when it belongs to at least one of these groups. The unpacked input sum builds an
      /// identical list locally, so both must stay in step or the two modes will pick different
      /// modules.
      /// </summary>
      private static readonly IEnumerable<string> ArticleGroups = new List<string> { "AdjustableAddressSpace", "CANOpen", "ElectronicModule", "FunctionModule", "MotorStarter", "Cpu", "SerialInterface", "IoLinkMaster", "InterfacemoduleCompact", "Powermodule24V48Vdc", "Powermodule24V48Vdc230Vac" };
      /// <summary>
      /// Groups whose address space comes from a per-module setting in module.Properties rather
      /// than from fixed article data. A module in any of these groups skips the fixed
      /// AdressSpaceInput/AdressSpaceOutput branch even when its article defines those values.
      /// </summary>
      private static readonly IEnumerable<string> ModulesWithAdressSpaceChoice = new List<string> { "AdjustableAddressSpace", "CANOpen", "SerialInterface", "IoLinkMaster" };
      /// <summary>
      /// Power modules whose address space is chosen by their AddressSpacePowermodule setting. Like
      /// the setting groups, they bypass the fixed-value branch. Several methods declare local
      /// lists with these same two names, so a change here must be repeated there.
      /// </summary>
      private readonly List<string> _powerModulesWithAdressSpaceChoice = new List<string> { "Powermodule24V48Vdc", "Powermodule24V48Vdc230Vac" };
      #endregion

      /// <summary>
      /// ProductService, which every lookup in this class uses, is not assigned here; the given
      /// service is handed to the base constructor.
      /// </summary>
      public CalculationServiceEt200S(IProductService productService)
         : base(productService)
      {
      }

      /// <summary>
      /// Picks the per-module property that holds the address-space choice. It checks
      /// SerialInterface, then IoLinkMaster, then AdjustableAddressSpace, then CANOpen, and the
      /// first match wins, so a module in two of these groups uses the earlier one. The result is
      /// null when the matched property is missing or is not a string, and callers treat null as
      /// incomplete. If no group matches, the initial value is returned unchanged. The packed and
      /// unpacked sums repeat this chain inline rather than calling this method.
      /// </summary>
      private static string CalculateAddressSpaceGroup(IEnumerable<string> moduleGroups, Module module)
      {
         string addressSpaceByteString = string.Empty;
         if (moduleGroups.Contains("SerialInterface"))
         {
            addressSpaceByteString = module.Properties.GetKeyValue("AddressSpaceSerialInterface") as string;
         }
         else if (moduleGroups.Contains("IoLinkMaster"))
         {
            addressSpaceByteString = module.Properties.GetKeyValue("AddressSpaceIoLinkMaster") as string;
         }
         else if (moduleGroups.Contains("AdjustableAddressSpace"))
         {
            addressSpaceByteString = module.Properties.GetKeyValue("AdjustedAddressSpace") as string;
         }
         else if (moduleGroups.Contains("CANOpen"))
         {
            addressSpaceByteString = module.Properties.GetKeyValue("AddressSpaceCanOpen") as string;
         }
         return addressSpaceByteString;
      }

      /// <summary>
      /// Packed analog input space is resolution times channel count: a resolution of 16 with 4
      /// channels gives 64. A null channel count short-circuits to a null Bit value before the
      /// resolution is looked up.
      /// </summary>
      private ValueWithUnit CalculateAdressSpaceAnalogInputPacked(IArticle countModule)
      {
         ValueWithUnit analogInputCount = ProductService.GetArticlePropertyValue(countModule.Mlfb, "AnalogInputCount");

         if (analogInputCount.IsNull)
         {
            return ValueWithUnit.CreateNull(Unit.Bit);
         }

         return CalculationHelper.GetAnalogInputResolution(countModule.Mlfb, ProductService) * analogInputCount;
      }

      /// <summary>
      /// Same rule as the packed analog input variant, using AnalogOutputCount and the output
      /// resolution. A null count returns a null Bit value without fetching the resolution.
      /// </summary>
      private ValueWithUnit CalculateAdressSpaceAnalogOutputPacked(IArticle countModule)
      {
         ValueWithUnit analogOutputCount = ProductService.GetArticlePropertyValue(countModule.Mlfb, "AnalogOutputCount");

         if (analogOutputCount.IsNull)
         {
            return ValueWithUnit.CreateNull(Unit.Bit);
         }

         return CalculationHelper.GetAnalogOutputResolution(countModule.Mlfb, ProductService) * analogOutputCount;
      }
      private ValueWithUnit CalculateAdressSpaceDigitalInputPacked(IArticle countModule)
      {
         var digitalInputCount = ProductService.GetArticlePropertyValue(countModule.Mlfb, "DigitalInputCount");

         // The count is multiplied by one bit and rounded up, so 16 inputs give 16 bit.
         return (digitalInputCount * ValueWithUnit.Create("1", Unit.Bit)).Ceiling();
      }

      /// <summary>
      /// Output counterpart of the packed digital input rule: one bit per DigitalOutputCount,
      /// rounded up by Ceiling. Unlike the input variant it takes a Module, not an IArticle.
      /// </summary>
      private ValueWithUnit CalculateAdressSpaceDigitalOutputPacked(Module countModule)
      {
         var digitalOutputCount = ProductService.GetArticlePropertyValue(countModule.Mlfb, "DigitalOutputCount");

         return (digitalOutputCount * ValueWithUnit.Create("1", Unit.Bit)).Ceiling();
      }
      /// <summary>
      /// Chooses the rule for the input address-space total. Only when the device's AdressSpacePack
      /// setting equals bool.TrueString, that is exactly "True", is the packed rule used. Null,
      /// "False" or a lower-case "true" all select unpacked, because string equality here is
      /// ordinal and case-sensitive. currentDevice is dereferenced before the null checks inside
      /// the called methods, so it must not be null here.
      /// </summary>
      private CalculationResult CalculateAdressSpaceInput(Device currentDevice, ISolutionGraph solutionGraph)
      {
         var adressSpacePackGraphProperty = currentDevice.Properties.GetKeyValue("AdressSpacePack") as string;

         var isAdressSpacePacked = adressSpacePackGraphProperty == bool.TrueString;

         return isAdressSpacePacked ?
                   CalculateAdressSpaceInputPacked(currentDevice, solutionGraph) :
                   CalculateAdressSpaceInputUnpacked(currentDevice, solutionGraph);
      }

      /// <summary>
      /// Sums the input address space of every address-space module on the device, choosing one
      /// branch per module in a fixed order. The order is: fixed article value, digital, analog,
      /// CPU, module with a setting, power module. Bit-level contributions from packed digital and
      /// analog channels are summed first and rounded up once at the end. A null device or graph
      /// returns a null Bit value with the default status.
      /// </summary>
      private CalculationResult CalculateAdressSpaceInputPacked(Device currentDevice, ISolutionGraph solutionGraph)
      {
         if (null == currentDevice)
         {
            return new CalculationResult(ValueWithUnit.CreateNull(Unit.Bit));
         }
         if (null == solutionGraph)
         {
            return new CalculationResult(ValueWithUnit.CreateNull(Unit.Bit));
         }

         // Starts from a null Bit value. Every contribution, including the Byte-valued results of
         // the setting mappings, is added to it with the ValueWithUnit operators.
         var adressSpaceSum = ValueWithUnit.CreateNull(Unit.Bit);
         var isComplete = true;

         // Modules are fetched by membership in ArticleGroups; the false argument is passed
         // through to the helper unchanged.
         foreach (var module in SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(currentDevice, ArticleGroups, solutionGraph, ProductService, false))
         {
            // Group names are read once per module and reused by every branch test below.
            var articleGroups = ProductService.GetArticleGroupNames(module.Mlfb).ToList();

            var moduleInputAdressSpace = ProductService.GetArticlePropertyValue(module.Mlfb, "AdressSpaceInput");
            // The fixed article value is used only for modules outside both setting-driven lists.
            // A module with a setting falls through to the later branches even when
            // AdressSpaceInput is defined for its article.
            if (!moduleInputAdressSpace.IsNull && !articleGroups.Intersect(ModulesWithAdressSpaceChoice).Any() && !articleGroups.Intersect(_powerModulesWithAdressSpaceChoice).Any())
            {
               adressSpaceSum += moduleInputAdressSpace;
            }
            else if (articleGroups.Contains("DigitalInput") || articleGroups.Contains("DigitalInputOutput"))
            {
               // A missing DigitalInputCount clears the completeness flag, but the module's packed
               // digital value is still added to the sum.
               var digitalInputCount = ProductService.GetArticlePropertyValue(module.Mlfb, "DigitalInputCount");
               if (null == digitalInputCount)
               {
                  isComplete = false;
               }
               adressSpaceSum += CalculateAdressSpaceDigitalInputPacked(module);
            }
            else if (articleGroups.Contains("AnalogInput"))
            {
               ValueWithUnit analogInputCount = ProductService.GetArticlePropertyValue(module.Mlfb, "AnalogInputCount");
               if (null == analogInputCount)
               {
                  isComplete = false;
               }
               adressSpaceSum += CalculateAdressSpaceAnalogInputPacked(module);
            }
            else if (articleGroups.Contains("Cpu"))
            {
               // A CPU can carry both digital and analog inputs, so both packed values are added.
               // It counts as incomplete only when both counts are missing. If the CPU also
               // belongs to Interfacemodule, the flag is set back to true, and that assignment
               // sets the running flag for the whole sum, not just for this module.
               ValueWithUnit digitalInputCount = ProductService.GetArticlePropertyValue(module.Mlfb, "DigitalInputCount");
               ValueWithUnit analogInputCount = ProductService.GetArticlePropertyValue(module.Mlfb, "AnalogInputCount");

               if (null == analogInputCount && digitalInputCount == null)
               {
                  isComplete = false;
               }
               if (articleGroups.Contains("Interfacemodule"))
               {
                  isComplete = true;
               }
               adressSpaceSum += CalculateAdressSpaceDigitalInputPacked(module);
               adressSpaceSum += CalculateAdressSpaceAnalogInputPacked(module);
            }
            else if (articleGroups.Intersect(ModulesWithAdressSpaceChoice).Any())
            {
               // Reads the choice string in the same group order as CalculateAddressSpaceGroup. A
               // missing setting clears the flag and passes null on, which matches no mapping case
               // and adds 0 byte. Passing moduleInputAdressSpace lets a "Full" choice take the
               // article's fixed input size.
               string adressSpaceByteString = string.Empty;
               if (articleGroups.Contains("SerialInterface"))
               {
                  adressSpaceByteString = module.Properties.GetKeyValue("AddressSpaceSerialInterface") as string;
               }
               else if (articleGroups.Contains("IoLinkMaster"))
               {
                  adressSpaceByteString = module.Properties.GetKeyValue("AddressSpaceIoLinkMaster") as string;
               }
               else if (articleGroups.Contains("AdjustableAddressSpace"))
               {
                  adressSpaceByteString = module.Properties.GetKeyValue("AdjustedAddressSpace") as string;
               }
               else if (articleGroups.Contains("CANOpen"))
               {
                  adressSpaceByteString = module.Properties.GetKeyValue("AddressSpaceCanOpen") as string;
               }

               if (adressSpaceByteString == null)
               {
                  isComplete = false;
               }
               adressSpaceSum += GetAdressSpaceByte(adressSpaceByteString, Input, moduleInputAdressSpace);
            }
            else if (articleGroups.Intersect(_powerModulesWithAdressSpaceChoice).Any())
            {
               // Power modules use their own mapping. In the input direction "Statusbyte" gives 1
               // byte and "StatusbyteAndOptionshandling" gives 9 byte.
               var adressSpaceByteString = module.Properties.GetKeyValue("AddressSpacePowermodule") as string;

               if (adressSpaceByteString == null)
               {
                  isComplete = false;
               }
               adressSpaceSum += GetAdressSpaceByteForPowerModule(adressSpaceByteString, Input);
            }
         }
         var resultValue = adressSpaceSum.Ceiling();
         // Complete data gives Accepted and missing data gives Success. Every sum and table in
         // this class uses the same mapping, so callers must read Success as the incomplete case.
         var resultStatus = isComplete ? CalculationStatus.Accepted : CalculationStatus.Success;

         return new CalculationResult(resultValue, resultStatus);
      }

      /// <summary>
      /// Unpacked variant of the input sum with the same branch order. Digital and analog
      /// contributions come from CalculationHelper's unpacked calculations, and the total is not
      /// rounded with Ceiling. The three group lists are rebuilt locally on every call with the
      /// same contents as ArticleGroups, ModulesWithAdressSpaceChoice and
      /// _powerModulesWithAdressSpaceChoice.
      /// </summary>
      private CalculationResult CalculateAdressSpaceInputUnpacked(Device currentDevice, ISolutionGraph solutionGraph)
      {
         if (null == currentDevice)
         {
            return new CalculationResult(ValueWithUnit.CreateNull(Unit.Bit));
         }
         if (null == solutionGraph)
         {
            return new CalculationResult(ValueWithUnit.CreateNull(Unit.Bit));
         }

         // Must stay identical to ArticleGroups. The packed variant filters with the field, so any
         // difference would make the two modes sum different modules.
         var articleGroupsForInterfacemodule = new List<string> { "AdjustableAddressSpace", "CANOpen", "ElectronicModule", "FunctionModule", "MotorStarter", "Cpu", "SerialInterface", "IoLinkMaster", "InterfacemoduleCompact", "Powermodule24V48Vdc", "Powermodule24V48Vdc230Vac" };
         var modelgroupsModulesWithChoice = new List<string> { "AdjustableAddressSpace", "CANOpen", "SerialInterface", "IoLinkMaster" };
         var modelgroupsPowerModulesWithChoice = new List<string> { "Powermodule24V48Vdc", "Powermodule24V48Vdc230Vac" };
         var pluggedModulesForInterfacemodule = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(currentDevice, articleGroupsForInterfacemodule, solutionGraph, ProductService, false);
         var adressSpaceSum = ValueWithUnit.CreateNull(Unit.Bit);
         var isComplete = true;

         foreach (var module in pluggedModulesForInterfacemodule)
         {
            var articleGroups = ProductService.GetArticleGroupNames(module.Mlfb).ToList();

            var moduleInputAdressSpace = ProductService.GetArticlePropertyValue(module.Mlfb, "AdressSpaceInput");
            if (!moduleInputAdressSpace.IsNull && !articleGroups.Intersect(modelgroupsModulesWithChoice).Any() && !articleGroups.Intersect(modelgroupsPowerModulesWithChoice).Any())
            {
               adressSpaceSum += moduleInputAdressSpace;
            }
            else if (articleGroups.Contains("DigitalInput") || articleGroups.Contains("DigitalInputOutput"))
            {
               // The count is looked up only for the completeness test. The module's unpacked
               // digital value is still added even when the count is missing.
               if (ProductService.GetArticlePropertyValue(module.Mlfb, "DigitalInputCount") == null)
               {
                  isComplete = false;
               }
               adressSpaceSum += CalculationHelper.CalculateAdressSpaceDigitalInput(module, ProductService);
            }
            else if (articleGroups.Contains("AnalogInput"))
            {
               if (ProductService.GetArticlePropertyValue(module.Mlfb, "AnalogInputCount") == null)
               {
                  isComplete = false;
               }
               adressSpaceSum += CalculationHelper.CalculateAdressSpaceAnalogInput(module, ProductService);
            }
            else if (articleGroups.Contains("Cpu"))
            {
               // Same CPU rule as the packed sum: incomplete only when both counts are missing,
               // and reset to complete for a CPU that is also an interface module.
               var digitalInputCount = ProductService.GetArticlePropertyValue(module.Mlfb, "DigitalInputCount");
               var analogInputCount = ProductService.GetArticlePropertyValue(module.Mlfb, "AnalogInputCount");
               if (digitalInputCount == null && analogInputCount == null)
               {
                  isComplete = false;
               }
               if (articleGroups.Contains("Interfacemodule"))
               {
                  isComplete = true;
               }
               adressSpaceSum += CalculationHelper.CalculateAdressSpaceDigitalInput(module, ProductService);
               adressSpaceSum += CalculationHelper.CalculateAdressSpaceAnalogInput(module, ProductService);
            }
            else if (articleGroups.Intersect(modelgroupsModulesWithChoice).Any())
            {
               string adressSpaceByteString = string.Empty;
               if (articleGroups.Contains("SerialInterface"))
               {
                  adressSpaceByteString = module.Properties.GetKeyValue("AddressSpaceSerialInterface") as string;
               }
               else if (articleGroups.Contains("IoLinkMaster"))
               {
                  adressSpaceByteString = module.Properties.GetKeyValue("AddressSpaceIoLinkMaster") as string;
               }
               else if (articleGroups.Contains("AdjustableAddressSpace"))
               {
                  adressSpaceByteString = module.Properties.GetKeyValue("AdjustedAddressSpace") as string;
               }
               else if (articleGroups.Contains("CANOpen"))
               {
                  adressSpaceByteString = module.Properties.GetKeyValue("AddressSpaceCanOpen") as string;
               }

               if (adressSpaceByteString == null)
               {
                  isComplete = false;
               }
               adressSpaceSum += GetAdressSpaceByte(adressSpaceByteString, Input, moduleInputAdressSpace);
            }
            else if (articleGroups.Intersect(modelgroupsPowerModulesWithChoice).Any())
            {
               // The setting is read as object and cast only at the call. A non-string value
               // therefore leaves the flag true, because only a missing value clears it, and
               // reaches the power-module mapping as null, giving 0 byte.
               var adressSpaceByteString = module.Properties.GetKeyValue("AddressSpacePowermodule");

               if (adressSpaceByteString == null)
               {
                  isComplete = false;
               }
               adressSpaceSum += GetAdressSpaceByteForPowerModule(adressSpaceByteString as string, Input);
            }
         }
         // Unlike the packed sum, the total is returned without Ceiling.
         var resultStatus = isComplete ? CalculationStatus.Accepted : CalculationStatus.Success;

         return new CalculationResult(adressSpaceSum, resultStatus);
      }

      /// <summary>
      /// Reads the same AdressSpacePack setting as CalculateAdressSpaceInput, so for one device the
      /// input and output totals always use the same mode.
      /// </summary>
      private CalculationResult CalculateAdressSpaceOutput(Device currentDevice, ISolutionGraph solutionGraph)
      {
         var adressSpacePackGraphProperty = currentDevice.Properties.GetKeyValue("AdressSpacePack") as string;

         var isAdressSpacePacked = adressSpacePackGraphProperty == bool.TrueString;

         return isAdressSpacePacked ?
                   CalculateAdressSpaceOutputPacked(currentDevice, solutionGraph) :
                   CalculateAdressSpaceOutputUnpacked(currentDevice, solutionGraph);
      }

      /// <summary>
      /// Output counterpart of the packed input sum. Per module it tests the fixed
      /// AdressSpaceOutput value, then DigitalOutput or DigitalInputOutput, AnalogOutput, Cpu, the
      /// setting groups and the power modules, in that order. The total is rounded up once with
      /// Ceiling.
      /// </summary>
      private CalculationResult CalculateAdressSpaceOutputPacked(Device currentDevice, ISolutionGraph solutionGraph)
      {
         if (null == currentDevice)
         {
            return new CalculationResult(ValueWithUnit.CreateNull(Unit.Bit));
         }
         if (null == solutionGraph)
         {
            return new CalculationResult(ValueWithUnit.CreateNull(Unit.Bit));
         }

         // Same contents as _powerModulesWithAdressSpaceChoice, rebuilt on each call.
         var modelgroupsPowerModulesWithChoice = new List<string> { "Powermodule24V48Vdc", "Powermodule24V48Vdc230Vac" };
         var adressSpaceSum = ValueWithUnit.CreateNull(Unit.Bit);
         var isComplete = true;

         foreach (var module in SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(currentDevice, ArticleGroups, solutionGraph, ProductService, false))
         {
            var articleGroups = ProductService.GetArticleGroupNames(module.Mlfb).ToList();

            var moduleOutputAdressSpace = ProductService.GetArticlePropertyValue(module.Mlfb, "AdressSpaceOutput");
            // Output uses IsNull like input, so a property value that is present but empty falls
            // through to the count-based branches.
            if (!moduleOutputAdressSpace.IsNull && !articleGroups.Intersect(ModulesWithAdressSpaceChoice).Any() && !articleGroups.Intersect(modelgroupsPowerModulesWithChoice).Any())
            {
               adressSpaceSum += moduleOutputAdressSpace;
            }
            else if (articleGroups.Contains("DigitalOutput") || articleGroups.Contains("DigitalInputOutput"))
            {
               // A DigitalInputOutput module lands here in the output sum and in the digital
               // branch of the input sum, so its input and output channels are each counted once.
               var digitalOutputCount = ProductService.GetArticlePropertyValue(module.Mlfb, "DigitalOutputCount");
               if (null == digitalOutputCount)
               {
                  isComplete = false;
               }
               adressSpaceSum += CalculateAdressSpaceDigitalOutputPacked(module);
            }
            else if (articleGroups.Contains("AnalogOutput"))
            {
               ValueWithUnit analogOutputCount = ProductService.GetArticlePropertyValue(module.Mlfb, "AnalogOutputCount");
               if (null == analogOutputCount)
               {
                  isComplete = false;
               }
               adressSpaceSum += CalculateAdressSpaceAnalogOutputPacked(module);
            }
            else if (articleGroups.Contains("Cpu"))
            {
               // The CPU output rule mirrors the input one, including the reset to complete for a
               // module that is also an interface module.
               ValueWithUnit digitalOutputCount = ProductService.GetArticlePropertyValue(module.Mlfb, "DigitalOutputCount");
               ValueWithUnit analogOutputCount = ProductService.GetArticlePropertyValue(module.Mlfb, "AnalogOutputCount");

               if (null == analogOutputCount && digitalOutputCount == null)
               {
                  isComplete = false;
               }
               if (articleGroups.Contains("Interfacemodule"))
               {
                  isComplete = true;
               }
               adressSpaceSum += CalculateAdressSpaceDigitalOutputPacked(module);
               adressSpaceSum += CalculateAdressSpaceAnalogOutputPacked(module);
            }
            else if (articleGroups.Intersect(ModulesWithAdressSpaceChoice).Any())
            {
               // Passing Output makes one-way choices such as "1ByteInput" contribute 0 byte here.
               // Paired choices such as "8ByteInput8ByteOutput" give 8 byte in both sums.
               string adressSpaceByteString = string.Empty;
               if (articleGroups.Contains("SerialInterface"))
               {
                  adressSpaceByteString = module.Properties.GetKeyValue("AddressSpaceSerialInterface") as string;
               }
               else if (articleGroups.Contains("IoLinkMaster"))
               {
                  adressSpaceByteString = module.Properties.GetKeyValue("AddressSpaceIoLinkMaster") as string;
               }
               else if (articleGroups.Contains("AdjustableAddressSpace"))
               {
                  adressSpaceByteString = module.Properties.GetKeyValue("AdjustedAddressSpace") as string;
               }
               else if (articleGroups.Contains("CANOpen"))
               {
                  adressSpaceByteString = module.Properties.GetKeyValue("AddressSpaceCanOpen") as string;
               }

               if (adressSpaceByteString == null)
               {
                  isComplete = false;
               }
               adressSpaceSum += GetAdressSpaceByte(adressSpaceByteString, Output, moduleOutputAdressSpace);
            }
            else if (articleGroups.Intersect(modelgroupsPowerModulesWithChoice).Any())
            {
               // In the output direction "Statusbyte" gives 0 byte, while "Optionshandling" still
               // gives 8 byte.
               var adressSpaceByteString = module.Properties.GetKeyValue("AddressSpacePowermodule") as string;
               if (adressSpaceByteString == null)
               {
                  isComplete = false;
               }
               adressSpaceSum += GetAdressSpaceByteForPowerModule(adressSpaceByteString, Output);
            }
         }
         var resultValue = adressSpaceSum.Ceiling();
         var resultStatus = isComplete ? CalculationStatus.Accepted : CalculationStatus.Success;

         return new CalculationResult(resultValue, resultStatus);
      }

      /// <summary>
      /// Unpacked output sum with the same branch order as the packed one. Digital and analog
      /// values come from CalculationHelper's unpacked output calculations, and the total is
      /// returned without Ceiling.
      /// </summary>
      private CalculationResult CalculateAdressSpaceOutputUnpacked(Device currentDevice, ISolutionGraph solutionGraph)
      {
         if (null == currentDevice)
         {
            return new CalculationResult(ValueWithUnit.CreateNull(Unit.Bit));
         }
         if (null == solutionGraph)
         {
            return new CalculationResult(ValueWithUnit.CreateNull(Unit.Bit));
         }

         var modelgroupsPowerModulesWithChoice = new List<string> { "Powermodule24V48Vdc", "Powermodule24V48Vdc230Vac" };
         var adressSpaceSum = ValueWithUnit.CreateNull(Unit.Bit);
         var isComplete = true;

         foreach (var module in SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(currentDevice, ArticleGroups, solutionGraph, ProductService, false))
         {
            var articleGroups = ProductService.GetArticleGroupNames(module.Mlfb).ToList();

            var moduleOutputAdressSpace = ProductService.GetArticlePropertyValue(module.Mlfb, "AdressSpaceOutput");
            if (moduleOutputAdressSpace != null && !articleGroups.Intersect(ModulesWithAdressSpaceChoice).Any() && !articleGroups.Intersect(modelgroupsPowerModulesWithChoice).Any())
            {
               adressSpaceSum += moduleOutputAdressSpace;
            }
            else if (articleGroups.Contains("DigitalOutput") || articleGroups.Contains("DigitalInputOutput"))
            {
               if (ProductService.GetArticlePropertyValue(module.Mlfb, "DigitalOutputCount") == null)
               {
                  isComplete = false;
               }
               adressSpaceSum += CalculationHelper.CalculateAdressSpaceDigitalOutput(module, ProductService);
            }
            else if (articleGroups.Contains("AnalogOutput"))
            {
               if (ProductService.GetArticlePropertyValue(module.Mlfb, "AnalogOutputCount") == null)
               {
                  isComplete = false;
               }
               adressSpaceSum += CalculationHelper.CalculateAdressSpaceAnalogOutput(module, ProductService);
            }
            else if (articleGroups.Contains("Cpu"))
            {
               var digitalOutputCount = ProductService.GetArticlePropertyValue(module.Mlfb, "DigitalOutputCount");
               var analogOutputCount = ProductService.GetArticlePropertyValue(module.Mlfb, "AnalogOutputCount");
               if (digitalOutputCount == null && analogOutputCount == null)
               {
                  isComplete = false;
               }
               if (articleGroups.Contains("Interfacemodule"))
               {
                  isComplete = true;
               }
               adressSpaceSum += CalculationHelper.CalculateAdressSpaceDigitalOutput(module, ProductService);
               adressSpaceSum += CalculationHelper.CalculateAdressSpaceAnalogOutput(module, ProductService);
            }
            else if (articleGroups.Intersect(ModulesWithAdressSpaceChoice).Any())
            {
               string adressSpaceByteString = string.Empty;
               if (articleGroups.Contains("SerialInterface"))
               {
                  adressSpaceByteString = module.Properties.GetKeyValue("AddressSpaceSerialInterface") as string;
               }
               else if (articleGroups.Contains("IoLinkMaster"))
               {
                  adressSpaceByteString = module.Properties.GetKeyValue("AddressSpaceIoLinkMaster") as string;
               }
               else if (articleGroups.Contains("AdjustableAddressSpace"))
               {
                  adressSpaceByteString = module.Properties.GetKeyValue("AdjustedAddressSpace") as string;
               }
               else if (articleGroups.Contains("CANOpen"))
               {
                  adressSpaceByteString = module.Properties.GetKeyValue("AddressSpaceCanOpen") as string;
               }

               if (adressSpaceByteString == null)
               {
                  isComplete = false;
               }
               adressSpaceSum += GetAdressSpaceByte(adressSpaceByteString, Output, moduleOutputAdressSpace);
            }
            else if (articleGroups.Intersect(modelgroupsPowerModulesWithChoice).Any())
            {
               var adressSpaceByteString = module.Properties.GetKeyValue("AddressSpacePowermodule") as string;
               if (adressSpaceByteString == null)
               {
                  isComplete = false;
               }
               adressSpaceSum += GetAdressSpaceByteForPowerModule(adressSpaceByteString, Output);
            }
         }
         var resultStatus = isComplete ? CalculationStatus.Accepted : CalculationStatus.Success;

         return new CalculationResult(adressSpaceSum, resultStatus);
      }

      /// <summary>
      /// Builds the per-module address-space table for the detail view. Racks are walked in
      /// GetOrderedRacks order, and only modules in ArticleGroups become rows. Each row holds the
      /// order number, the slot name, input and output values and two null Max cells. The branch
      /// order per module matches the summary sums. A module that matches no branch still gets a
      /// row, with null values.
      /// </summary>
      private DataTable CalculateAdressSpacePackedAndUnpacked(Device device, ISolutionGraph solutionGraph, bool isAdressSpacePacked)
      {
         var racks = DetailedCalculationHelper.GetOrderedRacks(device, solutionGraph);

         var columnNames = new[]
         {
            "Limits.OrderNumber",
            "MDC.CO.Slot",
            "Limits.AdressSpaceIn.Current",
            "Limits.AdressSpaceIn.Max",
            "Limits.AdressSpaceOut.Current",
            "Limits.AdressSpaceOut.Max"
         };

         var dataTable = DetailedCalculationHelper.GetEmptyDataTableWithColumns(columnNames.Length, columnNames);
         // With more than one rack the slot name carries the rack name in brackets, so slot "3" in
         // rack "R1" shows as "3(R1)". A rack with a null name adds nothing.
         var multiRackSystem = racks.Count > 1;

         foreach (var rack in racks)
         {
            foreach (var module in RackHelper.GetPluggedModules(solutionGraph, rack).Where(module => ProductService.GetArticleGroupNames(module.Mlfb).Intersect(ArticleGroups).Any()))
            {
               var articleGroups = ProductService.GetArticleGroupNames(module.Mlfb);
               var moduleInputAdressSpace = ProductService.GetArticlePropertyValue(module.Mlfb, "AdressSpaceInput");
               var moduleOutputAdressSpace = ProductService.GetArticlePropertyValue(module.Mlfb, "AdressSpaceOutput");

               var moduleInputAdressSpaceValue = ValueWithUnit.CreateNull(Unit.Bit);
               var moduleOutputAdressSpaceValue = ValueWithUnit.CreateNull(Unit.Bit);
               // Signal modules plus Cpu are the modules whose values come from their I/O counts.
               // The list is built inside the loop even though it never changes.
               var ruleGroups = ArticleGroup.SignalModules.Concat(new List<string> { "Cpu" });
               var valueIsComplete = true;

               // The branch is picked by the input article value alone. The output article value
               // is then added as it is, even when it is null.
               if (!moduleInputAdressSpace.IsNull && !articleGroups.Intersect(ModulesWithAdressSpaceChoice).Any() && !articleGroups.Intersect(_powerModulesWithAdressSpaceChoice).Any())
               {
                  moduleInputAdressSpaceValue += moduleInputAdressSpace;
                  moduleOutputAdressSpaceValue += moduleOutputAdressSpace;
               }
               else if (articleGroups.Intersect(ruleGroups).Any())
               {
                  // Both directions use the device's packed or unpacked rule. The row counts as
                  // incomplete only when both results compare equal to null, and it is reset to
                  // complete for modules that are also interface modules.
                  var inputAdressSpace = CalculateDetailedAdressSpaceInput(module, isAdressSpacePacked);
                  var outputAdressSpace = CalculateDetailedAdressSpaceOutput(module, isAdressSpacePacked);
                  if (null == inputAdressSpace && null == outputAdressSpace)
                  {
                     valueIsComplete = false;
                  }

                  if (articleGroups.Intersect(new List<string> { "Interfacemodule" }).Any())
                  {
                     valueIsComplete = true;
                  }
                  moduleInputAdressSpaceValue += inputAdressSpace;
                  moduleOutputAdressSpaceValue += outputAdressSpace;
               }
               else if (articleGroups.Intersect(ModulesWithAdressSpaceChoice).Any())
               {
                  // One choice string drives both directions: "4ByteInput" gives 4 byte in the
                  // input cell and 0 byte in the output cell.
                  string addressSpaceByteString = CalculateAddressSpaceGroup(articleGroups, module);

                  if (addressSpaceByteString == null)
                  {
                     valueIsComplete = false;
                  }
                  moduleInputAdressSpaceValue += GetAdressSpaceByte(addressSpaceByteString, Input, moduleInputAdressSpace);
                  moduleOutputAdressSpaceValue += GetAdressSpaceByte(addressSpaceByteString, Output, moduleOutputAdressSpace);
               }
               else if (articleGroups.Intersect(_powerModulesWithAdressSpaceChoice).Any())
               {
                  // Both directions read the same power-module setting, so "Statusbyte" yields 1
                  // byte of input and 0 byte of output in the same row.
                  var adressSpaceByteString = module.Properties.GetKeyValue("AddressSpacePowermodule") as string;
                  if (adressSpaceByteString == null)
                  {
                     valueIsComplete = false;
                  }
                  moduleOutputAdressSpaceValue += GetAdressSpaceByteForPowerModule(adressSpaceByteString, Output);
                  moduleInputAdressSpaceValue += GetAdressSpaceByteForPowerModule(adressSpaceByteString, Input);
               }

               var valueName = solutionGraph.GetSlot(module).Name;
               if (multiRackSystem)
               {
                  valueName += null != rack.Name ? "(" + rack.Name + ")" : string.Empty;
               }
               // One completeness flag covers both the input and the output cell of the row. The
               // order number and slot name carry the default status, and the two Max cells stay
               // null strings.
               var valueStatus = valueIsComplete ? CalculationStatus.Accepted : CalculationStatus.Success;

               var mlfbResult = new CalculationResult(ValueWithUnit.Create(module.Mlfb, Unit.String));
               var valueNameResult = new CalculationResult(ValueWithUnit.Create(valueName, Unit.String));
               var inputResult = new CalculationResult(moduleInputAdressSpaceValue, valueStatus);
               var dlcInputResult = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));
               var outputResult = new CalculationResult(moduleOutputAdressSpaceValue, valueStatus);
               var dlcOutputResult = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));

               dataTable.Rows.Add(new object[] { mlfbResult, valueNameResult, inputResult, dlcInputResult, outputResult, dlcOutputResult });
            }
         }
         return dataTable;
      }

      /// <summary>
      /// Reads AdressSpacePack exactly as the summary sums do, so the detail table and the totals
      /// always use the same mode.
      /// </summary>
      private DataTable CalculateDetailedAdressSpace(Device device, ISolutionGraph solutionGraph)
      {
         var adressSpacePackGraphProperty = device.Properties.GetKeyValue("AdressSpacePack") as string;

         var isAdressSpacePacked = adressSpacePackGraphProperty == bool.TrueString;

         return CalculateAdressSpacePackedAndUnpacked(device, solutionGraph, isAdressSpacePacked);
      }

      /// <summary>
      /// Per-module input address space for the detail table. If both counts are missing it returns
      /// a null Bit value without calling any helper. Otherwise packed mode adds the local
      /// bit-based digital and analog values, and unpacked mode adds CalculationHelper's analog and
      /// digital values. A module with only digital inputs still goes through the analog
      /// calculation; the packed analog helper handles this by returning a null Bit value.
      /// </summary>
      private ValueWithUnit CalculateDetailedAdressSpaceInput(Module module, bool isAdressSpacePacked)
      {
         var moduleAdressSpace = ValueWithUnit.CreateNull(Unit.Bit);

         var digitalInputCount = ProductService.GetArticlePropertyValue(module.Mlfb, "DigitalInputCount");
         var analogInputCount = ProductService.GetArticlePropertyValue(module.Mlfb, "AnalogInputCount");
         if (digitalInputCount == null && analogInputCount == null)
         {
            return moduleAdressSpace;
         }

         if (isAdressSpacePacked)
         {
            moduleAdressSpace += CalculateAdressSpaceDigitalInputPacked(module);
            moduleAdressSpace += CalculateAdressSpaceAnalogInputPacked(module);
         }
         else
         {
            moduleAdressSpace += CalculationHelper.CalculateAdressSpaceAnalogInput(module, ProductService);
            moduleAdressSpace += CalculationHelper.CalculateAdressSpaceDigitalInput(module, ProductService);
         }

         return moduleAdressSpace;
      }

      /// <summary>
      /// Output counterpart of CalculateDetailedAdressSpaceInput, with the same early return when
      /// both counts are missing and the same mode switch.
      /// </summary>
      private ValueWithUnit CalculateDetailedAdressSpaceOutput(Module module, bool isAdressSpacePacked)
      {
         var moduleAdressSpace = ValueWithUnit.CreateNull(Unit.Bit);

         var digitalOutputCount = ProductService.GetArticlePropertyValue(module.Mlfb, "DigitalOutputCount");
         var analogOutputCount = ProductService.GetArticlePropertyValue(module.Mlfb, "AnalogOutputCount");
         if (digitalOutputCount == null && analogOutputCount == null)
         {
            return moduleAdressSpace;
         }

         if (isAdressSpacePacked)
         {
            moduleAdressSpace += CalculateAdressSpaceDigitalOutputPacked(module);
            moduleAdressSpace += CalculateAdressSpaceAnalogOutputPacked(module);
         }
         else
         {
            moduleAdressSpace += CalculationHelper.CalculateAdressSpaceAnalogOutput(module, ProductService);
            moduleAdressSpace += CalculationHelper.CalculateAdressSpaceDigitalOutput(module, ProductService);
         }

         return moduleAdressSpace;
      }

      /// <summary>
      /// Lists every plugged module in CurrentL1ModuleTypes, rack by rack, with its EncoderCurrent
      /// setting in milliamperes. The Max column is a null string. Unlike the total in
      /// CalculateLimitsCurrentL1Current, no interface-module consumption is added here.
      /// </summary>
      private DataTable CalculateDetailedCurrentL1(Device device, ISolutionGraph solutionGraph)
      {
         var racks = DetailedCalculationHelper.GetOrderedRacks(device, solutionGraph);

         var columnNames = new[]
         {
            "Limits.OrderNumber",
            "MDC.CO.Slot",
            "Limits.CurrentL1.Current",
            "Limits.CurrentL1.Max"
         };

         var dataTable = DetailedCalculationHelper.GetEmptyDataTableWithColumns(columnNames.Length, columnNames);
         var multiRackSystem = racks.Count > 1;

         foreach (var rack in racks)
         {
            foreach (var module in RackHelper.GetPluggedModules(solutionGraph, rack))
            {
               if (ProductService.GetArticleGroupNames(module.Mlfb).Intersect(CurrentL1ModuleTypes).Any())
               {
                  var valueName = solutionGraph.GetSlot(module).Name;
                  if (multiRackSystem)
                  {
                     valueName += null != rack.Name ? "(" + rack.Name + ")" : string.Empty;
                  }

                  var encoderCurrent = ValueWithUnit.Create(module.Properties.GetKeyValue("EncoderCurrent") as string, Unit.MilliAmpere);

                  var mlfbResult = new CalculationResult(ValueWithUnit.Create(module.Mlfb, Unit.String));
                  var valueNameResult = new CalculationResult(ValueWithUnit.Create(valueName, Unit.String));
                  var valueResult = new CalculationResult(encoderCurrent);
                  var valueMaxResult = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));

                  dataTable.Rows.Add(new object[] { mlfbResult, valueNameResult, valueResult, valueMaxResult });
               }
            }
         }

         return dataTable;
      }

      /// <summary>
      /// Builds one row per module of each 24 V load group from GetLoadGroups. The slot column is
      /// the module's position in its rack as an invariant string, Count is the group's number, and
      /// Current is that module's own share. An empty group list returns the table with headers and
      /// no rows.
      /// </summary>
      private DataTable CalculateDetailedGroupCurrent(Device device, ISolutionGraph solutionGraph)
      {
         var columnNames = new[]
         {
            "Limits.OrderNumber",
            "MDC.CO.Slot",
            "Limits.LoadGroupTable.Count",
            "Limits.LoadGroupTable.Current",
            "Limits.LoadGroupTable.Max"
         };

         var dataTable = DetailedCalculationHelper.GetEmptyDataTableWithColumns(columnNames.Length, columnNames);

         var loadGroups = GetLoadGroups(device, solutionGraph, ProductService).ToList();

         if (loadGroups.Count <= 0)
         {
            return dataTable;
         }

         foreach (var loadGroup in loadGroups)
         {
            foreach (var module in loadGroup.Modules.ToList())
            {
               var slotNameOfModule = solutionGraph.GetSlot(module).SlotPositionInRack.ToString(CultureInfo.InvariantCulture);

               var current = ValueWithUnit.CreateNull(Unit.Ampere);
               var supplyCurrentIsComplete = true;

               // Relay output modules do not add their SumCurrent setting; every other module adds
               // it in amperes.
               if (!ProductService.IsMemberOfArticleGroup(module.Mlfb, "RelayOutputModule"))
               {
                  var sumCurrent = ValueWithUnit.Create(module.Properties.GetKeyValue("SumCurrent") as string, Unit.Ampere);
                  current += sumCurrent;
               }

               if (ProductService.IsMemberOfArticleGroup(module.Mlfb, "MotorStarter"))
               {
                  // Motor starters also add their article's CurrentConsumtion. A missing value
                  // marks this row incomplete, while the other parts are still added.
                  var currentConsumption = ProductService.GetArticlePropertyValue(module.Mlfb, "CurrentConsumtion");
                  if (currentConsumption == null)
                  {
                     supplyCurrentIsComplete = false;
                  }
                  current += currentConsumption;
               }

               // The EncoderCurrent is added in milliamperes for every module, and the mixed total
               // is then passed through AsUnit(Unit.Ampere) for the cell.
               var encoderCurrent = ValueWithUnit.Create(module.Properties.GetKeyValue("EncoderCurrent") as string, Unit.MilliAmpere);
               current += encoderCurrent;

               var mlfbResult = new CalculationResult(ValueWithUnit.Create(module.Mlfb, Unit.String));
               var valueNameResult = new CalculationResult(ValueWithUnit.Create(slotNameOfModule, Unit.String));
               var valueResult = new CalculationResult(ValueWithUnit.Create(loadGroup.Count, Unit.Number));
               var supplyCurrentResult = new CalculationResult(
                  current.AsUnit(Unit.Ampere),
                  supplyCurrentIsComplete ? CalculationStatus.Accepted : CalculationStatus.Success);
               var valueMaxResult = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));

               dataTable.Rows.Add(new object[] { mlfbResult, valueNameResult, valueResult, supplyCurrentResult, valueMaxResult });
            }
         }

         return dataTable;
      }

      /// <summary>
      /// 400 V version of the detail table. Groups come from GetLoadGroups400V, and each module's
      /// Current is its SumCurrent400V setting. A row is Accepted when the module has that setting
      /// and Success when it is missing.
      /// </summary>
      private DataTable CalculateDetailedGroupCurrent400V(Device device, ISolutionGraph solutionGraph)
      {
         var columnNames = new[]
         {
            "Limits.OrderNumber",
            "MDC.CO.Slot",
            "Limits.LoadGroupTable.Count",
            "Limits.LoadGroupTable.Current",
            "Limits.LoadGroupTable.Max"
         };

         var dataTable = DetailedCalculationHelper.GetEmptyDataTableWithColumns(columnNames.Length, columnNames);

         var loadGroups = GetLoadGroups400V(device, solutionGraph, ProductService).ToList();

         if (loadGroups.Count <= 0)
         {
            return dataTable;
         }

         foreach (var loadGroup in loadGroups)
         {
            foreach (var module in loadGroup.Modules.ToList())
            {
               var slotNameOfModule = solutionGraph.GetSlot(module).SlotPositionInRack.ToString(CultureInfo.InvariantCulture);
               var sumCurrent400V = module.Properties.GetKeyValue("SumCurrent400V") as string;
               var current = ValueWithUnit.Create(sumCurrent400V, Unit.Ampere);

               var mlfbResult = new CalculationResult(ValueWithUnit.Create(module.Mlfb, Unit.String));
               var valueNameResult = new CalculationResult(ValueWithUnit.Create(slotNameOfModule, Unit.String));
               var valueResult = new CalculationResult(ValueWithUnit.Create(loadGroup.Count, Unit.Number));
               var supplyCurrentResult = new CalculationResult(
                  current.AsUnit(Unit.Ampere),
                  sumCurrent400V != null ? CalculationStatus.Accepted : CalculationStatus.Success);
               var valueMaxResult = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));

               dataTable.Rows.Add(new object[] { mlfbResult, valueNameResult, valueResult, supplyCurrentResult, valueMaxResult });
            }
         }

         return dataTable;
      }

      /// <summary>
      /// Builds one row per plugged module on every rack, with height, width and depth. Height
      /// comes from CalculateModuleHeight and so includes terminal accessories, while width and
      /// depth are the module article's own values. Each dimension cell is Success when null and
      /// Accepted when set. The device-width column is left as a null string.
      /// </summary>
      private DataTable CalculateDetailedModuleDimensions(Device device, ISolutionGraph solutionGraph)
      {
         var racks = DetailedCalculationHelper.GetOrderedRacks(device, solutionGraph);

         var columnNames = new[]
         {
            "Limits.OrderNumber",
            "MDC.CO.Slot",
            "Limits.DeviceDimension.Height",
            "Limits.DeviceDimensionModules.Width",
            "Limits.DeviceDimension.Depth",
            "Limits.DeviceDimension.Width"
         };

         var dataTable = DetailedCalculationHelper.GetEmptyDataTableWithColumns(columnNames.Length, columnNames);
         var multiRackSystem = racks.Count > 1;

         foreach (var rack in racks)
         {
            foreach (var module in RackHelper.GetPluggedModules(solutionGraph, rack))
            {
               var valueName = solutionGraph.GetSlot(module).Name;
               if (multiRackSystem)
               {
                  valueName += null != rack.Name ? "(" + rack.Name + ")" : string.Empty;
               }

               var height = CalculateModuleHeight(solutionGraph, module);
               var widthValue = ProductService.GetArticlePropertyValue(module.Mlfb, "Width");
               var depthValue = ProductService.GetArticlePropertyValue(module.Mlfb, "Depth");

               var mlfbResult = new CalculationResult(ValueWithUnit.Create(module.Mlfb, Unit.String));
               var valueNameResult = new CalculationResult(ValueWithUnit.Create(valueName, Unit.String));
               var heightResult = new CalculationResult(height, height.IsNull ? CalculationStatus.Success : CalculationStatus.Accepted);
               var widthResult = new CalculationResult(widthValue, widthValue.IsNull ? CalculationStatus.Success : CalculationStatus.Accepted);
               var depthResult = new CalculationResult(depthValue, depthValue.IsNull ? CalculationStatus.Success : CalculationStatus.Accepted);
               var widthMaxResult = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));

               dataTable.Rows.Add(new object[] { mlfbResult, valueNameResult, heightResult, widthResult, depthResult, widthMaxResult });
            }
         }
         return dataTable;
      }

      /// <summary>
      /// Builds one row per periphery module, each with a count of 1, so the rows add up to the
      /// module total. Modules in NotPeripheryModules are skipped, and the Max column stays null.
      /// </summary>
      private DataTable CalculateDetailsModuleCount(Device device, ISolutionGraph solutionGraph)
      {
         var racks = DetailedCalculationHelper.GetOrderedRacks(device, solutionGraph);

         var columnNames = new[]
         {
            "Limits.OrderNumber",
            "MDC.CO.Slot",
            "Limits.ModuleCount.Current",
            "Limits.ModuleCount.Max"
         };

         var dataTable = DetailedCalculationHelper.GetEmptyDataTableWithColumns(columnNames.Length, columnNames);
         var multiRackSystem = racks.Count > 1;
         foreach (var rack in racks)
         {
            foreach (var module in RackHelper.GetPluggedModules(solutionGraph, rack))
            {
               if (!ProductService.GetArticleGroupNames(module.Mlfb).Intersect(NotPeripheryModules).Any())
               {
                  var valueName = solutionGraph.GetSlot(module).Name;
                  if (multiRackSystem)
                  {
                     valueName += null != rack.Name ? "(" + rack.Name + ")" : string.Empty;
                  }

                  var mlfbResult = new CalculationResult(ValueWithUnit.Create(module.Mlfb, Unit.String));
                  var valueNameResult = new CalculationResult(ValueWithUnit.Create(valueName, Unit.String));
                  var valueResult = new CalculationResult(ValueWithUnit.Create(1, Unit.Number));
                  var valueMaxResult = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));

                  dataTable.Rows.Add(new object[] { mlfbResult, valueNameResult, valueResult, valueMaxResult });
               }
            }
         }
         return dataTable;
      }

      /// <summary>
      /// Depth, device width, module width, I/O signals and power loss are delegated to shared
      /// helpers with this service's ProductService. Only the height is computed in this class,
      /// through CalculateModuleHeight.
      /// </summary>
      private CalculationResult CalculateDeviceDimensionDepth(Device currentDevice, ISolutionGraph solutionGraph)
      {
         return CalculationHelper.CalculateDeviceDimensionDepth(currentDevice, solutionGraph, ProductService);
      }

      private CalculationResult CalculateDeviceDimensionHeight(Device currentDevice, ISolutionGraph solutionGraph)
      {
         // Device height is the largest module height including accessories: modules of 100, 132
         // and 120 give 132. With no plugged modules, DefaultIfEmpty supplies a null Meter value
         // as the result.
         return new CalculationResult(solutionGraph.GetModulesPluggedInRacks(currentDevice).ToList().Select(countModule => CalculateModuleHeight(solutionGraph, countModule)).DefaultIfEmpty(ValueWithUnit.CreateNull(Unit.Meter)).Max());
      }
      private CalculationResult CalculateDeviceDimensionModuleWidth(Device device, ISolutionGraph solutionGraph)
      {
         return CalculationHelper.CalculateDimensionModulesWidth(device, solutionGraph, ProductService);
      }

      private CalculationResult CalculateDeviceDimensionWidth(Device currentDevice, ISolutionGraph solutionGraph)
      {
         return CalculationHelper.CalculateDeviceDimensionWidth(currentDevice, solutionGraph, ProductService);
      }

      private CalculationResult CalculateInputOutputSignals(Device device, ISolutionGraph solutionGraph)
      {
         return CalculationHelper.CalculateInputOutputSignals(device, solutionGraph, ProductService);
      }

      /// <summary>
      /// L1 current total: the sum of the EncoderCurrent settings of modules in
      /// CurrentL1ModuleTypes plus the interface module's CurrentConsumtion. Encoders of 40 mA and
      /// 60 mA give 100 mA, to which the consumption is added. Without an interface module the
      /// result is a null Ampere value. When the encoder sum equals zero, the result is a null
      /// Ampere value with Success status.
      /// </summary>
      private CalculationResult CalculateLimitsCurrentL1Current(Device device, ISolutionGraph solutionGraph)
      {
         var modules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device, CurrentL1ModuleTypes, solutionGraph, ProductService, false);

         var interfaceModule = GetInterfaceModule(device, solutionGraph);
         if (null == interfaceModule)
         {
            return new CalculationResult(ValueWithUnit.CreateNull(Unit.Ampere));
         }
         var interfaceModuleCurrentConsumtion = ProductService.GetArticlePropertyValue(interfaceModule.Mlfb, "CurrentConsumtion");

         var sumOfEncoderCurrents = CalculationHelper.CalculateTotalSumFromPropertiesInDouble(modules.Select(module => module.Properties.GetKeyValue("EncoderCurrent") as string).ToValueWithUnits(Unit.MilliAmpere), Unit.MilliAmpere).ValueWithUnit;
         // The zero check happens before the interface consumption is added, so a device without
         // encoder currents reports no value at all rather than the interface consumption alone.
         if (sumOfEncoderCurrents.NumberValueIsEqual(0.0))
         {
            return new CalculationResult(ValueWithUnit.CreateNull(Unit.Ampere), CalculationStatus.Success);
         }

         return new CalculationResult(sumOfEncoderCurrents + interfaceModuleCurrentConsumtion);
      }

      /// <summary>
      /// Builds the 400 V load-group summary as a table wrapped in a CalculationResult. Each group
      /// gets one row: its number, the supply module's slot name, the summed SumCurrent400V
      /// settings and the supply module's MaxSumCurrent400V. With no groups the table has a single
      /// advice column with one null row.
      /// </summary>
      private CalculationResult CalculateLoadGroup400V(Device device, ISolutionGraph solutionGraph)
      {
         var dataTable = new DataTable();

         var loadgroups400V = GetLoadGroups400V(device, solutionGraph, ProductService).ToList();
         if (loadgroups400V.Count > 0)
         {
            dataTable.Columns.Add(new DataColumn("Limits.LoadGroupTable.Count", typeof(CalculationResult)));
            dataTable.Columns.Add(new DataColumn("MDC.CO.Slot", typeof(CalculationResult)));
            dataTable.Columns.Add(new DataColumn("Limits.LoadGroupTable.Current", typeof(CalculationResult)));
            dataTable.Columns.Add(new DataColumn("Limits.LoadGroupTable.Max", typeof(CalculationResult)));
            foreach (var loadGroup in loadgroups400V)
            {
               var modules = loadGroup.Modules.ToList();
               // The limit comes from the article of the module that carries the supply. A missing
               // value makes the Max cell Success.
               var maxSumCurrent = ProductService.GetArticlePropertyValue(loadGroup.ModuleWithSupply.Mlfb, "MaxSumCurrent400V");
               var loadGroupMax = new CalculationResult(maxSumCurrent.AsUnit(Unit.Ampere), maxSumCurrent.IsNull ? CalculationStatus.Success : CalculationStatus.Accepted);
               var slot = solutionGraph.GetSlot(loadGroup.ModuleWithSupply);
               // These are the per-module SumCurrent400V settings in amperes.
               var moduleSumCurrents = modules.Select(module => module.Properties.GetKeyValue("SumCurrent400V") as string).ToValueWithUnits(Unit.Ampere);
               var sumCurrents = moduleSumCurrents as IList<ValueWithUnit> ?? moduleSumCurrents.ToList();
               var sumOfSumCurrents = CalculationHelper.CalculateTotalSumFromPropertiesInDouble(sumCurrents, Unit.Ampere).ValueWithUnit.AsUnit(Unit.Ampere);
               // The current counts as complete when at least one module has a SumCurrent400V
               // setting, so a group in which every setting is missing is Success.
               var supplyCurrentIsComplete = sumCurrents.Any(x => !x.IsNull);

               dataTable.Rows.Add(new object[]
               {
                  new CalculationResult(ValueWithUnit.Create(loadGroup.Count, Unit.Number)),
                  new CalculationResult(ValueWithUnit.Create(slot.Name, Unit.String)),
                  new CalculationResult(sumOfSumCurrents, supplyCurrentIsComplete ? CalculationStatus.Accepted : CalculationStatus.Success),
                  loadGroupMax
               });
            }
         }
         else
         {
            dataTable.Columns.Add(new DataColumn("Limits.LoadGroupTable.AdviceNoLoadGroup", typeof(CalculationResult)));
            dataTable.Rows.Add(new object[] { new CalculationResult(ValueWithUnit.CreateNull(Unit.String)) });
         }

         return new CalculationResult(dataTable);
      }

      /// <summary>
      /// Predicts whether plugging nextModuleMlfb into slot would exceed the 400 V limit of the
      /// load group in front of it. It walks backwards from the slot before the target, collecting
      /// each distinct module, until it meets a Module400V module with an Infeed accessory; that
      /// module's MaxSumCurrent400V is the limit. Returns true when the limit is below the
      /// collected sum plus half the next module's value: limit 10, modules 4 and 3, next module 8
      /// give 7 + 4 = 11, so true.
      /// </summary>
      public static bool CalculateLoadGroup400VIsFull(Device currentDevice, ISolutionGraph solutionGraph, Slot slot, string nextModuleMlfb, IProductService productService)
      {
         // Starts one slot before the target. The loop stops before position 0, so that position
         // is never read.
         var slotPosition = slot.SlotPositionInRack - 1;
         var modules = new List<Module>();
         // notFound and slotPosition are declared outside the rack loop, so their values carry
         // over between racks. Once the walk has reached position 0 or found a supply module,
         // later racks are not walked.
         var notFound = true;
         // Stays 0 when no supply module is found, and any positive current then counts as full.
         double maxValue = 0;

         foreach (var rack in solutionGraph.GetRacks(currentDevice))
         {
            while (notFound && slotPosition > 0)
            {
               Module module = solutionGraph.GetModule(solutionGraph.GetSlot(rack, slotPosition));

               if (null != module)
               {
                  // The supply module itself is also collected below, so its own SumCurrent400V
                  // counts toward the sum.
                  if (productService.IsMemberOfArticleGroup(module.Mlfb, "Module400V") && ModuleHasSupplyPlug(module, solutionGraph, productService))
                  {
                     maxValue = productService.GetArticlePropertyValue(module.Mlfb, "MaxSumCurrent400V").AsDouble();
                     notFound = false;
                  }

                  // A module reached from more than one slot is counted only once; the position is
                  // still decremented, so the walk continues.
                  if(modules.Contains(module))
                  {
                     slotPosition--;
                     continue;
                  }
                  modules.Add(module);
               }
               slotPosition--;
            }
         }

         // Missing settings count as 0. Values are parsed with the invariant culture, so a decimal
         // point is expected, and a non-numeric setting throws FormatException.
         var sumCurrent = modules.Sum(module => double.Parse(module.Properties.GetKeyValue("SumCurrent400V") as string ?? "0", CultureInfo.InvariantCulture));
         // Only half of the next module's SumCurrent400V is added to the collected sum.
         var nextModuleCurrent = productService.GetArticlePropertyValue(nextModuleMlfb, "SumCurrent400V").AsDouble() / 2;
         var sumCurrentWithNextModule = sumCurrent + nextModuleCurrent;

         return maxValue < sumCurrentWithNextModule;
      }

      /// <summary>
      /// Builds the 24 V load-group summary table with one row per group from GetLoadGroups: the
      /// group number, the supply module's slot name, the summed current and the supply module's
      /// MaxSumCurrent. With no groups the table has a single advice column with one null row, like
      /// the 400 V summary.
      /// </summary>
      private CalculationResult CalculateLoadGroupCurrent(Device currentDevice, ISolutionGraph solutionGraph)
      {
         var dataTable = new DataTable();

         var loadGroups = GetLoadGroups(currentDevice, solutionGraph, ProductService).ToList();
         if (loadGroups.Count > 0)
         {
            dataTable.Columns.Add(new DataColumn("Limits.LoadGroupTable.Count", typeof(CalculationResult)));
            dataTable.Columns.Add(new DataColumn("MDC.CO.Slot", typeof(CalculationResult)));
            dataTable.Columns.Add(new DataColumn("Limits.LoadGroupTable.Current", typeof(CalculationResult)));
            dataTable.Columns.Add(new DataColumn("Limits.LoadGroupTable.Max", typeof(CalculationResult)));
            foreach (var loadGroup in loadGroups)
            {
               var modules = loadGroup.Modules.ToList();
               var maxSumCurrent = ProductService.GetArticlePropertyValue(loadGroup.ModuleWithSupply.Mlfb, "MaxSumCurrent");
               var current = ValueWithUnit.CreateNull(Unit.Ampere);
               var supplyCurrentIsComplete = true;

               // Relay output modules are left out of the SumCurrent total. Completeness is taken
               // from the helper's IsCompleted result for the remaining modules.
               var modulesWithoutRelayOutputModules = modules.Where(module => !ProductService.IsMemberOfArticleGroup(module.Mlfb, "RelayOutputModule")).ToList();
               if (modulesWithoutRelayOutputModules.Any())
               {
                  var sumCurrentsResult = CalculationHelper.CalculateTotalSumFromPropertiesInDouble(modulesWithoutRelayOutputModules.Select(module => module.Properties.GetKeyValue("SumCurrent") as string).ToValueWithUnits(Unit.Ampere), Unit.Ampere);
                  current += sumCurrentsResult.ValueWithUnit;
                  supplyCurrentIsComplete = sumCurrentsResult.IsCompleted;
               }

               var motorStarterModules = modules.Where(item => ProductService.IsMemberOfArticleGroup(item.Mlfb, "MotorStarter")).ToList();
               if (motorStarterModules.Any())
               {
                  var currentsResult = CalculationHelper.CalculateTotalSumFromPropertiesInDouble(motorStarterModules.Select(module => ProductService.GetArticlePropertyValue(module.Mlfb, "CurrentConsumtion")), Unit.Ampere);
                  var currents = currentsResult.ValueWithUnit;
                  // This combines the completeness of the motor-starter sum with that of the
                  // SumCurrent total.
                  supplyCurrentIsComplete = supplyCurrentIsComplete && currentsResult.IsCompleted;

                  current += currents;
               }

               // Only modules with an EncoderCurrent setting are visited. Their milliampere values
               // are added one by one to the total before AsUnit(Unit.Ampere) is applied for the
               // cell.
               foreach (var module in modules.Where(item => item.Properties.GetKeyValue("EncoderCurrent") != null).ToList())
               {
                  current += ValueWithUnit.Create(
                     module.Properties.GetKeyValue("EncoderCurrent") as string,
                     Unit.MilliAmpere);
               }

               var slot = solutionGraph.GetSlot(loadGroup.ModuleWithSupply);
               // The row holds the group number, the supply slot name, the current with the
               // combined completeness, and the limit, which is Success when MaxSumCurrent is
               // missing.
               dataTable.Rows.Add(new object[] { new CalculationResult(ValueWithUnit.Create(loadGroup.Count, Unit.Number)), new CalculationResult(ValueWithUnit.Create(slot.Name, Unit.String)), new CalculationResult(current.AsUnit(Unit.Ampere), supplyCurrentIsComplete ? CalculationStatus.Accepted : CalculationStatus.Success), new CalculationResult(maxSumCurrent.AsUnit(Unit.Ampere), maxSumCurrent.IsNull ? CalculationStatus.Success : CalculationStatus.Accepted) });
            }
         }
         else
         {
            dataTable.Columns.Add(new DataColumn("Limits.LoadGroupTable.AdviceNoLoadGroup", typeof(CalculationResult)));
            dataTable.Rows.Add(new object[] { new CalculationResult(ValueWithUnit.CreateNull(Unit.String)) });
         }

         return new CalculationResult(dataTable);
      }

      /// <summary>
      /// The input limit is the MaxAdressSpaceInput of the first interface module. Without an
      /// interface module the result is a null Bit value with the default status; when the property
      /// is missing, the null value comes back with Success.
      /// </summary>
      private CalculationResult CalculateMaxAdressSpaceInput(Device currentDevice, ISolutionGraph solutionGraph)
      {
         var interfaceModule = GetInterfaceModule(currentDevice, solutionGraph);

         if (null == interfaceModule)
         {
            return new CalculationResult(ValueWithUnit.CreateNull(Unit.Bit));
         }
         var inputMax = ProductService.GetArticlePropertyValue(interfaceModule.Mlfb, "MaxAdressSpaceInput");

         if (inputMax.IsNull)
         {
            return new CalculationResult(inputMax, CalculationStatus.Success);
         }

         return new CalculationResult(inputMax);
      }

      /// <summary>
      /// Output counterpart of CalculateMaxAdressSpaceInput, reading MaxAdressSpaceOutput with the
      /// same null and status rules.
      /// </summary>
      private CalculationResult CalculateMaxAdressSpaceOutput(Device currentDevice, ISolutionGraph solutionGraph)
      {
         var interfaceModule = GetInterfaceModule(currentDevice, solutionGraph);
         if (null == interfaceModule)
         {
            return new CalculationResult(ValueWithUnit.CreateNull(Unit.Bit));
         }

         var outputMax = ProductService.GetArticlePropertyValue(interfaceModule.Mlfb, "MaxAdressSpaceOutput");

         if (outputMax.IsNull)
         {
            return new CalculationResult(outputMax, CalculationStatus.Success);
         }

         return new CalculationResult(outputMax);
      }

      /// <summary>
      /// The L1 limit is the first interface module's CurrentSupplyL1: Success when missing,
      /// Accepted when present.
      /// </summary>
      private CalculationResult CalculateMaxCurrentL1(Device device, ISolutionGraph solutionGraph)
      {
         var interfaceModule = GetInterfaceModule(device, solutionGraph);
         if (null == interfaceModule)
         {
            return new CalculationResult(ValueWithUnit.CreateNull(Unit.Ampere));
         }

         ValueWithUnit maxSupplyCurrent = ProductService.GetArticlePropertyValue(interfaceModule.Mlfb, "CurrentSupplyL1");
         var status = maxSupplyCurrent.IsNull ? CalculationStatus.Success : CalculationStatus.Accepted;

         return new CalculationResult(maxSupplyCurrent, status);
      }

      /// <summary>
      /// The module limit is the first interface module's MaxModuleCount, with the same null and
      /// status rules as the address-space limits.
      /// </summary>
      private CalculationResult CalculateMaxModuleCount(Device currentDevice, ISolutionGraph solutionGraph)
      {
         var interfaceModule = GetInterfaceModule(currentDevice, solutionGraph);

         if (null == interfaceModule)
         {
            return new CalculationResult(ValueWithUnit.CreateNull(Unit.Number));
         }

         var maxModules = ProductService.GetArticlePropertyValue(interfaceModule.Mlfb, "MaxModuleCount");
         if (maxModules.IsNull)
         {
            return new CalculationResult(maxModules, CalculationStatus.Success);
         }

         return new CalculationResult(maxModules);
      }

      /// <summary>
      /// Counts the modules plugged in the device's racks other than interface modules, brake
      /// controls and distance modules, so an interface module plus six I/O modules gives 6. A null
      /// device or graph gives a null Number value.
      /// </summary>
      private CalculationResult CalculateModuleCount(Device device, ISolutionGraph solutionGraph)
      {
         if (null == device)
         {
            return new CalculationResult(ValueWithUnit.CreateNull(Unit.Number));
         }
         if (solutionGraph == null)
         {
            return new CalculationResult(ValueWithUnit.CreateNull(Unit.Number));
         }

         return new CalculationResult(
             ValueWithUnit.Create(
                     solutionGraph.GetModulesPluggedInRacks(device).Where(
                         m => !ProductService.IsMemberOfArticleGroup(m.Mlfb, "Interfacemodule") &&
                              !ProductService.IsMemberOfArticleGroup(m.Mlfb, "BrakeControl") &&
                              !ProductService.IsMemberOfArticleGroup(m.Mlfb, "DistanceModule")).Count(),
                     Unit.Number));
      }

      /// <summary>
      /// Height of one module with its accessories. With a Terminalmodule accessory, the first
      /// terminal module's height is the base, and the first AdditionalTerminal and the first pen
      /// block from Et200S.GetAllPenBlocks each add theirs: 100 + 15 + 20 gives 135. Without a
      /// terminal module the module article's own Height is used, and other accessories are
      /// ignored.
      /// </summary>
      private ValueWithUnit CalculateModuleHeight(ISolutionGraph solutionGraph, Module countModule)
      {
         ValueWithUnit moduleHeightWithAccessories;
         var accessories = solutionGraph.GetAccessories(countModule).ToList();
         if (accessories.Any(accessory => ProductService.IsMemberOfArticleGroup(accessory.Mlfb, "Terminalmodule")))
         {
            var terminalModule = accessories.First(accessory => ProductService.IsMemberOfArticleGroup(accessory.Mlfb, "Terminalmodule"));
            moduleHeightWithAccessories = ProductService.GetArticlePropertyValue(terminalModule.Mlfb, "Height");

            if (accessories.Any(accessory => ProductService.IsMemberOfArticleGroup(accessory.Mlfb, "AdditionalTerminal")))
            {
               var additionalTerminalModule = accessories.First(accessory => ProductService.IsMemberOfArticleGroup(accessory.Mlfb, "AdditionalTerminal"));
               moduleHeightWithAccessories += ProductService.GetArticlePropertyValue(additionalTerminalModule.Mlfb, "Height");
            }

            // Pen blocks add to the height

            if (accessories.Any(accessory => Et200S.GetAllPenBlocks.Contains(accessory.Mlfb)))
            {
               var penBlock = accessories.First(accessory => Et200S.GetAllPenBlocks.Contains(accessory.Mlfb));
               moduleHeightWithAccessories += ProductService.GetArticlePropertyValue(penBlock.Mlfb, "Height");
            }
         }
         else
         {
            moduleHeightWithAccessories = ProductService.GetArticlePropertyValue(countModule.Mlfb, "Height");
         }

         return moduleHeightWithAccessories;
      }

      private CalculationResult CalculatePowerLoss(Device currentDevice, ISolutionGraph solutionGraph)
      {
         return CalculationHelper.CalculatePowerLoss(currentDevice, solutionGraph, ProductService);
      }

      /// <summary>
      /// Overload for the setting groups. The choice "Full" returns the article's own fixed address
      /// space when it is defined. Otherwise, and for every other choice, the byte mapping below
      /// applies, and there "Full" matches no case and gives 0 byte.
      /// </summary>
      private static ValueWithUnit GetAdressSpaceByte(string adressSpaceByteString, string inputOrOutput, ValueWithUnit moduleAdressSpace)
      {
         if (adressSpaceByteString == "Full" && !moduleAdressSpace.IsNull)
         {
            return moduleAdressSpace;
         }

         return GetAdressSpaceByte(adressSpaceByteString, inputOrOutput);
      }
      /// <summary>
      /// Maps a choice string to bytes for one direction. Plain sizes and paired Input/Output
      /// values give the same size in both directions: "16Byte" and "16ByteInput16ByteOutput" both
      /// give 16 byte. One-way values give their size only in their own direction, so "4ByteOutput"
      /// gives 4 byte for Output and 0 for Input. A null or unlisted string matches no case and
      /// keeps the starting 0.
      /// </summary>
      public static ValueWithUnit GetAdressSpaceByte(string adressSpaceByteString, string inputOrOutput)
      {
         var adressSpace = 0;
         switch (adressSpaceByteString)
         {
            case "4Byte":
               adressSpace = 4;
               break;

            case "8Byte":
               adressSpace = 8;
               break;

            case "16Byte":
               adressSpace = 16;
               break;

            case "32Byte":
               adressSpace = 32;
               break;

            case "1ByteInput":
               adressSpace = (inputOrOutput == Input) ? 1 : 0;
               break;

            case "1ByteOutput":
               adressSpace = (inputOrOutput == Input) ? 0 : 1;
               break;

            case "1ByteInput1ByteOutput":
               adressSpace = 1;
               break;

            case "4ByteInput":
               adressSpace = inputOrOutput == Input ? 4 : 0;
               break;

            case "4ByteOutput":
               adressSpace = (inputOrOutput == Input) ? 0 : 4;
               break;

            case "4ByteInput4ByteOutput":
               adressSpace = 4;
               break;

            case "8ByteInput8ByteOutput":
               adressSpace = 8;
               break;

            case "16ByteInput16ByteOutput":
               adressSpace = 16;
               break;

            case "32ByteInput32ByteOutput":
               adressSpace = 32;
               break;
         }

         return ValueWithUnit.Create(adressSpace, Unit.Byte);
      }

      /// <summary>
      /// Power-module mapping: "Statusbyte" gives 1 byte for input and 0 for output.
      /// "Optionshandling" gives 8 byte and "StatusbyteAndOptionshandling" 9 byte in both
      /// directions. Null or any other value gives 0 byte through the default case.
      /// </summary>
      private static ValueWithUnit GetAdressSpaceByteForPowerModule(string adressSpaceByteString, string inputOrOutput)
      {
         int adressSpace;
         switch (adressSpaceByteString)
         {
            case "Statusbyte":
               adressSpace = inputOrOutput == Input ? 1 : 0;
               break;

            case "Optionshandling":
               adressSpace = 8;
               break;

            case "StatusbyteAndOptionshandling":
               adressSpace = 9;
               break;
            default:
               adressSpace = 0;
               break;
         }

         return ValueWithUnit.Create(adressSpace, Unit.Byte);
      }

      /// <summary>
      /// Returns the first plugged module of the Interfacemodule group, or null when there is none.
      /// Every limit calculation in this class reads its maximum from this module, so with several
      /// interface modules only the first one counts.
      /// </summary>
      private Article GetInterfaceModule(Device currentDevice, ISolutionGraph solutionGraph)
      {
         var articleGroups = new List<string>() { "Interfacemodule" };
         var pluggedModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(currentDevice, articleGroups, solutionGraph, ProductService, false);

         return null == pluggedModules ? null : pluggedModules.FirstOrDefault();
      }

      /// <summary>
      /// Splits the device's plugged modules into 24 V load groups by slot order. A module in
      /// Powermodule or InterfacemoduleCompact, but not ContactMultiplier, opens a new group
      /// numbered from 1. Following modules of the listed groups are collected and handed to the
      /// open group when the next group opens or the walk ends. Modules before the first opening
      /// module are dropped. Slots PM, EM, EM, PM, EM give group 1 with two modules and group 2
      /// with one.
      /// </summary>
      public static IEnumerable<LoadGroupModule> GetLoadGroups(Device currentDevice, ISolutionGraph solutionGraph, IProductService productService)
      {
         var loadGroups = new List<LoadGroupModule>();
         var countLoadgroups = 0;
         var modulesWithoutSupplySymbol = new List<Module>();
         var loadGroupModules = new List<string> { "ElectronicModule", "FunctionModule", "IoLinkMaster", "PowermoduleElectronic", "Reservemodule", "InterfacemoduleCompact", "MotorStarter", "PowermoduleMotorstarter" };

         foreach (var rack in solutionGraph.GetRacks(currentDevice))
         {
            foreach (var slot in solutionGraph.GetSlots(rack).Where(slotItem => solutionGraph.HasModule(slotItem)))
            {
               var plugedModule = SlotHelper.GetModule(solutionGraph, slot);

               if (null != plugedModule)
               {
                  var articleGroups = productService.GetArticleGroupNames(plugedModule.Mlfb).ToList();
                  // The opening test runs before the membership test below, so an
                  // InterfacemoduleCompact is added to the group it opens.
                  if ((articleGroups.Contains("Powermodule") || articleGroups.Contains("InterfacemoduleCompact")) && !articleGroups.Contains("ContactMultiplier"))
                  {
                     if (modulesWithoutSupplySymbol.Count > 0 && countLoadgroups > 0)
                     {
                        // This assignment replaces the group's Modules list rather than appending
                        // to it. A group that collects nothing keeps whatever the LoadGroupModule
                        // constructor set.
                        loadGroups[countLoadgroups - 1].Modules = modulesWithoutSupplySymbol;
                     }
                     modulesWithoutSupplySymbol = new List<Module>();
                     countLoadgroups++;
                     loadGroups.Add(new LoadGroupModule(plugedModule, countLoadgroups));
                  }

                  if (articleGroups.Intersect(loadGroupModules).Any())
                  {
                     modulesWithoutSupplySymbol.Add(plugedModule);
                  }
               }
            }
         }

         // Hands the last collected run to the last group once all racks have been walked.
         if (modulesWithoutSupplySymbol.Count != 0 && countLoadgroups > 0)
         {
            loadGroups[countLoadgroups - 1].Modules = modulesWithoutSupplySymbol;
         }

         return loadGroups;
      }

      /// <summary>
      /// Splits modules into 400 V load groups. A MotorStarter, DistanceModule or BrakeControl with
      /// an Infeed accessory opens a group and becomes its first member. Following modules of those
      /// three groups join it, and any other module ends the run, so a group holds only a
      /// contiguous block. Slots MS with infeed, MS, EM give group 1 with both motor starters, and
      /// the EM closes it.
      /// </summary>
      public static IEnumerable<LoadGroupModule> GetLoadGroups400V(Device currentDevice, ISolutionGraph solutionGraph, IProductService productService)
      {
         var loadGroups = new List<LoadGroupModule>();
         var countLoadgroups = 0;
         var modulesWithoutSupply400V = new List<Module>();
         var loadGroupsRules = new List<string> { "MotorStarter", "DistanceModule", "BrakeControl" };
         foreach (var rack in solutionGraph.GetRacks(currentDevice))
         {
            foreach (var slot in solutionGraph.GetSlots(rack))
            {
               // Unlike GetLoadGroups, slots are not filtered by HasModule first; the null check
               // below skips slots for which GetModule gives no module.
               var plugedModule = solutionGraph.GetModule(slot);

               if (null != plugedModule)
               {
                  var articleGroups = productService.GetArticleGroupNames(plugedModule.Mlfb).ToList();
                  if (articleGroups.Intersect(loadGroupsRules).Any() && ModuleHasSupplyPlug(plugedModule, solutionGraph, productService))
                  {
                     if (modulesWithoutSupply400V.Count > 0 && countLoadgroups > 0)
                     {
                        loadGroups[countLoadgroups - 1].Modules = modulesWithoutSupply400V;
                     }
                     modulesWithoutSupply400V = new List<Module>();
                     countLoadgroups++;
                     loadGroups.Add(new LoadGroupModule(plugedModule, countLoadgroups));
                  }
                  // A module outside the three groups hands the run so far to the last group and
                  // starts a new, empty run.
                  if (!articleGroups.Intersect(loadGroupsRules).Any())
                  {
                     if (modulesWithoutSupply400V.Count > 0 && countLoadgroups > 0)
                     {
                        loadGroups[countLoadgroups - 1].Modules = modulesWithoutSupply400V;
                     }

                     modulesWithoutSupply400V = new List<Module>();
                  }
                  else
                  {
                     modulesWithoutSupply400V.Add(plugedModule);
                  }
               }
            }
         }

         if (loadGroups.Count >= countLoadgroups && countLoadgroups > 0)
         {
            if (modulesWithoutSupply400V.Any())
            {
               loadGroups[countLoadgroups - 1].Modules = modulesWithoutSupply400V;
            }
         }
         return loadGroups;
      }

      /// <summary>
      /// Rebuilds all 400 V load groups on every call and then checks whether module is in any
      /// group's Modules list, so calling it once per module repeats the full slot walk each time.
      /// </summary>
      public static bool IsMemberOf400VLoadGroup(Module module, Device device, ISolutionGraph solutionGraph, IProductService productService)
      {
         return GetLoadGroups400V(device, solutionGraph, productService).Any(lg => lg.Modules.Contains(module));
      }

      /// <summary>
      /// A module has a supply plug when one of its accessories belongs to the Infeed group. A null
      /// accessory list gives false.
      /// </summary>
      private static bool ModuleHasSupplyPlug(Module module, ISolutionGraph solutionGraph, IProductService productService)
      {
         var accessories = solutionGraph.GetAccessories(module);
         return accessories != null && accessories.Any(ac => productService.IsMemberOfArticleGroup(ac.Mlfb, "Infeed"));
      }

      #region implemented abstract members

      /// <summary>
      /// Maps a value name to a detail table. Unlisted names return an empty DataTable instead of
      /// throwing, unlike CalculateAsResult. The address-space, load-group, L1, dimension and
      /// module-count tables are built in this class; the others come from shared helpers.
      /// </summary>
      public override DataTable CalculateDetails(string valueName, Device device, ISolutionGraph solutionGraph)
      {
         switch (valueName)
         {
            case "Limits.ModuleCount":
               return CalculateDetailsModuleCount(device, solutionGraph);

            case "Limits.DeviceDimension":
               return CalculateDetailedModuleDimensions(device, solutionGraph);

            case "Limits.InputOutputSignals":
               return DetailedCalculationHelper.CalculateDetailedDigitalAnalogInputOutput(device, solutionGraph, ProductService);
            case "Limits.PowerLoss":
               return DetailedCalculationHelper.CalculateDetailedModulePowerLoss(device, solutionGraph, ProductService);

            case "Limits.AdressSpace":
               return CalculateDetailedAdressSpace(device, solutionGraph);

            case "Limits.LoadGroupCurrent":
               return CalculateDetailedGroupCurrent(device, solutionGraph);
            case "Limits.LoadGroupCurrent400V":
               return CalculateDetailedGroupCurrent400V(device, solutionGraph);

            case "Limits.CurrentL1":
               return CalculateDetailedCurrentL1(device, solutionGraph);

            case "Limits.CurrentConsumption":
               return CalculationHelperDc24V.CalculateDetailedCurrentConsumptionForArticlesInRack(ProductService, solutionGraph, device);
            default:
               return new DataTable();
         }
      }

      /// <summary>
      /// Maps a value name to a single result; an unknown name throws CalculationServiceException
      /// with the name in its message. The two load-group entries return a CalculationResult that
      /// wraps a whole DataTable rather than a number.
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

            case "Limits.DeviceDimensionModules.Width":
               return CalculateDeviceDimensionModuleWidth(device, solutionGraph);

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

            case "Limits.LoadGroupCurrent":
               return CalculateLoadGroupCurrent(device, solutionGraph);

            case "Limits.LoadGroupCurrent400V":
               return CalculateLoadGroup400V(device, solutionGraph);

            case "Limits.InputOutputSignals":
               return CalculateInputOutputSignals(device, solutionGraph);

            case "Limits.CurrentL1.Current":
               return CalculateLimitsCurrentL1Current(device, solutionGraph);

            case "Limits.CurrentL1.Max":
               return CalculateMaxCurrentL1(device, solutionGraph);

            case "Limits.CurrentConsumption":
               return CalculationHelperDc24V.CalculateCurrentConsumptionSummaryForArticlesInRack(ProductService, solutionGraph, device);

            default:
               throw new CalculationServiceException("Calculation ET 200S for " + valueName + " not possible!");
         }
      }

      /// <summary>
      /// Computes the article's current consumption in its rack with CalculationHelperDc24V and
      /// returns the result of passing that value to CalculateNormalFromMax.
      /// </summary>
      public override CurrentConsumptionInfo CalculateCurrentConsumption(Article article, ISolutionGraph solutionGraph)
      {
         return CalculationHelperDc24V.CalculateNormalFromMax(CalculationHelperDc24V.CalculateCurrentConsumptionInRack(ProductService, solutionGraph, article));
      }

      #endregion implemented abstract members
   }
   #endregion CalculationServiceEt200S
}

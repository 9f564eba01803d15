/*
 * Builds ModuleRowData records from the configurator's module rows. For each row it works out how
 * many modules of the chosen article are needed to cover the requested signal counts plus a
 * percentage reserve, and it sums the input and output address space of a set of rows. Central
 * rows come from the central modules list, and only when a control device type is set. Unit rows
 * come from the decentral units, and each unit's rows are repeated by that unit's factor. Every
 * source splits its ordered children into IO, failsafe and other tables and drops rows with no
 * article, no type or no counts. Each table's result is sorted by module type, and failsafe rows
 * are retyped after their counts are computed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Collections;
using Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation;
using Cyravex.SelectionTool.Product.PlantConfigurator.ValueObjects;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Helper
{
    internal static class ModuleRowDataHelper
    {
        /// <summary>
        /// Sort key used by GetModuleRowData; a row whose ModuleType is not a key makes the OrderBy
        /// throw KeyNotFoundException when the sequence is enumerated.
        /// </summary>
        private static readonly IDictionary<string, int> ModuleTypeOrdering = new Dictionary<string, int>
        {
            {"PlantConfigurator.ModuleTypes.DigitalInput", 0},
            {"PlantConfigurator.ModuleTypes.DigitalOutput", 1},
            {"PlantConfigurator.ModuleTypes.DigitalInputOutput", 2},
            {"PlantConfigurator.ModuleTypes.AnalogInput", 3},
            {"PlantConfigurator.ModuleTypes.AnalogOutput", 4},
            {"PlantConfigurator.ModuleTypes.AnalogInputOutput", 5},
            {"PlantConfigurator.ModuleTypes.FailsafeDigitalInput", 6},
            {"PlantConfigurator.ModuleTypes.FailsafeDigitalOutput", 7},
            {"PlantConfigurator.ModuleTypes.Technology", 8},
            {"PlantConfigurator.ModuleTypes.Communication", 9},
            {"PlantConfigurator.ModuleTypes.ValveTerminal", 10},
            {"PlantConfigurator.ModuleTypes.FrequencyConverter", 11},
            {"PlantConfigurator.ModuleTypes.MotorStarter", 12},
            {"PlantConfigurator.ModuleTypes.Rfid", 13}
        };

        /// <summary>
        /// Applied after the counts are computed, so failsafe rows are sized with the plain digital
        /// type's database mappings. Only these two types can be remapped; any other failsafe row
        /// type throws KeyNotFoundException.
        /// </summary>
        private static readonly IDictionary<string, string> FailsafeModuleTypesMapping = new Dictionary<string, string>
        {
            {"PlantConfigurator.ModuleTypes.DigitalInput", "PlantConfigurator.ModuleTypes.FailsafeDigitalInput"},
            {"PlantConfigurator.ModuleTypes.DigitalOutput", "PlantConfigurator.ModuleTypes.FailsafeDigitalOutput"}
        };

        /// <summary>
        /// Rounds count * (100 + reservePercent) / 100 up to a whole number. For example, count 10
        /// with reserve 15 gives 1150, so 1150 / 100 = 11 with remainder 50, and the result is 12.
        /// A reserve of 0 returns count unchanged.
        /// </summary>
        private static int AddReserveToCount(int count, int reservePercent)
        {
            var countWithReserve = count*(reservePercent + 100);
            var result = countWithReserve/100;
            if (countWithReserve%100 != 0) result++;
            return result;
        }

        /// <summary>
        /// Sizes a pure input row, where mixed channels also serve as inputs, so one module covers
        /// input + mixed signals. For example, a target of 12 with 8 inputs and 0 mixed gives 2
        /// modules and an actual input of 16. Only the input and mixed result fields are written.
        /// </summary>
        private static void CalculateCountsInput(ServiceWrapper service, ModuleRowData result, int reserve, int count)
        {
            var targetSignalCountInput = AddReserveToCount(count, reserve);

            // The property name is chosen by module type; if the article lacks that property, the
            // count is 0 instead of an error.
            var moduleSignalCountInput = GetSignalCountOrZero(service, result.Mlfb,
                DatabaseMappings.ModuleTypeSignalCountPropertyMapping[result.ModuleType]);
            var moduleSignalCountMixed = GetSignalCountOrZero(service, result.Mlfb,
                DatabaseMappings.ModuleTypeMixedSignalCountPropertyMapping[result.ModuleType]);
            var signalCountsSum = moduleSignalCountInput + moduleSignalCountMixed;
            if (moduleSignalCountInput + moduleSignalCountMixed == 0)
            {
                throw new PlantConfiguratorException("Sum of signal counts is 0 for mlfb: " + result.Mlfb);
            }
            // The divisor is nonzero here because of the check above.
            var moduleCount = DivideAndRoundUp(targetSignalCountInput, signalCountsSum);

            result.TargetSignalCountInput = targetSignalCountInput;
            result.ActualSignalCountInput = moduleCount*moduleSignalCountInput;
            result.ActualMixedSignalCount = moduleCount*moduleSignalCountMixed;
            result.ModuleCount = moduleCount;
        }

        /// <summary>
        /// Sizes a row whose module has input, output and shared mixed channels. count1 is the
        /// input demand and count2 the output demand, and each gets the reserve separately.
        /// </summary>
        private static void CalculateCountsMixed(ServiceWrapper service, ModuleRowData result, int reserve, int count1,
            int count2)
        {
            var targetSignalCountInput = AddReserveToCount(count1, reserve);
            var targetSignalCountOutput = AddReserveToCount(count2, reserve);

            var moduleSignalCountInput = GetSignalCountOrZero(service, result.Mlfb,
                DatabaseMappings.MixedModuleTypeInputCountPropertyMapping[result.ModuleType]);
            var moduleSignalCountOutput = GetSignalCountOrZero(service, result.Mlfb,
                DatabaseMappings.MixedModuleTypeOutputCountPropertyMapping[result.ModuleType]);
            var moduleSignalCountMixed = GetSignalCountOrZero(service, result.Mlfb,
                DatabaseMappings.ModuleTypeMixedSignalCountPropertyMapping[result.ModuleType]);

            var moduleCount = 0;
            // The loop runs only when the module provides input or mixed channels for a needed
            // input and output or mixed channels for a needed output; otherwise it could never
            // end, and the count stays 0.
            if ((targetSignalCountInput == 0 || moduleSignalCountInput + moduleSignalCountMixed != 0) &&
                (targetSignalCountOutput == 0 || moduleSignalCountOutput + moduleSignalCountMixed != 0))
            {
                // Adds one module at a time until the inputs and outputs still unmet by dedicated
                // channels fit into the pooled mixed channels. For example, targets 10 in and 6
                // out with a module of 4 in, 2 out, 2 mixed: n=1 gives 6+4=10>2, n=2 gives 2+2=4,
                // which is not >4, so 2 modules. With both targets at 0 the loop never runs.
                while (Math.Max(0, targetSignalCountInput - moduleCount*moduleSignalCountInput) +
                    Math.Max(0, targetSignalCountOutput - moduleCount*moduleSignalCountOutput) >
                    moduleCount*moduleSignalCountMixed)
                {
                    moduleCount++;
                }
            }

            result.TargetSignalCountInput = targetSignalCountInput;
            result.ActualSignalCountInput = moduleCount*moduleSignalCountInput;
            result.TargetSignalCountOutput = targetSignalCountOutput;
            result.ActualSignalCountOutput = moduleCount*moduleSignalCountOutput;
            result.ActualMixedSignalCount = moduleCount*moduleSignalCountMixed;
            result.ModuleCount = moduleCount;
        }

        /// <summary>
        /// Mirror of CalculateCountsInput for a pure output row. The single demand still comes from
        /// count1, and only the output and mixed result fields are written.
        /// </summary>
        private static void CalculateCountsOutput(ServiceWrapper service, ModuleRowData result, int reserve, int count)
        {
            var targetSignalCountOutput = AddReserveToCount(count, reserve);

            var moduleSignalCountOutput = GetSignalCountOrZero(service, result.Mlfb,
                DatabaseMappings.ModuleTypeSignalCountPropertyMapping[result.ModuleType]);
            var moduleSignalCountMixed = GetSignalCountOrZero(service, result.Mlfb,
                DatabaseMappings.ModuleTypeMixedSignalCountPropertyMapping[result.ModuleType]);
            var signalCountsSum = moduleSignalCountOutput + moduleSignalCountMixed;
            if (moduleSignalCountOutput + moduleSignalCountMixed == 0)
            {
                throw new PlantConfiguratorException("Sum of signal counts is 0 for mlfb: " + result.Mlfb);
            }
            var moduleCount = DivideAndRoundUp(targetSignalCountOutput, signalCountsSum);

            result.TargetSignalCountOutput = targetSignalCountOutput;
            result.ActualSignalCountOutput = moduleCount*moduleSignalCountOutput;
            result.ActualMixedSignalCount = moduleCount*moduleSignalCountMixed;
            result.ModuleCount = moduleCount;
        }

        /// <summary>
        /// Returns null, which GetModuleRowData filters out, when the row has no article or module
        /// type, or when both counts are 0. Otherwise it fills the basic fields and picks the
        /// sizing method from the row's IsInput/IsOutput flags.
        /// </summary>
        private static ModuleRowData CreateModuleRowData(ServiceWrapper service,
            Graph.IGraph model, Talnedor.Base.UserSelection.Engine.Model.UserSelectionConfiguratorListElement moduleRow,
            int reserve)
        {
            var mlfb = model.GetMlfbOption(moduleRow);
            var moduleType = model.GetModuleTypeOption(moduleRow);
            if (!mlfb.HasValue || !moduleType.HasValue)
            {
                return null;
            }
            var count1 = model.GetCountOption(moduleRow).GetValueOrDefault(0);
            var count2 = model.GetCount2Option(moduleRow).GetValueOrDefault(0);
            if (count1 == 0 && count2 == 0)
            {
                return null;
            }
            var temperature = model.IsTemperatureSelected(moduleRow);
            var connectionType = model.GetSelectedConnectionType(moduleRow);

            var result = new ModuleRowData
            {
                ModuleType = moduleType.Value,
                Mlfb = mlfb.Value,
                Temperature = temperature,
                ConnectionType = connectionType
            };

            if (result.IsInput && result.IsOutput)
            {
                CalculateCountsMixed(service, result, reserve, count1, count2);
            }
            else if (result.IsInput)
            {
                CalculateCountsInput(service, result, reserve, count1);
            }
            else if (result.IsOutput)
            {
                CalculateCountsOutput(service, result, reserve, count1);
            }
            else
            {
                // Rows that are neither input nor output take count1 directly as the module count,
                // with no reserve and no signal lookup.
                result.ModuleCount = count1;
            }

            return result;
        }

        /// <summary>
        /// Integer ceiling for a non-negative dividend and a positive divisor. For example, 12 / 8
        /// = 1 with remainder 4, which gives 2. A zero divisor throws DivideByZeroException, so
        /// callers check for it first.
        /// </summary>
        private static int DivideAndRoundUp(int dividend, int divisor)
        {
            var result = dividend/divisor;
            if (dividend%divisor != 0) result++;
            return result;
        }

        /// <summary>
        /// Materialises the rows once because they may be a lazy GetModuleRowData query, and
        /// enumerating it twice would rebuild every row and repeat the service lookups.
        /// </summary>
        public static AddressSpacePair GetAddressSpace(ServiceWrapper service, IEnumerable<ModuleRowData> moduleRows,
            string deviceType)
        {
            var moduleRowDataList = moduleRows as IList<ModuleRowData> ?? moduleRows.ToList();
            var valueWithUnitinputOptions = moduleRowDataList.Select(row => GetAdressSpaceInputByte(service, row, deviceType)).ToList();
            var valueWithUnitOutputOptions = moduleRowDataList.Select(row => GetAdressSpaceOutputByte(service, row, deviceType)).ToList();          
            
            // With no rows, both sums are skipped and the pair holds null values in bits.
            var resultInput = ValueWithUnit.CreateNull(Unit.Bit);
            var resultOutput = ValueWithUnit.CreateNull(Unit.Bit);
            if (valueWithUnitinputOptions.Any())
                resultInput = valueWithUnitinputOptions.Sum();
            if(valueWithUnitOutputOptions.Any())
                resultOutput = valueWithUnitOutputOptions.Sum();

            return new AddressSpacePair(resultInput, resultOutput);
        }

        /// <summary>
        /// Per-row input address space. Technology takes precedence, then digital, then analog, and
        /// a row of any other type contributes a null bit value. The per-module value is then
        /// multiplied by the row's module count.
        /// </summary>
        public static ValueWithUnit GetAdressSpaceInputByte(ServiceWrapper service, ModuleRowData row, string deviceType)
        {
            var module = new Cyravex.Business.SelectionTool.Model.Module(row.Mlfb);
            var result = ValueWithUnit.CreateNull(Unit.Bit);
            if (row.IsTechnology)
            {
                result += service.CalculateAdressSpaceTechnologyInput(module, deviceType);
            }
            else if (row.IsDigitalInput)
            {
                result += service.CalculateAdressSpaceDigitalInput(module, deviceType);
            }
            else if (row.IsAnalogInput)
            {
                result += service.CalculateAdressSpaceAnalogInput(module, deviceType);
            }
            return result * ValueWithUnit.Create(row.ModuleCount, Unit.Number);
        }

        /// <summary>
        /// Output counterpart of GetAdressSpaceInputByte, with the same precedence and the same
        /// scaling by module count.
        /// </summary>
        public static ValueWithUnit GetAdressSpaceOutputByte(ServiceWrapper service, ModuleRowData row, string deviceType)
        {
            var module = new Cyravex.Business.SelectionTool.Model.Module(row.Mlfb);
            var result = ValueWithUnit.CreateNull(Unit.Bit);
            if (row.IsTechnology)
            {
                result += service.CalculateAdressSpaceTechnologyOutput(module, deviceType);
            }
            else if (row.IsDigitalOutput)
            {
                result += service.CalculateAdressSpaceDigitalOutput(module, deviceType);
            }
            else if (row.IsAnalogOutput)
            {
                result += service.CalculateAdressSpaceAnalogOutput(module, deviceType);
            }
            return result * ValueWithUnit.Create(row.ModuleCount, Unit.Number);
        }

        /// <summary>
        /// Returns an empty list without a control device type. Each group is sorted by type on its
        /// own, so the combined order is IO, then failsafe, then other, and by type within each
        /// group.
        /// </summary>
        public static IEnumerable<ModuleRowData> GetCentralModuleRowData(ServiceWrapper service, Graph.IGraph model)
        {
            var result = new List<ModuleRowData>();
            if (!model.HasControlDeviceType())
            {
                return result;
            }

            var moduleRowDataIo = GetCentralModulesIoModuleRowData(service, model);
            var moduleRowDataFailsafe = GetCentralModulesFailsafeModuleRowData(service, model);
            var moduleRowDataOther = GetCentralModulesOtherModuleRowData(service, model);

            result.AddRange(moduleRowDataIo);
            result.AddRange(moduleRowDataFailsafe);
            result.AddRange(moduleRowDataOther);

            return result;
        }

        /// <summary>
        /// Empty when the failsafe option is off. The ToList is needed: the retyping below mutates
        /// the created objects, and a lazy query would create fresh, un-retyped rows on the next
        /// enumeration.
        /// </summary>
        public static IEnumerable<ModuleRowData> GetCentralModulesFailsafeModuleRowData(ServiceWrapper service,
            Graph.IGraph model)
        {
            if (!model.GetFailsafeOption().Value)
            {
                return Enumerable.Empty<ModuleRowData>();
            }

            var reserve = model.GetSystemReserve();

            var centralModulesModuleList = model.GetCentralModulesList();
            var modules = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, centralModulesModuleList);
            var result =
                GetModuleRowData(service, model, modules.Where(row => model.IsScopeTypeModule(row, "PlantConfigurator.TableNames.FailsafeModules")), reserve).ToList();
            foreach (var module in result)
            {
                var oldType = module.ModuleType;
                module.ModuleType = FailsafeModuleTypesMapping[oldType];
            }
            return result;
        }

        /// <summary>
        /// IO rows use the system-wide reserve.
        /// </summary>
        public static IEnumerable<ModuleRowData> GetCentralModulesIoModuleRowData(ServiceWrapper service,
            Graph.IGraph model)
        {
            var reserve = model.GetSystemReserve();

            var centralModulesModuleList = model.GetCentralModulesList();
            var modules = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, centralModulesModuleList);
            return GetModuleRowData(service, model,
                modules.Where(row => model.IsScopeTypeModule(row, "PlantConfigurator.TableNames.IoModules")), reserve);
        }

        /// <summary>
        /// Other modules are sized with a reserve of 0.
        /// </summary>
        public static IEnumerable<ModuleRowData> GetCentralModulesOtherModuleRowData(ServiceWrapper service,
            Graph.IGraph model)
        {
            var centralModulesModuleList = model.GetCentralModulesList();
            var modules = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, centralModulesModuleList);
            return GetModuleRowData(service, model,
                modules.Where(row => model.IsScopeTypeModule(row, "PlantConfigurator.TableNames.OtherModules")), 0);
        }

        /// <summary>
        /// Lazy: every enumeration calls CreateModuleRowData, and through it the service, again for
        /// each row.
        /// </summary>
        private static IEnumerable<ModuleRowData> GetModuleRowData(ServiceWrapper service, Graph.IGraph model,
            IEnumerable<Talnedor.Base.UserSelection.Engine.Model.UserSelectionConfiguratorListElement> moduleRows, int reserve)
        {
            return moduleRows
                .Select(row => CreateModuleRowData(service, model, row, reserve))
                .Where(data => data != null)
                .OrderBy(row => ModuleTypeOrdering[row.ModuleType]);
        }

        /// <summary>
        /// Collects units from the inside and/or outside periphery lists, depending on the device
        /// types present. Each unit's rows are repeated by its selected factor and then flattened.
        /// </summary>
        public static IEnumerable<ModuleRowData> GetModuleRowDataForAllUnits(ServiceWrapper service, Graph.IGraph model)
        {
            var units = new List<Talnedor.Base.UserSelection.Engine.Model.UserSelectionConfiguratorListElement>();
            if (model.HasPeripheryInsideDeviceType())
            {
                units.AddRange(model.GetAllUnits("DecentralModules"));
            }
            if (model.HasPeripheryOutsideDeviceType())
            {
                units.AddRange(model.GetAllUnits("DecentralModulesOutside"));
            }
            return units
                .SelectMany(unit => RepeatDatas(GetModuleRowDataForUnit(service, model, unit), model.GetSelectedUnitFactor(unit)));
        }

        /// <summary>
        /// Combines the unit's rows in IO, failsafe, other order, like the central list, but with
        /// the unit's own reserve.
        /// </summary>
        public static IEnumerable<ModuleRowData> GetModuleRowDataForUnit(ServiceWrapper service, Graph.IGraph model,
            Talnedor.Base.UserSelection.Engine.Model.UserSelectionConfiguratorListElement unit)
        {
            var result = new List<ModuleRowData>();
            result.AddRange(GetUnitIoModuleRowData(service, model, unit));
            result.AddRange(GetUnitFailsafeModuleRowData(service, model, unit));
            result.AddRange(GetUnitOtherModuleRowData(service, model, unit));
            return result;
        }

        private static int GetSignalCountOrZero(ServiceWrapper service, string mlfb, string countProperty)
        {
            if (!service.HasProperty(mlfb, countProperty))
            {
                return 0;
            }
            return service.GetIntPropertyValue(mlfb, countProperty);
        }

        /// <summary>
        /// Same as the central failsafe path, including the need for ToList before retyping, but it
        /// reads the unit's module list and UnitReserve.
        /// </summary>
        public static IEnumerable<ModuleRowData> GetUnitFailsafeModuleRowData(ServiceWrapper service,
            Graph.IGraph model, Talnedor.Base.UserSelection.Engine.Model.UserSelectionConfiguratorListElement unit)
        {
            if (!model.GetFailsafeOption().Value)
            {
                return Enumerable.Empty<ModuleRowData>();
            }

            var reserve = GetUnitReserve(model, unit);

            var centralModulesModuleList = model.GetUnitModulesList(unit);
            var modules = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, centralModulesModuleList);
            var result =
                GetModuleRowData(service, model, modules.Where(row => model.IsScopeTypeModule(row, "PlantConfigurator.TableNames.FailsafeModules")), reserve).ToList();
            foreach (var module in result)
            {
                var oldType = module.ModuleType;
                module.ModuleType = FailsafeModuleTypesMapping[oldType];
            }
            return result;
        }

        public static IEnumerable<ModuleRowData> GetUnitIoModuleRowData(ServiceWrapper service,
            Graph.IGraph model, Talnedor.Base.UserSelection.Engine.Model.UserSelectionConfiguratorListElement unit)
        {
            var reserve = GetUnitReserve(model, unit);

            var centralModulesModuleList = model.GetUnitModulesList(unit);
            var modules = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, centralModulesModuleList);
            return GetModuleRowData(service, model, modules.Where(row => model.IsScopeTypeModule(row, "PlantConfigurator.TableNames.IoModules")), reserve);
        }

        public static IEnumerable<ModuleRowData> GetUnitOtherModuleRowData(ServiceWrapper service,
            Graph.IGraph model, Talnedor.Base.UserSelection.Engine.Model.UserSelectionConfiguratorListElement unit)
        {
            var centralModulesModuleList = model.GetUnitModulesList(unit);
            var modules = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, centralModulesModuleList);
            return GetModuleRowData(service, model, modules.Where(row => model.IsScopeTypeModule(row, "PlantConfigurator.TableNames.OtherModules")), 0);
        }

        /// <summary>
        /// Reads the unit's "UnitReserve" child as an optional int and uses 0 when it is unset. A
        /// child of another type makes the cast throw InvalidCastException.
        /// </summary>
        private static int GetUnitReserve(Graph.IGraph model, Talnedor.Base.UserSelection.Engine.Model.UserSelectionConfiguratorBusinessObject unit)
        {
            return ((Talnedor.Base.UserSelection.Engine.Model.UserSelectionConfiguratorOptionalValue<int>) UserSelectionConfiguratorHelper.GetChild(model, unit, "UnitReserve")).GetValueOrDefault(0);
        }

        private static IEnumerable<ModuleRowData> RepeatDatas(IEnumerable<ModuleRowData> datas, int factor)
        {
            // The ToList runs the query once, so the same ModuleRowData instances appear factor
            // times instead of being rebuilt each time. For example, 2 rows with factor 3 yield 6
            // items. A factor of 0 yields nothing, and a negative factor makes Enumerable.Repeat
            // throw ArgumentOutOfRangeException.
            return Enumerable.Repeat(datas.ToList(), factor).SelectMany(x => x);
        }
    }
}

/*
 * Computes limit values and per-module detail tables for one device in a solution graph.
 * CalculateAsResult maps a limit key to a single CalculationResult, and CalculateDetails maps a
 * key to a DataTable with one row per module. Both route to private helpers here or to shared
 * static helpers, and every article lookup goes through the ProductService inherited from the base
 * class, keyed by a module's Mlfb. Article-group membership decides which plugged modules count as
 * digital or analog inputs or outputs, with the "Cpu" group always added. The Max limits are read
 * from the first plugged module in the Cpu group. An unknown key makes CalculateAsResult throw
 * CalculationServiceException, while CalculateDetails returns an empty table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using static Cyravex.Business.SelectionTool.Model.ArticleProperties.Values;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Calculation.Controller
{
    /// <summary>
    /// The class declares no fields, so each call works only from its device and solution graph
    /// arguments plus the ProductService supplied by CalculationServiceBase.
    /// </summary>
    internal class CalculationDetailsServiceLogo : CalculationServiceBase
    {
        /// <summary>
        /// The product service goes straight to the base class, and every property and group lookup
        /// below reads it back through ProductService.
        /// </summary>
        public CalculationDetailsServiceLogo(IProductService productService)
            : base(productService)
        {
        }

        #region IA & QA limits

        /// <summary>
        /// Builds one row for each plugged module whose groups match an analog input, analog output
        /// or Cpu group. Racks are walked in the order GetOrderedRacks returns and modules in the
        /// order GetPluggedModules returns. The Max columns are left null in each row; the
        /// device-wide maxima come from CalculateAsResult instead.
        /// </summary>
        private DataTable CalculateDetailedAnalogInputOutput(Device device, ISolutionGraph solutionGraph)
        {
            var racks = DetailedCalculationHelper.GetOrderedRacks(device, solutionGraph);
            // These keys serve as the column names, and their order must match the argument order
            // of Rows.Add at the end of the loop.
            var columns = new[]
            {
                "Limits.OrderNumber",
                "MDC.CO.Slot",
                "Limits.AnalogInput",
                "Limits.MaxAnalogInput",
                "Limits.AnalogOutput",
                "Limits.MaxAnalogOutput"
            };
            var dataTable = DetailedCalculationHelper.GetEmptyDataTableWithColumns(columns.Length, columns);
            // The rack name is only needed to tell slots apart when more than one rack exists, so
            // it is computed once before the loops.
            bool areMultipleRacksExisting = racks.Count > 1;
            foreach (Rack rack in racks)
            {
                IEnumerable<Module> modules = RackHelper.GetPluggedModules(solutionGraph, rack);

                foreach (Module module in modules)
                {
                    // The filter is the same group test CalculateAsResult relies on, so the rows
                    // here and the totals there cover the same modules.
                    if (CheckIfModuleBelongsToAiAoGroup(module.Mlfb))
                    {
                        string slotAndRackNumber = solutionGraph.GetSlot(module).SlotPositionInRack.ToString(CultureInfo.InvariantCulture);
                        if (areMultipleRacksExisting)
                        {
                            // For example, slot 3 in a rack named "R1" becomes "3(R1)" when there
                            // are two racks, but stays "3" with a single rack. A null rack name
                            // adds nothing.
                            slotAndRackNumber += rack.Name != null ? "(" + rack.Name + ")" : string.Empty;
                        }


                        ValueWithUnit slotValue = ValueWithUnit.Create(slotAndRackNumber, Unit.String);

                        // Both counts are read for every module, and the group chain below decides
                        // which of them, if any, reaches the row.
                        ValueWithUnit aiCount = ProductService.GetArticlePropertyValue(module.Mlfb, "AnalogInputCount");
                        ValueWithUnit aoCount = ProductService.GetArticlePropertyValue(module.Mlfb, "AnalogOutputCount");
                        ValueWithUnit resultAnalogInput = ValueWithUnit.CreateNull(Unit.Number);
                        ValueWithUnit resultAnalogOutput = ValueWithUnit.CreateNull(Unit.Number);
                        // The first matching group wins in this else-if order. A module in both
                        // AnalogInput and Cpu takes only the AnalogInput branch and so shows no
                        // output count. A module that passed the filter but is in none of the four
                        // groups keeps both results null.
                        if (ProductService.IsMemberOfArticleGroup(module.Mlfb, "AnalogInput"))
                        {
                            if (!aiCount.IsNull)
                            {
                                resultAnalogInput = aiCount;
                            }
                        }
                        else if (ProductService.IsMemberOfArticleGroup(module.Mlfb, "AnalogOutput"))
                        {
                            if (!aoCount.IsNull)
                            {
                                resultAnalogOutput = aoCount;
                            }
                        }
                        else if (ProductService.IsMemberOfArticleGroup(module.Mlfb, "AnalogInputOutput"))
                        {
                            if (!aiCount.IsNull)
                            {
                                resultAnalogInput = aiCount;
                            }
                            if (!aoCount.IsNull)
                            {
                                resultAnalogOutput = aoCount;
                            }
                        }
                        else if (ProductService.IsMemberOfArticleGroup(module.Mlfb, "Cpu"))
                        {
                            if (!aiCount.IsNull)
                            {
                                resultAnalogInput = aiCount;
                            }
                            if (!aoCount.IsNull)
                            {
                                resultAnalogOutput = aoCount;
                            }
                        }
                        var orderNumber = new CalculationResult(ValueWithUnit.Create(module.Mlfb, Unit.String));
                        var slot = new CalculationResult(slotValue);
                        // A null value carries Error status. For a pure input module with
                        // AnalogInputCount 8, the row shows input 8 Finished and output null with
                        // Error.
                        var analogInput = new CalculationResult(resultAnalogInput, resultAnalogInput.IsNull ? CalculationStatus.Error : CalculationStatus.Finished);
                        // The max cells are null string-unit values created with the
                        // single-argument constructor, so their status is whatever that
                        // constructor defaults to.
                        var maxAnalogInput = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));
                        var analogOutput = new CalculationResult(resultAnalogOutput, resultAnalogOutput.IsNull ? CalculationStatus.Error : CalculationStatus.Finished);
                        var maxAnalogOutput = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));
                        dataTable.Rows.Add(orderNumber, slot, analogInput, maxAnalogInput, analogOutput, maxAnalogOutput);
                    }
                }
            }

            return dataTable;
        }

        /// <summary>
        /// Digital counterpart of CalculateDetailedAnalogInputOutput. It uses the same columns
        /// layout, rack suffix and group chain, but adds a type check that can blank out a cell.
        /// </summary>
        private DataTable CalculateDetailedDigitalInputOutput(Device device, ISolutionGraph solutionGraph)
        {
            var racks = DetailedCalculationHelper.GetOrderedRacks(device, solutionGraph);
            var columns = new[]
            {
                "Limits.OrderNumber",
                "MDC.CO.Slot",
                "Limits.DigitalInput",
                "Limits.MaxDigitalInput",
                "Limits.DigitalOutput",
                "Limits.MaxDigitalOutput"
            };
            var dataTable = DetailedCalculationHelper.GetEmptyDataTableWithColumns(columns.Length, columns);
            bool areMultipleRacksExisting = racks.Count > 1;
            foreach (Rack rack in racks)
            {
                IEnumerable<Module> modules = RackHelper.GetPluggedModules(solutionGraph, rack);

                foreach (Module module in modules)
                {
                    // Modules outside every digital input, digital output and Cpu group are
                    // skipped and get no row.
                    if (CheckIfModuleBelongsToDiDoGroup(module.Mlfb))
                    {
                        string slotAndRackNumber = solutionGraph.GetSlot(module).SlotPositionInRack.ToString(CultureInfo.InvariantCulture);
                        if (areMultipleRacksExisting)
                        {
                            // The same rack-name suffix rule applies: "5(R2)" when there are
                            // several racks, and "5" alone otherwise.
                            slotAndRackNumber += rack.Name != null ? "(" + rack.Name + ")" : string.Empty;
                        }

                        ValueWithUnit slotValue = ValueWithUnit.Create(slotAndRackNumber, Unit.String);

                        ValueWithUnit diCount = ProductService.GetArticlePropertyValue(module.Mlfb, "DigitalInputCount");
                        ValueWithUnit doCount = ProductService.GetArticlePropertyValue(module.Mlfb, "DigitalOutputCount");
                        ValueWithUnit resultDigitalInput = ValueWithUnit.CreateNull(Unit.Number);
                        ValueWithUnit resultDigitalOutput = ValueWithUnit.CreateNull(Unit.Number);
                        // Same branch order as the analog table. DigitalInput wins over
                        // DigitalOutput, DigitalInputOutput and Cpu, so only one branch runs per
                        // module.
                        if (ProductService.IsMemberOfArticleGroup(module.Mlfb, "DigitalInput"))
                        {
                            if (!diCount.IsNull)
                            {
                                resultDigitalInput = diCount;
                            }
                        }
                        else if (ProductService.IsMemberOfArticleGroup(module.Mlfb, "DigitalOutput"))
                        {
                            if (!doCount.IsNull)
                            {
                                resultDigitalOutput = doCount;
                            }
                        }
                        else if (ProductService.IsMemberOfArticleGroup(module.Mlfb, "DigitalInputOutput"))
                        {
                            if (!diCount.IsNull)
                            {
                                resultDigitalInput = diCount;
                            }
                            if (!doCount.IsNull)
                            {
                                resultDigitalOutput = doCount;
                            }
                        }
                        else if (ProductService.IsMemberOfArticleGroup(module.Mlfb, "Cpu"))
                        {
                            if (!diCount.IsNull)
                            {
                                resultDigitalInput = diCount;
                            }
                            if (!doCount.IsNull)
                            {
                                resultDigitalOutput = doCount;
                            }
                        }

                        // These three checks come from DetailedCalculationHelper and are evaluated
                        // separately from the group chain above. They only decide whether a count
                        // is shown, not which count was picked.
                        bool isModuleInput = DetailedCalculationHelper.CheckIfModuleIsOfTypeInput(module.Mlfb, ProductService);
                        bool isModuleOutput = DetailedCalculationHelper.CheckIfModuleIsOfTypeOutput(module.Mlfb, ProductService);
                        bool isModuleCpu = DetailedCalculationHelper.CheckIfModuleIsCpu(module.Mlfb, ProductService);
                        var orderNumber = new CalculationResult(ValueWithUnit.Create(module.Mlfb, Unit.String));
                        var slot = new CalculationResult(slotValue);
                        // The count is shown only for input-type or CPU modules; any other module
                        // gets a null string value. The status still follows resultDigitalInput
                        // alone. For example, a DigitalOutput module with no DigitalInputCount
                        // gets a null input cell with Error status.
                        var digitalInput = new CalculationResult(isModuleInput || isModuleCpu ? resultDigitalInput : ValueWithUnit.CreateNull(Unit.String), resultDigitalInput.IsNull ? CalculationStatus.Error : CalculationStatus.Finished);
                        var maxDigitalInput = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));
                        // The same rule applies to outputs: for a module that is neither an output
                        // type nor a CPU, the displayed value is null, while the status reflects
                        // whether a DigitalOutputCount was picked.
                        var digitalOutput = new CalculationResult(isModuleOutput || isModuleCpu ? resultDigitalOutput : ValueWithUnit.CreateNull(Unit.String), resultDigitalOutput.IsNull ? CalculationStatus.Error : CalculationStatus.Finished);
                        var maxDigitalOutput = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));
                        dataTable.Rows.Add(orderNumber, slot, digitalInput, maxDigitalInput, digitalOutput, maxDigitalOutput);
                    }
                }
            }

            return dataTable;
        }

        #endregion

        #region Calculate Results

        /// <summary>
        /// This and the next three dimension wrappers pass their arguments unchanged to
        /// CalculationHelper together with ProductService, so any dimension logic lives there.
        /// </summary>
        private CalculationResult CalculateDeviceDimensionDepth(Device currentDevice, ISolutionGraph solutionGraph)
        {
            return CalculationHelper.CalculateDeviceDimensionDepth(currentDevice, solutionGraph, ProductService);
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

        /// <summary>
        ///     Calculate the value for di, do, ai, and ao.
        ///     To do this, the modules with a certain article group are first determined.
        ///     Thus the correct modules are taken into account.
        ///     The properties of these modules are added together (e.g. the number of digital inputs of the modules).
        /// </summary>
        /// <param name="device">Selected device</param>
        /// <param name="solutionGraph">Selected solution</param>
        private CalculationResult CalculateInputOutputSignalsCurrent(Device device, ISolutionGraph solutionGraph, string valueName)
        {
            // Each group set is the intersection of the digital or analog groups with the signal
            // input or output groups, with "Cpu" appended, so CPU modules contribute their count
            // properties to the totals too.
            IEnumerable<string> digitalInputModuleArticleGroups = ArticleGroup.DigitalModules.Intersect(ArticleGroup.SignalInputModules).Concat(new List<string>
            {
                "Cpu"
            });

            // All four module lists are requested before the switch, whichever key was asked for.
            // Only one of them is used in a given call.
            IEnumerable<Module> digitalInputModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device, digitalInputModuleArticleGroups, solutionGraph, ProductService);

            IEnumerable<string> digitalOutputModuleArticleGroups = ArticleGroup.DigitalModules.Intersect(ArticleGroup.SignalOutputModules).Concat(new List<string>
            {
                "Cpu"
            });

            IEnumerable<Module> digitalOutputModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device, digitalOutputModuleArticleGroups, solutionGraph, ProductService);

            IEnumerable<string> analogInputModuleArticleGroups = ArticleGroup.AnalogModules.Intersect(ArticleGroup.SignalInputModules).Concat(new List<string>
            {
                "Cpu"
            });

            IEnumerable<Module> analogInputModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device, analogInputModuleArticleGroups, solutionGraph, ProductService);

            IEnumerable<string> analogOutputModuleArticleGroups = ArticleGroup.AnalogModules.Intersect(ArticleGroup.SignalOutputModules).Concat(new List<string>
            {
                "Cpu"
            });

            IEnumerable<Module> analogOutputModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device, analogOutputModuleArticleGroups, solutionGraph, ProductService);

            var results = new List<ValueWithUnit>();
            switch (valueName)
            {
                #region Current number of signals

                case "Limits.AnalogInput":
                    // For each matching module, its property value is read; modules lacking the
                    // property yield null values, and these are handed to results along with the
                    // rest.
                    results.Add(analogInputModules.Select(module => ProductService.GetArticlePropertyValue(module.Mlfb, "AnalogInputCount")));
                    break;
                case "Limits.AnalogOutput":
                    results.Add(analogOutputModules.Select(module => ProductService.GetArticlePropertyValue(module.Mlfb, "AnalogOutputCount")));
                    break;
                case "Limits.DigitalInput":
                    results.Add(digitalInputModules.Select(module => ProductService.GetArticlePropertyValue(module.Mlfb, "DigitalInputCount")));
                    break;
                case "Limits.DigitalOutput":
                    results.Add(digitalOutputModules.Select(module => ProductService.GetArticlePropertyValue(module.Mlfb, "DigitalOutputCount")));
                    break;

                default:
                    // This default can only be reached by direct callers, because
                    // CalculateAsResult forwards just the four keys handled above.
                    throw new CalculationServiceException("Unsupported limit requested");

                #endregion
            }

            // The values are summed by CalculateTotalSumFromPropertiesInInt in the unit of the
            // first entry. For example, two DI modules with 8 and 16 inputs plus a CPU with 8 are
            // expected to give 32. When results is empty, the method returns a null value with
            // Error status.
            return results.Any()
                ? CalculationHelper.CalculateTotalSumFromPropertiesInInt(results, results.First().Unit)
                : new CalculationResult(ValueWithUnit.CreateNull(Unit.Ampere), CalculationStatus.Error);
        }

        /// <summary>
        /// Returns a fixed null result without reading the device, and passes no status argument.
        /// </summary>
        private static CalculationResult CalculateLimitsExtensionRackCountCurrent()
        {
            return new CalculationResult(ValueWithUnit.CreateNull(Unit.Ampere));
        }

        /// <summary>
        /// Also a fixed null result, this time in Unit.Number, independent of the device and graph.
        /// </summary>
        private static CalculationResult CalculateLimitsExtensionRackCountMax()
        {
            return new CalculationResult(ValueWithUnit.CreateNull(Unit.Number));
        }

        /// <summary>
        ///     Calculates the maximum amount of analog input modules the current device can accept.
        /// </summary>
        /// <param name="currentDevice">Selected device</param>
        /// <param name="solutionGraph">Selected solution</param>
        private CalculationResult CalculateMaxAnalogInputCount(Device currentDevice, ISolutionGraph solutionGraph)
        {
            // The maximum comes from the CPU article, not from the plugged modules. With no
            // Cpu-group module, the result is a null Number with Error status.
            Article currentCpu = GetCpuModule(currentDevice, solutionGraph);

            if (currentCpu == null)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Number), CalculationStatus.Error);
            }

            // A CPU whose article has no MaxAnalogInputCount property also gives Error, so a null
            // value always comes with Error status here.
            ValueWithUnit currentAmountOfAi = ProductService.GetArticlePropertyValue(currentCpu.Mlfb, "MaxAnalogInputCount");

            if (currentAmountOfAi.IsNull)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Number), CalculationStatus.Error);
            }

            return new CalculationResult(currentAmountOfAi);
        }

        /// <summary>
        ///     Calculates the maximum amount of analog output modules the current device can accept.
        /// </summary>
        /// <param name="currentDevice">Selected device</param>
        /// <param name="solutionGraph">Selected solution</param>
        private CalculationResult CalculateMaxAnalogOutputCount(Device currentDevice, ISolutionGraph solutionGraph)
        {
            // Same pattern as the analog input maximum, but reading MaxAnalogOutputCount from the
            // first CPU.
            Article currentCpu = GetCpuModule(currentDevice, solutionGraph);

            if (currentCpu == null)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Number), CalculationStatus.Error);
            }

            ValueWithUnit currentAmountOfAo = ProductService.GetArticlePropertyValue(currentCpu.Mlfb, "MaxAnalogOutputCount");

            if (currentAmountOfAo.IsNull)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Number), CalculationStatus.Error);
            }

            return new CalculationResult(currentAmountOfAo);
        }

        /// <summary>
        ///     Calculates the maximum amount of digital input modules the current device can accept.
        /// </summary>
        /// <param name="currentDevice">Selected device</param>
        /// <param name="solutionGraph">Selected solution</param>
        private CalculationResult CalculateMaxDigitalInputCount(Device currentDevice, ISolutionGraph solutionGraph)
        {
            // Same pattern, reading MaxDigitalInputCount. A missing CPU and a missing property
            // both give a null result with Error status.
            Article currentCpu = GetCpuModule(currentDevice, solutionGraph);

            if (currentCpu == null)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Number), CalculationStatus.Error);
            }

            ValueWithUnit currentAmountOfDi = ProductService.GetArticlePropertyValue(currentCpu.Mlfb, "MaxDigitalInputCount");

            if (currentAmountOfDi.IsNull)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Number), CalculationStatus.Error);
            }

            return new CalculationResult(currentAmountOfDi);
        }

        /// <summary>
        ///     Calculates the maximum amount of digital output modules the current device can accept.
        /// </summary>
        /// <param name="currentDevice">Selected device</param>
        /// <param name="solutionGraph">Selected solution</param>
        private CalculationResult CalculateMaxDigitalOutputCount(Device currentDevice, ISolutionGraph solutionGraph)
        {
            // Same pattern, reading MaxDigitalOutputCount from the CPU article.
            Article currentCpu = GetCpuModule(currentDevice, solutionGraph);

            if (currentCpu == null)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Number), CalculationStatus.Error);
            }

            ValueWithUnit currentAmountOfDo = ProductService.GetArticlePropertyValue(currentCpu.Mlfb, "MaxDigitalOutputCount");

            if (currentAmountOfDo.IsNull)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Number), CalculationStatus.Error);
            }

            return new CalculationResult(currentAmountOfDo);
        }

        /// <summary>
        /// Unlike the four I/O maxima, a missing CPU here gives a null Number with no status
        /// argument. A CPU that lacks the MaxModuleCountPerRack property gives Error.
        /// </summary>
        private CalculationResult CalculateMaxModuleCount(Device currentDevice, ISolutionGraph solutionGraph)
        {
            Article currentCpu = GetCpuModule(currentDevice, solutionGraph);

            if (currentCpu == null)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Number));
            }

            ValueWithUnit maxAmountOfModules = ProductService.GetArticlePropertyValue(currentCpu.Mlfb, "MaxModuleCountPerRack");

            if (maxAmountOfModules.IsNull)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Number), CalculationStatus.Error);
            }

            return new CalculationResult(maxAmountOfModules);
        }

        /// <summary>
        /// Counts the rack-plugged modules whose article groups share no entry with this list. A
        /// module belonging to any listed group is left out, even if it is also in other groups.
        /// </summary>
        private CalculationResult CalculateModuleCount(Device currentDevice, ISolutionGraph solutionGraph)
        {
            var notPeripheryModules = new List<string>
            {
                "EmbeddedController",
                "PowerSupply",
                "ExpansionModule",
                "DigitalOutputRelay"
            };
            // The count is converted to an invariant-culture string and wrapped as a Number. For
            // example, a rack with a controller, a power supply and three signal modules yields
            // "3".
            var resultValue = ValueWithUnit.Create(DeviceHelper.GetModulesPluggedInRacks(solutionGraph, currentDevice)
                .Where(module => !ProductService.GetArticleGroupNames(module.Mlfb).Intersect(notPeripheryModules).Any()).Count().ToString(CultureInfo.InvariantCulture), Unit.Number);
            return new CalculationResult(resultValue);
        }

        /// <summary>
        ///     Calculate the total power loss of all modules.
        ///     To do this, the power loss must first be calculated for each module.
        /// </summary>
        private CalculationResult CalculatePowerLoss(Device currentDevice, ISolutionGraph solutionGraph)
        {
            // The per-module summing happens inside CalculationHelper.CalculatePowerLoss; this
            // method adds nothing to it.
            return CalculationHelper.CalculatePowerLoss(currentDevice, solutionGraph, ProductService);
        }

        #endregion

        #region private helper

        /// <summary>
        ///     Checks if the module with the given MLFB belongs to a AI or AO article group.
        /// </summary>
        /// <param name="mlfb">The MLFB of the module.</param>
        /// <returns>Flag if the module belongs to the group.</returns>
        private bool CheckIfModuleBelongsToAiAoGroup(string mlfb)
        {
            // These group sets must stay in step with the analog sets in
            // CalculateInputOutputSignalsCurrent. Otherwise the detail rows and the totals would
            // cover different modules.
            IEnumerable<string> analogInputModuleArticleGroups = ArticleGroup.AnalogModules.Intersect(ArticleGroup.SignalInputModules).Concat(new List<string>
            {
                "Cpu"
            });

            IEnumerable<string> analogOutputModuleArticleGroups = ArticleGroup.AnalogModules.Intersect(ArticleGroup.SignalOutputModules).Concat(new List<string>
            {
                "Cpu"
            });

            // ToList runs the group lookup once, so the two Intersect checks below do not each
            // enumerate the result of GetArticleGroupNames.
            List<string> articleGroupsOfSelectedModule = ProductService.GetArticleGroupNames(mlfb).ToList();

            // True if any group of the module appears in either set. A CPU with no analog groups
            // still passes through the appended "Cpu" entry.
            return articleGroupsOfSelectedModule.Intersect(analogInputModuleArticleGroups).Any()
                   || articleGroupsOfSelectedModule.Intersect(analogOutputModuleArticleGroups).Any();
        }

        /// <summary>
        ///     Checks if the module with the given MLFB belongs to a DI or DO article group.
        /// </summary>
        /// <param name="mlfb">The MLFB of the module.</param>
        /// <returns>Flag if the module belongs to the group.</returns>
        private bool CheckIfModuleBelongsToDiDoGroup(string mlfb)
        {
            // These digital sets mirror the ones in CalculateInputOutputSignalsCurrent, including
            // the appended "Cpu".
            IEnumerable<string> digitalInputModuleArticleGroups = ArticleGroup.DigitalModules.Intersect(ArticleGroup.SignalInputModules).Concat(new List<string>
            {
                "Cpu"
            });

            IEnumerable<string> digitalOutputModuleArticleGroups = ArticleGroup.DigitalModules.Intersect(ArticleGroup.SignalOutputModules).Concat(new List<string>
            {
                "Cpu"
            });

            List<string> articleGroupsOfSelectedModule = ProductService.GetArticleGroupNames(mlfb).ToList();

            // Short-circuits: the output-set check runs only when the module matched no input-side
            // group.
            return articleGroupsOfSelectedModule.Intersect(digitalInputModuleArticleGroups).Any()
                   || articleGroupsOfSelectedModule.Intersect(digitalOutputModuleArticleGroups).Any();
        }

        /// <summary>
        /// Returns the first Cpu-group module in the order the helper yields it. It returns null
        /// when none is plugged, or when the helper returns null, which the ?. operator absorbs.
        /// Every Max calculation relies on that null to report its missing-CPU result.
        /// </summary>
        private Article GetCpuModule(Device currentDevice, ISolutionGraph solutionGraph)
        {
            IEnumerable<string> articleGroups = new List<string>
            {
                "Cpu"
            };

            IEnumerable<Module> modules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(currentDevice, articleGroups, solutionGraph, ProductService);

            return modules?.FirstOrDefault();
        }

        #endregion

        #region Calculation details

        /// <summary>
        /// An unknown key falls through to an empty DataTable with no columns. Callers get no
        /// exception for an unsupported detail key.
        /// </summary>
        public override DataTable CalculateDetails(string valueName, Device device, ISolutionGraph solutionGraph)
        {
            switch (valueName)
            {
                case "Limits.ModuleCount":
                    // Module count, dimensions and power loss tables come from
                    // DetailedCalculationHelper, while the I/O tables are built by the private
                    // methods above.
                    return DetailedCalculationHelper.CalculateDetailedModuleCount(device, solutionGraph, ProductService);
                case "Limits.DeviceDimension":
                    return DetailedCalculationHelper.CalculateDetailedModuleDimensions(device, solutionGraph, ProductService);
                case "Limits.DigitalInputsOutputs":
                    return CalculateDetailedDigitalInputOutput(device, solutionGraph);
                case "Limits.AnalogInputsOutputs":
                    return CalculateDetailedAnalogInputOutput(device, solutionGraph);
                case "Limits.PowerLoss":
                    return DetailedCalculationHelper.CalculateDetailedModulePowerLoss(device, solutionGraph, ProductService);
                case "Limits.CurrentConsumption":
                    // Current consumption details are delegated to the 24 V helper, which takes
                    // the service first and the device last.
                    return CalculationHelperDc24V.CalculateDetailedCurrentConsumptionForArticlesInRack(ProductService, solutionGraph, device);
            }

            return new DataTable();
        }

        #endregion

        #region Calculation to results

        /// <summary>
        /// Maps each limit key to one calculation. Any key without a case reaches the default
        /// branch, which throws CalculationServiceException with the key in its message.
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

                #region Limit modules, max. possible modules

                // The four maxima are each read from one CPU property. They do not depend on which
                // signal modules are plugged.
                case "Limits.MaxAnalogInput":
                    return CalculateMaxAnalogInputCount(device, solutionGraph);

                case "Limits.MaxAnalogOutput":
                    return CalculateMaxAnalogOutputCount(device, solutionGraph);

                case "Limits.MaxDigitalInput":
                    return CalculateMaxDigitalInputCount(device, solutionGraph);

                case "Limits.MaxDigitalOutput":
                    return CalculateMaxDigitalOutputCount(device, solutionGraph);

                #endregion

                #region Limit modules, current modules

                // These four keys share one method that switches on the key again, so its own
                // default branch cannot be reached from here.
                case "Limits.AnalogInput":
                case "Limits.AnalogOutput":
                case "Limits.DigitalInput":
                case "Limits.DigitalOutput":
                    return CalculateInputOutputSignalsCurrent(device, solutionGraph, valueName);

                #endregion

                // The extension rack results are constants and ignore the device and graph.
                case "Limits.ExtensionRackCount.Current":
                    return CalculateLimitsExtensionRackCountCurrent();

                case "Limits.ExtensionRackCount.Max":
                    return CalculateLimitsExtensionRackCountMax();

                case "Limits.DeviceDimensionModules.Width":
                    return CalculateDeviceDimensionModulesWidth(device, solutionGraph);

                case "Limits.CurrentConsumption":
                    // The summary comes from the same 24 V helper that builds the CalculateDetails
                    // table for this key.
                    return CalculationHelperDc24V.CalculateCurrentConsumptionSummaryForArticlesInRack(ProductService, solutionGraph, device);

                default:
                    throw new CalculationServiceException("Calculation LOGO for " + valueName + " not possible!");
            }
        }

        #endregion

        /// <summary>
        /// Ignores both arguments and always returns NaN for both numeric values, with both flags
        /// set to false.
        /// </summary>
        public override CurrentConsumptionInfo CalculateCurrentConsumption(Article article, ISolutionGraph solutionGraph)
        {
            return new CurrentConsumptionInfo(double.NaN, false, double.NaN, false);
        }
    }
}

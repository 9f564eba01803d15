/*
 * Counts the power output modules whose power capacity is above the limit allowed without a fan
 * module, as the only value, "PowerOutputModulesDerating", this service calculates.
 * CalculateAsResult hands that value name to CalculatePowerOutputModulesAboveDerating, which picks
 * a rack and collects its power output modules with GetPoms. It then reads the supply voltage and
 * maximum temperature from the device and passes the module capacities to GetCountPomsAboveDiagram
 * for the comparison. Detail tables are not supported, and current consumption is reported as
 * unknown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.IoSystems.Siplus_Hcs;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Calculation.IoSystems
{
    /// <summary>
    /// HCS calculation service
    /// </summary>
    public class CalculationServiceHcs : CalculationServiceBase
    {
        #region Constructor...

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="productService"></param>
        public CalculationServiceHcs(IProductService productService) : base(productService)
        {
        }
        #endregion

        #region Overrides of CalculationService

        /// <inheritdoc />
        public override DataTable CalculateDetails(string valueName, Device device, ISolutionGraph solutionGraph)
        {
            // Every value name ends here, so callers must not request a details table from this
            // service.
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public override CalculationResult CalculateAsResult(string valueName, Device device, ISolutionGraph solutionGraph)
        {
            // This is the only value name handled; any other name reaches the exception below.
            if (valueName == "PowerOutputModulesDerating")
            {
                return CalculatePowerOutputModulesAboveDerating(device, solutionGraph);
            }

            throw new CalculationServiceException("Calculation ET200HCS for " + valueName + " not possible!");
        }

        /// <summary>
        /// Calculates and returns the amount of power output modules that will be above the performance curve.
        /// </summary>
        /// <returns></returns>
        private CalculationResult CalculatePowerOutputModulesAboveDerating(Device device, ISolutionGraph solutionGraph)
        {
            // use the first rack group; the racks net voltage supply depends only on the first rack group
            var rack = DeviceHelper.GetRacks(solutionGraph, device, false).FirstOrDefault();
            // A device without racks gives a null count in Unit.Number rather than an error.
            if (null == rack)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Number));
            }

            var pomModules = GetPoms(solutionGraph, rack);
            // When the first rack holds no power output modules, only the second rack is tried;
            // later racks are not looked at.
            if (!pomModules.Any())
            {
                rack = DeviceHelper.GetRacks(solutionGraph, device, false).Skip(1).FirstOrDefault();
                if (null == rack)
                {
                    return new CalculationResult(ValueWithUnit.CreateNull(Unit.Number));
                }

                pomModules = GetPoms(solutionGraph, rack);
            }

            // True only when the property is exactly "Ac230"; a missing or different value selects
            // the non-standard voltage.
            var standardVoltage = GraphPropertiesHelper.GetStringPropery(device, "SupplyVoltage230V277Vac") == "Ac230";
            var maxTemperature = Helper.GetMaxOrDefaultTemperature(device);
            var powerCapacities = Helper.GetPowerOutputModulesPowerCapacity(pomModules);
            return GetCountPomsAboveDiagram(powerCapacities, maxTemperature, standardVoltage);
        }

        private List<Module> GetPoms(ISolutionGraph solutionGraph, Rack rack)
        {
            // A module counts when "PowerOutputModule" is among its article group names.
            return RackHelper.GetPluggedModules(solutionGraph, rack).Where(module => ProductService.GetArticleGroupNames(module.Mlfb).Contains("PowerOutputModule")).ToList();
        }

        private static CalculationResult GetCountPomsAboveDiagram(
            IEnumerable<double> pomsPowerCapacities,
            int maxTemperature,
            bool standardVoltage)
        {
            var maximalPowerCapacityWithoutFanModule = Helper.CalculateFanPowerCapacity(maxTemperature, standardVoltage);
            // The comparison is strict: with a limit of 60 and capacities 40, 60 and 80, only the
            // 80 counts, giving 1.
            return new CalculationResult(ValueWithUnit.Create(pomsPowerCapacities.Count(modulePowerCapacity => modulePowerCapacity > maximalPowerCapacityWithoutFanModule), Unit.Number));
        }

        #endregion

        public override CurrentConsumptionInfo CalculateCurrentConsumption (Article article, ISolutionGraph solutionGraph)
        {
            // Both values are NaN and both flags are false.
            return new CurrentConsumptionInfo(double.NaN, false, double.NaN, false);
        }
    }
}

/*
 * Calculates the size, weight and current figures for a device from the rack found in its solution
 * graph and the modules plugged into that rack. A single dispatcher maps each supported value name
 * to one of four private calculations. Each calculation looks up the rack first and returns a
 * unit-typed null value when there is none. It then reads article properties through the inherited
 * product service and passes them to the shared sum helper. Detail tables are always empty, and
 * current consumption is delegated to the DC 24 V helper.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.Units;
namespace Cyravex.SelectionTool.Business.Calculation.PowerDistribution
{
    internal class CalculationServiceSentronPac : CalculationServiceBase
    {
        public CalculationServiceSentronPac(Cyravex.Business.SelectionTool.Services.IProductService productService)
            : base(productService)
        {
        }
        /// <summary>
        /// Both width value names go to the same calculation. Any value name not listed here raises
        /// CalculationServiceException instead of returning a result.
        /// </summary>
        public override CalculationResult CalculateAsResult(string valueName, Cyravex.Business.SelectionTool.Model.Device device, ISolutionGraph solutionGraph)
        {
            switch (valueName)
            {
                case "Limits.DeviceDimension.Width":
                case "Limits.DeviceDimensionModules.Width":
                    return CalculateDeviceDimensionWidth(device, solutionGraph);

                case "Limits.DeviceDimension.Height":
                    return CalculateDeviceDimensionHeight(device, solutionGraph);

                case "Limits.DeviceDimension.Depth":
                    return CalculateDeviceDimensionDepth(device, solutionGraph);

                case "Limits.Weight.Current":
                    return CalculateDeviceWeight(device, solutionGraph);

                default:
                    throw new CalculationServiceException("Calculation Panel for " + valueName +
                                                          " not possible!");
            }
        }

        private CalculationResult CalculateDeviceWeight(Cyravex.Business.SelectionTool.Model.Device device,
                                                        ISolutionGraph solutionGraph)
        {
            // Only the first rack returned is considered, and any further racks of the device are
            // ignored.
            var rack = DeviceHelper.GetRacks(solutionGraph, device, false).FirstOrDefault();
            if (null == rack)
            {
                // With no rack the result is a null value that still carries grams, so callers get
                // the unit they expect.
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Gram));
            }

            var rackWeight = ProductService.GetArticlePropertyValue(rack.Mlfb, "Weight");
            // As in the depth calculation, null entries are filtered out here. Every present plugged
            // module is passed to the product service.
            var modulesWeight = RackHelper.GetPluggedModules(solutionGraph, rack)
                .Where(article => null != article)
                .Select(article => ProductService.GetArticlePropertyValue(article.Mlfb, "Weight")).ToList();
            // The rack weight goes in front of the module weights, so the total covers the rack
            // plus every plugged module; for example, a 500 g rack with modules of 200 g and 300 g
            // gives 1000 g.
            modulesWeight.Insert(0, rackWeight);
            return CalculationHelper.CalculateTotalSumFromPropertiesInDouble(modulesWeight, Unit.Gram);
        }

        private CalculationResult CalculateDeviceDimensionDepth(Cyravex.Business.SelectionTool.Model.Device device,
                                                                ISolutionGraph solutionGraph)
        {
            var rack = DeviceHelper.GetRacks(solutionGraph, device, false).FirstOrDefault();
            if (null == rack)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Meter));
            }

            var rackDepth = ProductService.GetArticlePropertyValue(rack.Mlfb, "Depth");
            var modulesDepth =
                RackHelper.GetPluggedModules(solutionGraph, rack)
                          .Where(pluggedModule => null != pluggedModule)
                          .Select(
                              pluggedModule => ProductService.GetArticlePropertyValue(pluggedModule.Mlfb, "Depth"))
                          .ToList();

            // Depth is the rack depth plus only the deepest module, not the sum of all modules; a
            // 0.10 m rack with modules of 0.05 m and 0.07 m gives 0.17 m. DefaultIfEmpty gives Max
            // a null meter value to work on when no modules are plugged.
            return CalculationHelper.CalculateTotalSumFromPropertiesInDouble(new List<ValueWithUnit>
                {rackDepth, ValueWithUnitSequenceExtensions.Max(modulesDepth.DefaultIfEmpty(ValueWithUnit.CreateNull(Unit.Meter)))},
                Unit.Meter);
        }

        private CalculationResult CalculateDeviceDimensionHeight(Cyravex.Business.SelectionTool.Model.Device device,
                                                                 ISolutionGraph solutionGraph)
        {
            var rack = DeviceHelper.GetRacks(solutionGraph, device, false).FirstOrDefault();
            if (null == rack)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Meter));
            }
            // Height comes from the rack alone; plugged modules do not change it.
            var rackHeight = ProductService.GetArticlePropertyValue(rack.Mlfb, "Height");
            return CalculationHelper.CalculateTotalSumFromPropertiesInDouble(new List<ValueWithUnit> {rackHeight},
                Unit.Meter);
        }

        private CalculationResult CalculateDeviceDimensionWidth(Cyravex.Business.SelectionTool.Model.Device device,
                                                                ISolutionGraph solutionGraph)
        {
            var rack = DeviceHelper.GetRacks(solutionGraph, device, false).FirstOrDefault();
            if (null == rack)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Meter));
            }

            // Width also comes from the rack alone, whichever of the two width value names was
            // requested.
            var rackWidth = ProductService.GetArticlePropertyValue(rack.Mlfb, "Width");
            return CalculationHelper.CalculateTotalSumFromPropertiesInDouble(new List<ValueWithUnit> {rackWidth},
                Unit.Meter);
        }

        public override DataTable CalculateDetails(string valueName, Cyravex.Business.SelectionTool.Model.Device device,
                                                   ISolutionGraph solutionGraph)
        {
            // No detail rows are produced for any value name, so callers always get a table
            // without columns or rows.
            return new DataTable();
        }


        public override CurrentConsumptionInfo CalculateCurrentConsumption(Article article,
            ISolutionGraph solutionGraph)
        {
            // The consumption is looked up for this single article only; the solution graph is not
            // used here.
            var receptorInfo = CalculationHelperDc24V.CalculateCurrentConsumptionForSingleArticle(ProductService,
                article);

            // The figure computed for the article is converted into the normal consumption before
            // it is returned.
            return CalculationHelperDc24V.CalculateNormalFromMax(receptorInfo);
        }
    }
}

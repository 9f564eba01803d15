/*
 * Computes per-device values for operator panels: the four dimension and weight values from
 * article catalog properties, plus a DC 24 V current consumption summary and its detail table.
 * CalculateAsResult dispatches by value name to private calculators. These gather the device's
 * articles from the solution graph and look up properties through the inherited ProductService.
 * Current consumption uses modules placed directly in the device, while dimensions and weight use
 * GetArticles over the device. Per-article consumption is first computed by the 24 V helper and
 * then passed through CalculateMaxFromNormal.
 */
using System.Data;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Calculation.Panel {
    internal class CalculationServicePanel : CalculationServiceBase {
        public CalculationServicePanel(IProductService productService) : base(productService) {
        }


        public override CalculationResult CalculateAsResult(string valueName, Device device, ISolutionGraph solutionGraph) {
            switch (valueName) {
                case "Limits.DeviceDimension.Width":
                    return CalculateDeviceDimensionWidth(device, solutionGraph);
                case "Limits.DeviceDimension.Height":
                    return CalculateDeviceDimensionHeight(device, solutionGraph);
                case "Limits.DeviceDimension.Depth":
                    return CalculateDeviceDimensionDepth(device, solutionGraph);
                case "Limits.Weight.Current":
                    return CalculateDeviceWeight(device, solutionGraph);
                case "Limits.CurrentConsumption":
                    // This is the only value name besides the four limits that this service
                    // handles; unknown names fall through to the exception below.
                    return CalculateCurrentConsumptionSummary(device, solutionGraph);
                default:
                    throw new CalculationServiceException($"Calculation Panel for {valueName} not possible!");
            }
        }

        public override CurrentConsumptionInfo CalculateCurrentConsumption(Article article, ISolutionGraph solutionGraph) {
            // This takes two steps: the raw per-article result from the helper feeds
            // CalculateMaxFromNormal, and that output is what callers receive.
            var byDependency = CalculationHelperDc24V.CalculateCurrentConsumptionForSingleArticle(ProductService, article);
            return CalculationHelperDc24V.CalculateMaxFromNormal(byDependency);
        }

        private CalculationResult CalculateCurrentConsumptionSummary(Device device, ISolutionGraph solutionGraph) {
            // Modules are taken with GetArticlesDirectlyInDevice rather than the
            // GetArticles<Article> query that the dimension and weight calculators use, and the
            // sequence is handed on without being materialized.
            var modules = DeviceHelper.GetArticlesDirectlyInDevice<Module>(solutionGraph, device, false);
            return CalculationHelperDc24V.CalculateCurrentConsumptionSummary(ProductService, modules, false);
        }

        public override DataTable CalculateDetails(string valueName, Device device, ISolutionGraph solutionGraph) {
            // Only the current consumption value has a detail table, which the 24 V helper builds
            // from the graph and device; every other name gets an empty table.
            if (valueName == "Limits.CurrentConsumption") {
                return CalculationHelperDc24V.CalculateDetailedCurrentConsumptionForModuleInDevice(solutionGraph, device, ProductService);
            }
            return new DataTable();
        }

        private CalculationResult CalculateDeviceDimensionDepth(Device device, ISolutionGraph solutionGraph) {
            // ToList lets the emptiness check and the property projection share one enumeration of
            // the graph query.
            var mlfbs = DeviceHelper.GetArticles<Article>(solutionGraph, device, false).ToList();
            if (!mlfbs.Any()) {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Meter));
            }

            return CalculationHelper.CalculateDimensionInDouble(mlfbs.Select(module => ProductService.GetArticlePropertyValue(module.Mlfb, "Depth")));
        }

        private CalculationResult CalculateDeviceDimensionHeight(Device currentDevice, ISolutionGraph solutionGraph) {
            var mlfbs = DeviceHelper.GetArticles<Article>(solutionGraph, currentDevice, false).ToList();
            if (!mlfbs.Any()) {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Meter));
            }

            return CalculationHelper.CalculateDimensionInDouble(mlfbs.Select(module => ProductService.GetArticlePropertyValue(module.Mlfb, "Height")));
        }

        private CalculationResult CalculateDeviceDimensionWidth(Device currentDevice, ISolutionGraph solutionGraph) {
            var mlfbs = DeviceHelper.GetArticles<Article>(solutionGraph, currentDevice, false).ToList();
            if (!mlfbs.Any()) {
                // Width alone adds NoValueButRequested to the null meter value when the device
                // holds no articles; depth, height and weight use the single-argument constructor.
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Meter), CalculationStatus.NoValueButRequested);
            }

            return CalculationHelper.CalculateTotalSumFromPropertiesInDouble(mlfbs.Select(module => ProductService.GetArticlePropertyValue(module.Mlfb, "Width")), Unit.Meter);
        }

        private CalculationResult CalculateDeviceWeight(Device device, ISolutionGraph solutionGraph) {
            var mlfbs = DeviceHelper.GetArticles<Article>(solutionGraph, device, false).ToList();
            if (!mlfbs.Any()) {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Gram));
            }

            return CalculationHelper.CalculateTotalSumFromPropertiesInDouble(mlfbs.Select(module => ProductService.GetArticlePropertyValue(module.Mlfb, "Weight")), Unit.Gram);
        }
    }
}

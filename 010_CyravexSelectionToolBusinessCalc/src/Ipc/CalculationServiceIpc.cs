/*
 * Computes per-device values for IPC devices from the catalog properties of the articles placed in
 * a device. CalculateAsResult maps a value name to one of four private calculators. Each
 * calculator collects the device's articles from the solution graph, looks up one property per
 * article through the inherited ProductService, and hands the values to CalculationHelper. Detail
 * tables are always empty here, and current consumption is taken per article from the 24 V helper
 * without further change.
 */
using System.Data;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Calculation.Ipc {
    internal class CalculationServiceIpc : CalculationServiceBase {
        public CalculationServiceIpc(IProductService productService) : base(productService) {
        }


        private CalculationResult CalculateDeviceDimensionDepth(Device device, ISolutionGraph solutionGraph) {
            // ToList materializes the articles once, so the Any check and the later Select do not
            // run the graph query twice.
            var mlfbs = DeviceHelper.GetArticles<Article>(solutionGraph, device, false).ToList();
            // A device with no articles yields a null value in meters rather than an exception,
            // and no status argument is given.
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
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Meter));
            }

            // Unlike depth and height, width goes through CalculateTotalSumFromPropertiesInDouble
            // together with an explicit meter unit.
            return CalculationHelper.CalculateTotalSumFromPropertiesInDouble(mlfbs.Select(module => ProductService.GetArticlePropertyValue(module.Mlfb, "Width")), Unit.Meter);
        }

        private CalculationResult CalculateDeviceWeight(Device device, ISolutionGraph solutionGraph) {
            var mlfbs = DeviceHelper.GetArticles<Article>(solutionGraph, device, false).ToList();
            if (!mlfbs.Any()) {
                // An empty device reports its weight as a null value in grams, which matches the
                // unit of the non-empty path below.
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Gram));
            }

            return CalculationHelper.CalculateTotalSumFromPropertiesInDouble(mlfbs.Select(module => ProductService.GetArticlePropertyValue(module.Mlfb, "Weight")), Unit.Gram);
        }

        /// <summary>
        /// IPC devices offer no breakdown, so every value name gets a new empty table.
        /// </summary>
        public override DataTable CalculateDetails(string valueName, Device device, ISolutionGraph solutionGraph) {
            return new DataTable();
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
                default:
                    // Any other value name, including current consumption, is rejected with the
                    // name in the message.
                    throw new CalculationServiceException($"Calculation IPC for {valueName} not possible!");
            }
        }

        /// <summary>
        /// The article's consumption is returned as the helper gives it, without the
        /// CalculateMaxFromNormal step that the panel service adds.
        /// </summary>
        public override CurrentConsumptionInfo CalculateCurrentConsumption(Article article, ISolutionGraph solutionGraph) {
            return CalculationHelperDc24V.CalculateCurrentConsumptionForSingleArticle(ProductService, article);
        }
    }
}

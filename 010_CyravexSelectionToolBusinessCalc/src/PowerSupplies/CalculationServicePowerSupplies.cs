/*
 * Computes per-device values for power supplies: dimensions, weight and a separate modules width,
 * from article catalog properties fetched through the inherited ProductService. GetModules decides
 * which articles count. For SitopPsu8600 devices it drops articles of type Rack, and for all other
 * devices it drops articles whose ArticleNotForDeviceCreation property reads true. Width for
 * SitopPsu8600 devices bypasses that filter and goes to a dedicated helper. Current consumption is
 * a fixed zero result, and detail tables are always empty.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Calculation.PowerSupplies {
    internal class CalculationServicePowerSupplies : CalculationServiceBase {
        public CalculationServicePowerSupplies(IProductService productService) : base(productService) {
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
                // Of the three services here, only power supplies answer the modules width, and
                // they delegate it wholly to CalculationHelper.
                case "Limits.DeviceDimensionModules.Width":
                    return CalculateDeviceDimensionModulesWidth(device, solutionGraph);
                default:
                    throw new CalculationServiceException("Calculation PowerSupply for " + valueName + " not possible!");
            }
        }

        public override CurrentConsumptionInfo CalculateCurrentConsumption(Article article, ISolutionGraph solutionGraph) {
            // Every article gets the same zero result, whatever the article or graph.
            return new CurrentConsumptionInfo(0, true, 0, true);
        }

        public override DataTable CalculateDetails(string valueName, Device device, ISolutionGraph solutionGraph) {
            return new DataTable();
        }

        private CalculationResult CalculateDeviceDimensionDepth(Device device, ISolutionGraph solutionGraph) {
            // ToList forces the lazy filter in GetModules, so each article's property lookup runs
            // once before both Any and Select.
            var mlfbs = GetModules(solutionGraph, device).ToList();
            if (!mlfbs.Any()) {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Meter));
            }

            return CalculationHelper.CalculateDimensionInDouble(mlfbs.Select(module => ProductService.GetArticlePropertyValue(module.Mlfb, "Depth")));
        }

        private CalculationResult CalculateDeviceDimensionHeight(Device device, ISolutionGraph solutionGraph) {
            var mlfbs = GetModules(solutionGraph, device).ToList();
            if (!mlfbs.Any()) {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Meter));
            }

            return CalculationHelper.CalculateDimensionInDouble(mlfbs.Select(module => ProductService.GetArticlePropertyValue(module.Mlfb, "Height")));
        }

        private CalculationResult CalculateDeviceDimensionModulesWidth(Device device, ISolutionGraph solutionGraph) {
            return CalculationHelper.CalculateDimensionModulesWidth(device, solutionGraph, ProductService);
        }

        private CalculationResult CalculateDeviceDimensionWidth(Device device, ISolutionGraph solutionGraph) {
            // The == comparison is ordinal, so the device type id must match exactly, including
            // case, to take the 8600 path.
            if (device.DeviceTypeId == "SitopPsu8600") {
                return CalculationHelper.CalculateDeviceDimensionWidth(device, solutionGraph, ProductService);
            }

            var mlfbs = GetModules(solutionGraph, device).ToList();
            if (!mlfbs.Any()) {
                // As in the panel service, an empty width reports NoValueButRequested, unlike the
                // other empty results in this class.
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Meter), CalculationStatus.NoValueButRequested);
            }

            return CalculationHelper.CalculateTotalSumFromPropertiesInDouble(mlfbs.Select(module => ProductService.GetArticlePropertyValue(module.Mlfb, "Width")), Unit.Meter);
        }

        private CalculationResult CalculateDeviceWeight(Device device, ISolutionGraph solutionGraph) {
            // Example: a non-8600 device with three articles, one flagged
            // ArticleNotForDeviceCreation, leaves two articles whose Weight values are passed on
            // in grams.
            var modules = GetModules(solutionGraph, device).ToList();
            if (!modules.Any()) {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Gram));
            }

            return CalculationHelper.CalculateTotalSumFromPropertiesInDouble(modules.Select(module => ProductService.GetArticlePropertyValue(module.Mlfb, "Weight")), Unit.Gram);
        }

        private IEnumerable<Article> GetModules(ISolutionGraph solutionGraph, Device device) {
            var articles = DeviceHelper.GetArticles<Article>(solutionGraph, device, false);

            // The two branches are exclusive: 8600 devices keep articles flagged not for device
            // creation, and other devices keep Rack articles unless they are flagged.
            if (device.DeviceTypeId != "SitopPsu8600") {
                // Where is lazy, so the property lookup happens only when a caller enumerates the
                // result.
                articles = articles.Where(article => !IsArticleNotForDeviceCreation(article));
            } else {
                // 8600-Context
                articles = articles.Where(a => a.Type != "Rack");
            }

            return articles;
        }

        private bool IsArticleNotForDeviceCreation(Article article) {
            // The flag is read per Mlfb from the catalog and converted with AsBool; a true value
            // excludes the article in GetModules.
            return ProductService.GetArticlePropertyValue(article.Mlfb, "ArticleNotForDeviceCreation").AsBool();
        }
    }
}

/*
 * Maps a requested value name for a device to a shared calculation helper and returns either a
 * single result or a detail table. CalculateAsResult accepts seven exact value names and throws
 * CalculationServiceException for any other. CalculateDetails accepts four group names and returns
 * an empty DataTable for anything else. CalculateCurrentConsumption works on one article instead
 * of a whole device. Every path passes the ProductService from the base class together with the
 * solution graph, and the class keeps no state of its own between calls.
 */
using System.Diagnostics.CodeAnalysis;
using System.Data;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Model = Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Calculation.IoSystems
{
    [SuppressMessage("StyleCopPlus.ImportOrderingRules", "SP1202:ImportsMustBeOrderedByType", Justification = "The license header has to be on top."), SuppressMessage("StyleCopPlus.DeclarationOrderingRules", "SP2213:FixedOrderElementIsMisplaced", Justification = "The license header has to be on top.")]
    internal class CalculationServiceEt200Eco : CalculationServiceBase
    {
        /// <summary>
        /// Only forwards the product service to the base class; every calculation below reads it
        /// back through the inherited ProductService property.
        /// </summary>
        public CalculationServiceEt200Eco(IProductService productService)
            : base(productService)
        {
        }

        /// <summary>
        /// Keys are matched as exact, case-sensitive strings, so near-identical names are different
        /// requests: "Limits.DeviceDimension.Width" goes to the device width routine, while
        /// "Limits.DeviceDimensionModules.Width" goes to the module-width routine.
        /// </summary>
        public override Model.ValueObjects.CalculationResult CalculateAsResult(string valueName, Device device, ISolutionGraph solutionGraph)
        {
            switch (valueName)
            {
                case "Limits.Weight.Current":
                    return CalculateDeviceWeight(device, solutionGraph);
                case "Limits.DeviceDimension.Width":
                    return CalculateDeviceDimensionWidth(device, solutionGraph);
                case "Limits.DeviceDimension.Height":
                    return CalculateDeviceDimensionHeight(device, solutionGraph);
                case "Limits.DeviceDimension.Depth":
                    return CalculateDeviceDimensionDepth(device, solutionGraph);
                case "Limits.PowerLoss.Typic":
                    return CalculatePowerLoss(device, solutionGraph);
                case "Limits.DeviceDimensionModules.Width":
                    return CalculateDeviceDimensionModuleWidth(device, solutionGraph);
                case "Limits.CurrentConsumption":
                    // Current consumption bypasses the private wrappers and calls the DC 24 V
                    // helper directly, which takes ProductService as its first argument rather
                    // than its last.
                    return CalculationHelperDc24V.CalculateCurrentConsumptionSummaryForArticlesInRack(ProductService, solutionGraph, device);

                // An unsupported name throws rather than returning an empty result, so callers
                // must pass only the names listed above.
                default:
                    throw new CalculationServiceException("Calculation ET 200Eco for " + valueName + " not possible!");
            }
        }

        public override CurrentConsumptionInfo CalculateCurrentConsumption(Article article, ISolutionGraph solutionGraph)
        {
            // Runs in two steps: the article's consumption within its rack is computed first, and
            // that value is then passed to CalculateNormalFromMax to derive the normal figure.
            return CalculationHelperDc24V.CalculateNormalFromMax(CalculationHelperDc24V.CalculateCurrentConsumptionInRack(ProductService, solutionGraph, article));
        }

        /// <summary>
        /// Keys here are group names without the suffix that CalculateAsResult expects. For
        /// example, "Limits.Weight" selects the weight detail table, while "Limits.Weight.Current"
        /// selects the single weight value.
        /// </summary>
        public override DataTable CalculateDetails(string valueName, Device device, ISolutionGraph solutionGraph)
        {
            switch (valueName)
            {
                case "Limits.Weight":
                    return DetailedCalculationHelper.CalculateDetailedModuleWeight(device, solutionGraph, ProductService);
                case "Limits.DeviceDimension":
                    return DetailedCalculationHelper.CalculateDetailedModuleDimensions(device, solutionGraph, ProductService);
                case "Limits.PowerLoss":
                    return DetailedCalculationHelper.CalculateDetailedModulePowerLoss(device, solutionGraph, ProductService);
                case "Limits.CurrentConsumption":
                    return CalculationHelperDc24V.CalculateDetailedCurrentConsumptionForArticlesInRack(ProductService, solutionGraph, device);

                default:
                    // Unknown names yield a table with no columns, so callers cannot rely on any
                    // column layout when the name is not one of the four above.
                    return new DataTable();
            }
        }

        /// <summary>
        /// Each private wrapper forwards to CalculationHelper with ProductService appended as the
        /// last argument.
        /// </summary>
        private Model.ValueObjects.CalculationResult CalculateDeviceDimensionDepth(Device device, ISolutionGraph solutionGraph)
        {
            return CalculationHelper.CalculateDeviceDimensionDepth(device, solutionGraph, ProductService);
        }

        private Model.ValueObjects.CalculationResult CalculateDeviceDimensionHeight(Device currentDevice, ISolutionGraph solutionGraph)
        {
            return CalculationHelper.CalculateDimensionHeight(currentDevice, solutionGraph, ProductService);
        }

        private Model.ValueObjects.CalculationResult CalculateDeviceDimensionModuleWidth(Device device, ISolutionGraph solutionGraph)
        {
            return CalculationHelper.CalculateDimensionModulesWidth(device, solutionGraph, ProductService);
        }

        private Model.ValueObjects.CalculationResult CalculateDeviceDimensionWidth(Device device, ISolutionGraph solutionGraph)
        {
            return CalculationHelper.CalculateDeviceDimensionWidth(device, solutionGraph, ProductService);
        }

        /// <summary>
        /// Weight is routed to CalculateDimensionWeight, and height (above) to
        /// CalculateDimensionHeight, so the helper names do not mirror the wrapper names.
        /// </summary>
        private Model.ValueObjects.CalculationResult CalculateDeviceWeight(Device device, ISolutionGraph solutionGraph)
        {
            return CalculationHelper.CalculateDimensionWeight(device, solutionGraph, ProductService);
        }

        private Model.ValueObjects.CalculationResult CalculatePowerLoss(Device currentDevice, ISolutionGraph solutionGraph)
        {
            return CalculationHelper.CalculatePowerLoss(currentDevice, solutionGraph, ProductService);
        }
    }
}

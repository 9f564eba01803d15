/*
 * Routes value-name requests for a device to calculation helpers in the same way as the ET 200Eco
 * variant, but builds the module-dimension detail table itself. That table lists every module
 * plugged into the device's racks, with its order number, its slot and the height, width and depth
 * read from the product catalog. Each dimension cell carries its own status, so a missing catalog
 * value marks only that cell instead of dropping the row. The other single-value and detail
 * requests, and per-article current consumption, go to shared helpers that receive the inherited
 * ProductService.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Data;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Model = Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Calculation.IoSystems
{
    [SuppressMessage("StyleCopPlus.ImportOrderingRules", "SP1202:ImportsMustBeOrderedByType", Justification = "The license header has to be on top."), SuppressMessage("StyleCopPlus.DeclarationOrderingRules", "SP2213:FixedOrderElementIsMisplaced", Justification = "The license header has to be on top.")]
    internal class CalculationServiceEt200EcoPn : CalculationServiceBase
    {
        public CalculationServiceEt200EcoPn(IProductService productService)
            : base(productService)
        {
        }

        /// <summary>
        /// Produces one row per plugged module, walking racks in the order given by GetOrderedRacks
        /// and then modules in the order RackHelper returns them.
        /// </summary>
        private DataTable CalculateDetailedModuleDimensions(Device device, ISolutionGraph solutionGraph)
        {
            var racks = DetailedCalculationHelper.GetOrderedRacks(device, solutionGraph);
            // These entries are both the column headers and the column order. The values passed to
            // Rows.Add at the end of the inner loop must follow the same sequence, or values would
            // land under the wrong headers.
            var modulColumns = new[]
            {
                "Limits.OrderNumber",
                "MDC.CO.Slot",
                "Limits.DeviceDimension.Height",
                "Limits.DeviceDimensionModules.Width",
                "Limits.DeviceDimension.Depth"
            };
            var table = DetailedCalculationHelper.GetEmptyDataTableWithColumns(modulColumns.Length, modulColumns);

            foreach (var rack in racks)
            {
                foreach (var module in RackHelper.GetPluggedModules(solutionGraph, rack))
                {
                    var slotName = ArticleHelper.GetSlot(solutionGraph, module).Name;
                    // The rack name is appended only when there are several racks, so single-rack
                    // slot names stay plain. For example, slot "3" in rack "R1" becomes "3(R1)"
                    // with no space, and a rack with a null name adds nothing.
                    if (racks.Count > 1)
                    {
                        slotName += rack.Name != null ? "(" + rack.Name + ")" : string.Empty;
                    }

                    // All three properties are looked up by the module's Mlfb, and each value can
                    // come back with IsNull set.
                    var propHeight = ProductService.GetArticlePropertyValue(module.Mlfb, "Height");
                    var propWidth = ProductService.GetArticlePropertyValue(module.Mlfb, "Width");
                    var propDepth = ProductService.GetArticlePropertyValue(module.Mlfb, "Depth");

                    // The order number and slot name are wrapped as string-unit results using the
                    // constructor without a status argument.
                    var mlfbResult = new Model.ValueObjects.CalculationResult(Units.ValueWithUnit.Create(module.Mlfb, Units.Unit.String, null));
                    var slotResult = new Model.ValueObjects.CalculationResult(Units.ValueWithUnit.Create(slotName, Units.Unit.String, null));
                    // A null property yields CalculationPartlyFailed for that cell only; the row
                    // is still added, so one missing dimension does not hide the module from the
                    // table.
                    var propHeightResult = new Model.ValueObjects.CalculationResult(propHeight, propHeight.IsNull ? Model.ValueObjects.CalculationStatus.CalculationPartlyFailed : Model.ValueObjects.CalculationStatus.CalculationSuccess);
                    var propWidthResult = new Model.ValueObjects.CalculationResult(propWidth, propWidth.IsNull ? Model.ValueObjects.CalculationStatus.CalculationPartlyFailed : Model.ValueObjects.CalculationStatus.CalculationSuccess);
                    var propDepthResult = new Model.ValueObjects.CalculationResult(propDepth, propDepth.IsNull ? Model.ValueObjects.CalculationStatus.CalculationPartlyFailed : Model.ValueObjects.CalculationStatus.CalculationSuccess);
                    table.Rows.Add(mlfbResult, slotResult, propHeightResult, propWidthResult, propDepthResult);
                }
            }

            return table;
        }

        /// <summary>
        /// These wrappers forward to CalculationHelper with ProductService appended, exactly as in
        /// the ET 200Eco service.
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

        private Model.ValueObjects.CalculationResult CalculateDeviceWeight(Device device, ISolutionGraph solutionGraph)
        {
            return CalculationHelper.CalculateDimensionWeight(device, solutionGraph, ProductService);
        }

        private Model.ValueObjects.CalculationResult CalculatePowerLoss(Device currentDevice, ISolutionGraph solutionGraph)
        {
            return CalculationHelper.CalculatePowerLoss(currentDevice, solutionGraph, ProductService);
        }

        /// <summary>
        /// Only "Limits.DeviceDimension" uses the local table builder; the other three names go to
        /// the shared detail helpers, and unknown names return a column-less empty table.
        /// </summary>
        public override DataTable CalculateDetails(string valueName, Device device, ISolutionGraph solutionGraph)
        {
            switch (valueName)
            {
                case "Limits.Weight":
                    return DetailedCalculationHelper.CalculateDetailedModuleWeight(device, solutionGraph, ProductService);
                case "Limits.DeviceDimension":
                    return CalculateDetailedModuleDimensions(device, solutionGraph);
                case "Limits.PowerLoss":
                    return DetailedCalculationHelper.CalculateDetailedModulePowerLoss(device, solutionGraph, ProductService);
                case "Limits.CurrentConsumption":
                    return CalculationHelperDc24V.CalculateDetailedCurrentConsumptionForArticlesInRack(ProductService, solutionGraph, device);

                default:
                    return new DataTable();
            }
        }

        /// <summary>
        /// Accepts the same seven exact value names as the ET 200Eco service; the case order
        /// differs but does not matter for exact matches. Any other name throws, with "ET 200EcoPn"
        /// in the message.
        /// </summary>
        public override Model.ValueObjects.CalculationResult CalculateAsResult(string valueName, Device device, ISolutionGraph solutionGraph)
        {
            switch (valueName)
            {
                case "Limits.Weight.Current":
                    return CalculateDeviceWeight(device, solutionGraph);
                case "Limits.DeviceDimensionModules.Width":
                    return CalculateDeviceDimensionModuleWidth(device, solutionGraph);
                case "Limits.DeviceDimension.Width":
                    return CalculateDeviceDimensionWidth(device, solutionGraph);
                case "Limits.DeviceDimension.Height":
                    return CalculateDeviceDimensionHeight(device, solutionGraph);
                case "Limits.DeviceDimension.Depth":
                    return CalculateDeviceDimensionDepth(device, solutionGraph);
                case "Limits.PowerLoss.Typic":
                    return CalculatePowerLoss(device, solutionGraph);
                case "Limits.CurrentConsumption":
                    return CalculationHelperDc24V.CalculateCurrentConsumptionSummaryForArticlesInRack(ProductService, solutionGraph, device);

                default:
                    throw new CalculationServiceException("Calculation ET 200EcoPn for " + valueName + " not possible!");
            }
        }

        public override CurrentConsumptionInfo CalculateCurrentConsumption(Article article, ISolutionGraph solutionGraph)
        {
            // Computes the article's rack consumption first, then derives the normal value from it
            // via CalculateNormalFromMax, matching the ET 200Eco service.
            return CalculationHelperDc24V.CalculateNormalFromMax(CalculationHelperDc24V.CalculateCurrentConsumptionInRack(ProductService, solutionGraph, article));
        }
    }
}

/*
 * Colours and gates catalog items by motion performance for a given device. For each item, the
 * motion calculation rates the item's Mlfb against the device, and the rating maps to a Green,
 * Yellow or Red status with a matching tooltip key. Some ratings also disable the item and attach
 * a text id that explains why. The list passed in is changed in place and returned.
 */
using Cyravex.Business.SelectionTool.Model;
using static Cyravex.Business.SelectionTool.Model.ArticleProperties.Values;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Business.Calculation.Motion;
using System.Collections.Generic;

namespace Cyravex.SelectionTool.Business.Filters.Helper
{
    internal class FilterHelperMotion
    {
        #region constants

        /// <summary>
        /// Keys stored in ColorStatusToolTip, one per status colour.
        /// </summary>
        private const string ToolTipRed = "Motion.ToolTipRed";
        private const string ToolTipYellow = "Motion.ToolTipYellow";
        private const string ToolTipGreen = "Motion.ToolTipGreen";
        /// <summary>
        /// Text ids stored in IsEnabledTextId when an item is disabled; the first covers most
        /// blocking ratings, the second only cam disc shortfalls.
        /// </summary>
        private const string CatalogDisabledTextIdMotionIntegrated = "CatalogDisabled.Et200Pro.MotionIntegrated";
        private const string CamDiscUsageNotFulfilledDisabled = "CatalogDisabled.Et200Pro.CamDiscUsageNotFulfilledDisabled";

        #endregion

        #region methods

        /// <summary>
        /// Handels all Catalog functionality for the motion layervision graphic.
        /// </summary>
        public static List<CatalogItem> ApplyMotionFiter(List<CatalogItem> filteredCatalogItems, IProductService productService, ISolutionGraph solutionGraph, Device device)
        {

            // The calculation runs once per item, so cost grows with the list length.
            foreach (var c in filteredCatalogItems)
            {
                var performance = MotionCalculationHelper.CalculateMotionStatus(productService, device, c.Mlfb);

                // IsEnabled is never set to true here, so an item already disabled stays disabled
                // whatever its rating. Disabling happens only in the blocking Red cases and in the
                // NotIntegrated and NotSuitabled cases.
                switch (performance)
                {
                    case MotionPerformance.BetterThanExpected:
                    case MotionPerformance.Optimal:
                        c.ColorStatus = "Green";
                        c.ColorStatusToolTip = ToolTipGreen;
                        break;
                    case MotionPerformance.EqualToSpec:
                    case MotionPerformance.CpuLoad:
                        c.ColorStatus = "Yellow";
                        c.ColorStatusToolTip = ToolTipYellow;
                        break;
                    case MotionPerformance.WorstThanSpecBlockingIntegrated:
                    case MotionPerformance.Undefined:
                        c.ColorStatus = "Red";
                        c.ColorStatusToolTip = ToolTipRed;
                        c.IsEnabled = false;
                        c.IsEnabledTextId = CatalogDisabledTextIdMotionIntegrated;
                        break;
                    case MotionPerformance.WorstThanSpecCamDiscUsageNotFulfilled:
                    case MotionPerformance.CamDiscUsageNotFulFilled:
                        c.ColorStatus = "Red";
                        c.ColorStatusToolTip = ToolTipRed;
                        c.IsEnabled = false;
                        c.IsEnabledTextId = CamDiscUsageNotFulfilledDisabled;
                        break;
                    // Red but still selectable: a worse-than-spec rating or a CPU load shortfall
                    // warns without disabling the item.
                    case MotionPerformance.WorstThanSpec:
                    case MotionPerformance.CpuLoadNotFulFilled:
                        c.ColorStatus = "Red";
                        c.ColorStatusToolTip = ToolTipRed;
                        break;
                    case MotionPerformance.WorstThanSpecBlockingIntegratedWithError:
                    case MotionPerformance.CreditSystemLimitExceeded:
                        c.ColorStatus = "Red";
                        c.ColorStatusToolTip = ToolTipRed;
                        c.IsEnabled = false;
                        c.IsEnabledTextId = CatalogDisabledTextIdMotionIntegrated;
                        break;

                    // No colour is shown, yet the item is disabled; ColorStatusToolTip is not
                    // cleared here, so any earlier tooltip stays.
                    case MotionPerformance.NotIntegrated:
                    case MotionPerformance.NotSuitabled:
                        c.ColorStatus = null;
                        c.IsEnabled = false;
                        c.IsEnabledTextId = CatalogDisabledTextIdMotionIntegrated;
                        break;
                    // Any other rating clears both colour and tooltip and leaves IsEnabled and its
                    // text id unchanged.
                    default:
                        c.ColorStatus = null;
                        c.ColorStatusToolTip = null;
                        break;
                }
            }

            return filteredCatalogItems;
        }
        #endregion
    }
}

/*
 * Holds constants for printing reports: image quality and resolution, names of elements and data
 * sources in the report template, template file paths, and text ids for bookmarks and sorting.
 * Most names are built with nameof, so each value equals its constant's own name. Renaming such a
 * constant therefore changes the string the template must match.
 */
namespace Cyravex.Base.Prism.SelectionTool.Printing.Constants
{
    public static class PrintingConstants
    {
        #region constants

        public const float ImageQuality = 1f;

        public const int ImageResolution = 250;

        #endregion

        #region names of elements in the report template

        /// <summary>
        /// nameof yields the string OrderList here, and likewise for the names below.
        /// </summary>
        public const string OrderList = nameof(OrderList);

        /// <summary>
        /// The space after nameof does not change the result; the value is GraphicPrint.
        /// </summary>
        public const string GraphicPrint = nameof (GraphicPrint);

        public const string PotentialDistribution = nameof (PotentialDistribution);

        public const string SlotList = nameof (SlotList);

        public const string PinAssignment = nameof (PinAssignment);

        public const string GraphicDetails = nameof (GraphicDetails);

        public const string Limits = nameof (Limits);

        public const string LimitsDetails = nameof (LimitsDetails);

        public const string DeviceProperties = nameof(DeviceProperties);

        public const string ProjectProperties = nameof(ProjectProperties);

        public const string PotentialsData = nameof (PotentialsData);

        public const string ProjectPropertiesData = nameof(ProjectPropertiesData);

        public const string DevicePropertiesData = nameof(DevicePropertiesData);

        public const string SlotListData = nameof(SlotListData);

        public const string PinAssignmentData = nameof(PinAssignmentData);

        public const string DeviceGraphicsData = nameof(DeviceGraphicsData);

        public const string DetailedDeviceGraphicsData = nameof(DetailedDeviceGraphicsData);

        public const string LimitsData = nameof(LimitsData);

        public const string DetailsLimitsData = nameof(DetailsLimitsData);

        public const string SummarizedOrderListPriceData = nameof(SummarizedOrderListPriceData);

        public const string SummarizedOrderListData = nameof(SummarizedOrderListData);

        public const string OrderListPriceData = nameof(OrderListPriceData);

        public const string OrderListData = nameof(OrderListData);

        public const string CompareData = nameof (CompareData);

        /// <summary>
        /// This path starts with ~/ and uses forward slashes, while the other template paths are
        /// relative with backslashes.
        /// </summary>
        public const string WebTemplatePath = "~/bin/Printing/Template/Template.mrt";

        public const string CompareTemplatePath =
            @"BaseModules\Compare.Modern\Printing\Templates\CompareTemplate.mrt";

        public const string MainTemplatePath = @"Printing\Template\Template.mrt";

        public const string WlanDistanceCalculatorTemplatePath = @"Printing\Templates\WlanDistanceCalculatorTemplate.mrt";

        public const string WlanDistanceCalculatorData = nameof(WlanDistanceCalculatorData);

        public const string IpcConfiguratorData = nameof(IpcConfiguratorData);

        public const string IpcConfiguratorTemplatePath =
            @"IpcConfigurator\Printing\Templates\IpcConfiguratorTemplate.mrt";

        public const string PinAssignmentTemplatePath =
            @"Printing\Templates\PinAssignmentTemplate.mrt";

        public const string DisclaimerPrintData = nameof (DisclaimerPrintData);
        /// <summary>
        /// The one data name not built with nameof. Its value is LogoData, so renaming the constant
        /// leaves the string unchanged.
        /// </summary>
        public const string LogoPrintData = "LogoData";

        public struct TextId
        {
            #region constants

            /// <summary>
            /// DisclaimerBookmark and WarrantyBookmark hold the same text id.
            /// </summary>
            public const string DisclaimerBookmark = "Ipt.App.Information.WarrantyAndLiability.Header";

            public const string CartBookmark = "Cart";

            public const string WarrantyBookmark = "Ipt.App.Information.WarrantyAndLiability.Header";

            public const string OptimizedArticleDescription = "OptimizedArticles.Description";

            /// <summary>
            /// WithoutSorting and SortingDirectionAscending hold the plain words None and Ascending
            /// rather than dotted ids.
            /// </summary>
            public const string WithoutSorting = "None";

            public const string SortingDirectionAscending = "Ascending";

            public const string Slot = "MDC.CO.Slot";

            #endregion
        }

        #endregion
    }
}

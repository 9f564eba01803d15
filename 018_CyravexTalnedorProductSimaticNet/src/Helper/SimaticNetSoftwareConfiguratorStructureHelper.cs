/*
 * Finds the configurator's option nodes in the model by name. Main page options are found through
 * page-and-name lookups, and options inside a row are found through child lookups on a list
 * element. The names here must match those the factory uses when it builds the page and
 * initializes rows, so renaming one means changing the other.
 */
namespace Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.Helper
{
    using Cyravex.Graph;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

    /// <summary>
    /// Every member is static, although the class itself is not.
    /// </summary>
    internal class SimaticNetSoftwareConfiguratorStructureHelper
    {
        public static UserSelectionConfiguratorList GetAllSoftwareListOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetListOnPage(model, "MainPage", "AllSoftware");
        }

        public static UserSelectionConfiguratorOptionalString GetConnectionOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, "MainPage", "Connection");
        }

        /// <summary>
        /// The main page option is named "ExistingIpc".
        /// </summary>
        public static UserSelectionConfiguratorOptionalString GetExistingCpIpcOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, "MainPage", "ExistingIpc");
        }

        /// <summary>
        /// articleRow should be an ExistingProcessors row, since InitializeExistingProcessor is
        /// where this option is added.
        /// </summary>
        public static UserSelectionConfiguratorOptionalString GetExistingProcessorMlfbOption(IGraph model,
                                                                                             UserSelectionConfiguratorListElement articleRow)
        {
            return UserSelectionStructureHelper.GetChildString(model, articleRow, "ExistingProcessorMlfb");
        }

        public static UserSelectionConfiguratorList GetExistingProcessorsListOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetListOnPage(model, "MainPage", "ExistingProcessors");
        }

        /// <summary>
        /// Returns the nested software list that belongs to one processor row.
        /// </summary>
        public static UserSelectionConfiguratorList GetProcessorSoftwareListOption(IGraph model,
                                                                                   UserSelectionConfiguratorListElement articleRow)
        {
            return UserSelectionStructureHelper.GetChildList(model, articleRow, "ProcessorSoftware");
        }

        /// <summary>
        /// SoftwareChosen and SoftwareMlfb exist on rows of the Software, AllSoftware and
        /// ProcessorSoftware lists.
        /// </summary>
        public static UserSelectionConfiguratorOptionalBool GetSoftwareChosenOption(IGraph model, UserSelectionConfiguratorListElement articleRow)
        {
            return UserSelectionStructureHelper.GetChildBool(model, articleRow, "SoftwareChosen");
        }

        public static UserSelectionConfiguratorList GetSoftwareListOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetListOnPage(model, "MainPage", "Software");
        }

        public static UserSelectionConfiguratorOptionalString GetSoftwareMlfbOption(IGraph model,
                                                                                    UserSelectionConfiguratorListElement articleRow)
        {
            return UserSelectionStructureHelper.GetChildString(model, articleRow, "SoftwareMlfb");
        }

        /// <summary>
        /// SoftwareStatus is added only to ExistingProcessors rows.
        /// </summary>
        public static UserSelectionConfiguratorOptionalBool GetSoftwareStatusOption(IGraph model, UserSelectionConfiguratorListElement articleRow)
        {
            return UserSelectionStructureHelper.GetChildBool(model, articleRow, "SoftwareStatus");
        }
    }
}

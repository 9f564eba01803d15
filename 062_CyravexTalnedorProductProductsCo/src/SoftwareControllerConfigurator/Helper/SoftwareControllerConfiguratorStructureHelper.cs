/*
 * Finds the software controller configurator's options on MainPage by name. There are two bool
 * options, AssociateWithIpc and NewIpc, and four string options, including DownloadOrDvd for the
 * software. Each lookup goes through UserSelectionStructureHelper, so a name changed here must
 * also change wherever the option is created.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Talnedor.Product.ProductsConfigurator.SoftwareControllerConfigurator.Helper
{
    /// <summary>
    /// Provides access to the structure of the <see cref="SoftwareControllerConfigurator"/>.
    /// </summary>
    internal static class SoftwareControllerConfiguratorStructureHelper
    {
        /// <summary>
        /// Returns a bool option, unlike the string lookups that follow.
        /// </summary>
        public static UserSelectionConfiguratorOptionalBool GetAssociateWithIpc(IGraph model)
        {
            return UserSelectionStructureHelper.GetBoolOnPage(model, "MainPage", "AssociateWithIpc");
        }

        public static UserSelectionConfiguratorOptionalString GetCompatibleIpcOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, "MainPage", "CompatibleIpc");
        }

        public static UserSelectionConfiguratorOptionalString GetExistingIpcOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, "MainPage", "ExistingIpc");
        }

        /// <summary>
        /// IsIpcConfigurationValid is held as a string option, not a bool, so it is read with
        /// GetStringOnPage.
        /// </summary>
        public static UserSelectionConfiguratorOptionalString GetIsIpcConfigurationValidOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, "MainPage", "IsIpcConfigurationValid");
        }

        public static UserSelectionConfiguratorOptionalBool GetNewIpcOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetBoolOnPage(model, "MainPage", "NewIpc");
        }

        public static UserSelectionConfiguratorOptionalString GetSoftwareOption(IGraph model)
        {
            // Uses the same option name, DownloadOrDvd, as the open development kit configurator's
            // software option.
            return UserSelectionStructureHelper.GetStringOnPage(model, "MainPage", "DownloadOrDvd");
        }
    }
}

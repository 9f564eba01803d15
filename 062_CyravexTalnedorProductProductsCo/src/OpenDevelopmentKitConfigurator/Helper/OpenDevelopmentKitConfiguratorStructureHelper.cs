/*
 * Finds the open development kit configurator's options in a graph by page and option name.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Talnedor.Product.ProductsConfigurator.OpenDevelopmentKitConfigurator.Helper
{
    /// <summary>
    /// Provides access to the structure of the <see cref="OpenDevelopmentKitConfigurator"/>.
    /// </summary>
    internal static class OpenDevelopmentKitConfiguratorStructureHelper
    {
        /// <summary>
        /// Returns the option DownloadOrDvd on MainPage. These names must match those used by the
        /// factory when it builds the graph.
        /// </summary>
        public static UserSelectionConfiguratorOptionalString GetSoftwareOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, "MainPage", "DownloadOrDvd");
        }
    }
}

using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Context.Actions
{
    /// <summary>
    /// Triggers of the actions of the global settings page.
    /// </summary>
    internal static class GlobalSettingsActions
    {
        /// <summary>
        /// The global settings page itself: its actions also run when the page changes.
        /// </summary>
        public const string GlobalSettings = StructureNames.GlobalSettings.Name;
    }
}

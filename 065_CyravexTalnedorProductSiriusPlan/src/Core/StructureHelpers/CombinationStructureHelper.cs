/*
 * Looks up the combination page and its graph path values string option in a configurator graph by
 * passing fixed keys to the shared user-selection structure helper. The option name recurs on
 * other pages, so the page key is what tells the lookups apart.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.StructureHelpers
{
    public class CombinationStructureHelper
    {
        #region Constants

        /// <summary>
        /// PagesVisibilityWorkflow finds this page by the same key and shows it for star-triangle
        /// and turning switch feeders, and for direct ones only when preassembled is set.
        /// </summary>
        public const string CombinationKey = "Combination";

        public const string GraphPathValuesKey = "GraphPathValues";

        #endregion

        #region Public Methods and Operators

        public static UserSelectionConfiguratorOptionalString GetGraphPathValuesOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, CombinationKey, GraphPathValuesKey);
        }

        public static UserSelectionConfiguratorComposition GetPage(IGraph model)
        {
            return UserSelectionStructureHelper.GetPage(model, CombinationKey);
        }

        #endregion
    }
}

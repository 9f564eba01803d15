/*
 * Looks up the thermal overload relay page and its graph path values string option in a
 * configurator graph by passing fixed keys to the shared user-selection structure helper. The
 * option name recurs on other pages, so the page key tells the lookups apart.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.StructureHelpers
{
    public static class ThermalOverloadRelayStructureHelper
    {
        #region Constants

        /// <summary>
        /// PagesVisibilityWorkflow finds this page by the same key and shows it only while the
        /// overload relay type option holds the thermic value.
        /// </summary>
        public const string ThermalOverloadRelayKey = "ThermalOverloadRelay";

        public const string GraphPathValuesKey = "GraphPathValues";

        #endregion

        #region Public Methods and Operators

        public static UserSelectionConfiguratorOptionalString GetGraphPathValuesOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, ThermalOverloadRelayKey, GraphPathValuesKey);
        }

        public static UserSelectionConfiguratorComposition GetPage(IGraph model)
        {
            return UserSelectionStructureHelper.GetPage(model, ThermalOverloadRelayKey);
        }

        #endregion
    }
}

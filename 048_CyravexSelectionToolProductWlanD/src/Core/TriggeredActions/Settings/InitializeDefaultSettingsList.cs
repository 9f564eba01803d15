/*
 * Fills the country option with the product service's country list on the configurator trigger.
 * Before the option's available values are set, the named countries are removed and the rest is
 * sorted.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Helper;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ValueObjects;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Core.TriggeredActions.Settings
{
    /// <summary>
    ///     Initializes the settings value list on page change
    /// </summary>
    internal class InitializeDefaultSettingsList : WlanDistanceConfiguratorTriggeredAction
    {
        private readonly WlanDistanceConfiguratorMetaInfos _wlanDistanceConfiguratorMetaInfos;

        #region Constructors

        /// <summary>
        /// Creates a new instance of InitializeDefaultSettingsList.
        /// </summary>
        /// <param name="wlanDistanceConfiguratorMetaInfos">Contains the required services for the business logic.</param>
        public InitializeDefaultSettingsList(WlanDistanceConfiguratorMetaInfos wlanDistanceConfiguratorMetaInfos)
            : base(wlanDistanceConfiguratorMetaInfos)
        {
            _wlanDistanceConfiguratorMetaInfos = wlanDistanceConfiguratorMetaInfos;
        }

        #endregion

        #region Overrides of TriggeredActionBase

        /// <summary>
        /// Trigger for page change
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "WlanDistanceConfigurator";
            }
        }

        /// <summary>
        /// Execution logic after page changed
        /// </summary>
        /// <param name="model">Graph Model</param>
        /// <param name="changedOptions">Changed options list</param>
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // The country option is looked up in the graph model on each run, so it always
            // reflects the current model.
            var countryOption = WlanDistanceStructureHelper.GetCountryOption(model);

            // ToList copies the service result into a List so that RemoveAll and Sort can change
            // it in place.
            var countryList = _wlanDistanceConfiguratorMetaInfos.ProductService.GetCountryList().ToList();
            // Exact, case-sensitive string matches; any spelling the service returns differently
            // stays in the list.
            countryList.RemoveAll(country => country == "Belarus" 
                || country == "Ecuador" 
                || country == "Indonesia"
                || country == "Ivory Coast"
                || country == "Kazakhstan"
                || country == "Madagascar"
                || country == "Oman"
                || country == "Pakistan"
                || country == "Russia"
                || country == "Thailand"
                || country == "Taiwan");
            
            // List.Sort uses the default string comparer, which compares using the current
            // culture.
            countryList.Sort();
            // The base helper gets the filtered, sorted list, so the option only ever offers the
            // remaining countries.
            SetAvailableValuesAndTrySelectValue(countryOption, countryList);
        }

        #endregion
    }
}

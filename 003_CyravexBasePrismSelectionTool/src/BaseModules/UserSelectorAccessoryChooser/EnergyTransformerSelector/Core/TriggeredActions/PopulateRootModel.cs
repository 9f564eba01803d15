/*
 * Fills the first-page options with their selectable values when the EnergyTransformerSelector
 * trigger fires. Values come from three kinds of source. Some are fixed lists in ConstantLists.
 * Others are catalog queries: base units outside the Siplus group, and the distinct numeric
 * property values of all transformer articles. The connection types depend on the configurator
 * type passed to the constructor. Each string option then receives its list through
 * SetAvailableValuesAndSelectValue. The int options PrimaryCurrent and CableLength, and the result
 * option EnergyTransformerMlfb, are not populated here.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.ServiceLocation;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.UserSelectorAccessoryChooser.EnergyTransformerSelector.Core.TriggeredActions
{
    // ReSharper disable once ClassNeverInstantiated.Global
    internal class PopulateRootModel : TriggeredActionBase
    {
        /// <summary>
        /// Fixed at construction. Only the value "EnergyTransformer480VSelector" adds the
        /// ThreeInOne connection type.
        /// </summary>
        private readonly string _configuratorType;


        public PopulateRootModel(string configuratorType)
        {
            _configuratorType = configuratorType;
        }


        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "EnergyTransformerSelector";
                yield break;
            }
        }


        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            Business.SelectionTool.Services.IProductService productService = ServiceLocator.Current.GetInstance<Business.SelectionTool.Services.IProductService>();
            // ToList fetches the group once, so both property scans below work on the same article
            // list.
            var mlfbs = productService.GetArticleGroupMembers("ET200_SP", EditionsFilterMode.None, "EnergyTransformer").ToList();

            IEnumerable<string> primaryCableDiameterValues = GetDistinctPropertyValues(productService,
                mlfbs,
                "EnergyTransformerPrimaryCableDiameter");
            IEnumerable<string> measurementAccuracyValues = GetDistinctPropertyValues(productService,
                mlfbs,
                "EnergyTransformerMeasurementAccuracy");


            UserSelectionConfiguratorOptionalString baseUnitOption = model.GetStringOnPage("FirstPage", "BaseUnit");
            UserSelectionConfiguratorOptionalString enableOption = model.GetStringOnPage("FirstPage", "EnergyTransformerEnable");
            UserSelectionConfiguratorOptionalString secondaryCurrentOption = model.GetStringOnPage("FirstPage", "SecondaryCurrent");
            UserSelectionConfiguratorOptionalString connectionTypeOption = model.GetStringOnPage("FirstPage", "ConnectionType");
            UserSelectionConfiguratorOptionalString measurementAccuracyOption = model.GetStringOnPage("FirstPage", "MeasurementAccuracy");
            UserSelectionConfiguratorOptionalString secondaryCableDiameterOption = model.GetStringOnPage("FirstPage", "SecondaryCableDiameter");
            UserSelectionConfiguratorOptionalString primaryCableDiameterOption = model.GetStringOnPage("FirstPage", "PrimaryCableDiameter");

            SetAvailableValuesAndSelectValue(baseUnitOption, GetBaseUnits());
            SetAvailableValuesAndSelectValue(enableOption, ConstantLists.EnergyTransformerEnableValues);
            SetAvailableValuesAndSelectValue(secondaryCurrentOption, ConstantLists.SecondaryCurrentValues);
            SetAvailableValuesAndSelectValue(connectionTypeOption, GetConnectionTypeValues());
            SetAvailableValuesAndSelectValue(measurementAccuracyOption, measurementAccuracyValues);
            SetAvailableValuesAndSelectValue(secondaryCableDiameterOption, ConstantLists.SecondaryCableDiameterValues);
            SetAvailableValuesAndSelectValue(primaryCableDiameterOption, primaryCableDiameterValues);
        }

        private static IEnumerable<string> GetBaseUnits()
        {
            Business.SelectionTool.Services.IProductService productService = ServiceLocator.Current.GetInstance<Business.SelectionTool.Services.IProductService>();
            // Keeps base units for the energy meter that do not also belong to the "Siplus" group.
            // The filter is lazy, so the membership checks run each time the sequence is
            // enumerated.
            return productService.GetArticleGroupMembers("ET200_SP", EditionsFilterMode.None, "BaseUnitForEnergyMeter")
                .Where(mlfb => !productService.IsMemberOfArticleGroup(mlfb, "Siplus"));
        }


        /// <summary>
        /// With the 480V configurator type this yields three ids; any other type yields only
        /// OnePhase and ThreePhase.
        /// </summary>
        private IEnumerable<string> GetConnectionTypeValues()
        {
            yield return "EnergyTransformerSelector.ConnectionType.OnePhase";
            yield return "EnergyTransformerSelector.ConnectionType.ThreePhase";

            // only available for 480V energy transformer selector
            if (_configuratorType == "EnergyTransformer480VSelector")
                yield return "EnergyTransformerSelector.ConnectionType.ThreeInOne";
        }


        /// <summary>
        /// Example: article values 2.5, none, 1 and 2.5 go through Distinct to {2.5, null, 1}, then
        /// Where to {2.5, 1}, then ordering to {1, 2.5}, and finally become "1" and "2.5".
        /// Invariant formatting keeps these strings readable by ParseDouble in
        /// FilterEnergyTransformerMlfbs.
        /// </summary>
        private static IEnumerable<string> GetDistinctPropertyValues(Business.SelectionTool.Services.IProductService productService, IEnumerable<string> mlfbs, string key)
        {
            return mlfbs.Select(mlfb => EnergyTransformerCalculator.GetDoubleProperty(productService, mlfb, key))
                .Distinct()
                .Where(value => value.HasValue)
                .OrderBy(value => value)
                .Select(value => value.Value.ToString(CultureInfo.InvariantCulture));
        }


        /// <summary>
        /// Returns false for every id.
        /// </summary>
        protected override bool IsPrefered(string id) => false;
    }
}

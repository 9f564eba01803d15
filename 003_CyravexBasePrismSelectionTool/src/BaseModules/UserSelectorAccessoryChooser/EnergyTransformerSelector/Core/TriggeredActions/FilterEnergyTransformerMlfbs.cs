/*
 * Recomputes the transformer articles that fit the current first-page answers. Triggers lists
 * eight option ids: the enable answer and the seven detail options. When the enable answer is Yes,
 * Execute fetches every article in the EnergyTransformer group of ET200_SP and keeps those that
 * EnergyTransformerCalculator.IsEnergyTransformerAllowed accepts. Before the check, the string
 * answers are converted: secondary current ids become 1, 5 or null; accuracy and primary diameter
 * go through the lenient ParseDouble; secondary diameter uses strict double.Parse. The resulting
 * list goes to SetAvailableValuesAndTrySelectValue on the EnergyTransformerMlfb option.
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
    internal class FilterEnergyTransformerMlfbs : TriggeredActionBase
    {
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "EnergyTransformerEnable";
                yield return "PrimaryCurrent";
                yield return "SecondaryCurrent";
                yield return "ConnectionType";
                yield return "CableLength";
                yield return "MeasurementAccuracy";
                yield return "SecondaryCableDiameter";
                yield return "PrimaryCableDiameter";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorOptionalString enableOption = model.GetStringOnPage("FirstPage", "EnergyTransformerEnable");
            UserSelectionConfiguratorOptionalInt primaryCurrentOption = model.GetIntOnPage("FirstPage", "PrimaryCurrent");
            UserSelectionConfiguratorOptionalString secondaryCurrentOption = model.GetStringOnPage("FirstPage", "SecondaryCurrent");
            UserSelectionConfiguratorOptionalString connectionTypeOption = model.GetStringOnPage("FirstPage", "ConnectionType");
            UserSelectionConfiguratorOptionalInt cableLengthOption = model.GetIntOnPage("FirstPage", "CableLength");
            UserSelectionConfiguratorOptionalString measurementAccuracyOption = model.GetStringOnPage("FirstPage", "MeasurementAccuracy");
            UserSelectionConfiguratorOptionalString secondaryCableDiameterOption = model.GetStringOnPage("FirstPage", "SecondaryCableDiameter");
            UserSelectionConfiguratorOptionalString primaryCableDiameter = model.GetStringOnPage("FirstPage", "PrimaryCableDiameter");
            UserSelectionConfiguratorOptionalString selectionResult = model.GetStringOnPage("FirstPage", "EnergyTransformerMlfb");

            // The list stays empty when the transformer is disabled, so the result option is given
            // no choices.
            var mlfbs = new List<string>();
            if (enableOption.HasValue && enableOption.Value == "EnergyTransformerSelector.EnergyTransformerEnable.Yes")
            {
                IEnumerable<string> energyTransformerMlfbs = ServiceLocator.Current.GetInstance<Business.SelectionTool.Services.IProductService>()
                    .GetArticleGroupMembers("ET200_SP", EditionsFilterMode.None, "EnergyTransformer");
                foreach (string id in energyTransformerMlfbs)
                {
                    // Every candidate is checked against the same converted answers. Argument
                    // order must match the calculator's parameter order. An unknown secondary
                    // current id throws. A secondary diameter that is not an invariant-culture
                    // number, or is null, also throws, whereas a bad accuracy or primary diameter
                    // silently becomes 0.
                    if (EnergyTransformerCalculator.IsEnergyTransformerAllowed(id,
                            primaryCurrentOption.Value,
                            MapSecondaryCurrent(secondaryCurrentOption.Value),
                            connectionTypeOption.Value,
                            cableLengthOption.Value,
                            ParseDouble(measurementAccuracyOption.Value),
                            double.Parse(secondaryCableDiameterOption.Value, CultureInfo.InvariantCulture),
                            ParseDouble(primaryCableDiameter.Value))
                        )
                        mlfbs.Add(id);
                }
            }
            SetAvailableValuesAndTrySelectValue(selectionResult, mlfbs);
        }


        /// <summary>
        /// Returns false for every id.
        /// </summary>
        protected override bool IsPrefered(string id) => false;


        /// <summary>
        /// Maps the secondary current option ids to amperes.
        /// "EnergyTransformerSelector.SecondaryCurrent.5" gives 5, "NoMatter" gives null, and any
        /// other string throws.
        /// </summary>
        private static double? MapSecondaryCurrent(string secondaryCurrent)
        {
            switch (secondaryCurrent)
            {
                case "EnergyTransformerSelector.SecondaryCurrent.NoMatter":
                    return null;

                case "EnergyTransformerSelector.SecondaryCurrent.1":
                    return 1;

                case "EnergyTransformerSelector.SecondaryCurrent.5":
                    return 5;

                default:
                    throw new UserSelectorAccessoryChooserException("unknown secondaryCurrent");
            }
        }


        /// <summary>
        /// The TryParse success flag is ignored, so null, empty or invalid text yields 0. With
        /// NumberStyles.Any and the invariant culture, "0.5" gives 0.5 and "1,000" gives 1000.
        /// </summary>
        private double ParseDouble(string stringValue)
        {
            double.TryParse(stringValue, NumberStyles.Any, CultureInfo.InvariantCulture, out double result);
            return result;
        }
    }
}

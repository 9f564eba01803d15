/*
 * Shows or hides the transformer detail options on the first page according to the enable answer.
 * Triggers yields only the EnergyTransformerEnable id. Execute sets Visible on eight options,
 * including the result option EnergyTransformerMlfb, to the same flag. The flag is true only when
 * the enable option has a value equal to the Yes id. The options' values and available lists are
 * left untouched; only their visibility changes.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.UserSelectorAccessoryChooser.EnergyTransformerSelector.Core.TriggeredActions
{
    // ReSharper disable once ClassNeverInstantiated.Global
    internal class DisableEnergyTransformer : TriggeredActionBase
    {
        /// <summary>
        /// A single id, so this action is tied to the enable answer alone and not to the detail
        /// options it hides.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "EnergyTransformerEnable";
                yield break;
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

            // No value and any value other than the Yes id both count as disabled, so every detail
            // option is hidden in those cases.
            bool enabled = enableOption.HasValue && enableOption.Value == "EnergyTransformerSelector.EnergyTransformerEnable.Yes";
            primaryCurrentOption.Visible = enabled;
            secondaryCurrentOption.Visible = enabled;
            connectionTypeOption.Visible = enabled;
            cableLengthOption.Visible = enabled;
            measurementAccuracyOption.Visible = enabled;
            secondaryCableDiameterOption.Visible = enabled;
            primaryCableDiameter.Visible = enabled;
            selectionResult.Visible = enabled;
        }


        /// <summary>
        /// Returns false for every id.
        /// </summary>
        protected override bool IsPrefered(string id) => false;
    }
}

/*
 * When the user changes the IEEE standard, clears the chosen antenna article and antenna amount on
 * both antenna pages, so no antenna selection made under the previous standard remains.
 */
namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Core.TriggeredActions.Graphic
{
    using System.Collections.Generic;
    using System.Linq;

    using Cyravex.Graph;
    using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Helper;
    using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ValueObjects;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

    internal class ResetAntennaByIeee : WlanDistanceConfiguratorTriggeredAction
    {
        public ResetAntennaByIeee(WlanDistanceConfiguratorMetaInfos wlanDistanceConfiguratorMetaInfos) : base(wlanDistanceConfiguratorMetaInfos)
        {
        }

        /// <summary>
        /// Set to true here, whereas InitializeCables keeps the base value.
        /// </summary>
        public override bool ExecuteOnlyOnUserChange => true;

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "IeeeStandard";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var optionAntennaMlfb = WlanDistanceStructureHelper.GetAntennaMlfbOption(model, "AntennaPage1");
            // Options are changed only when they hold a value, so an empty amount option keeps its
            // AvailableValues list.
            if (optionAntennaMlfb.HasValue)
            {
                optionAntennaMlfb.ClearValue();
            }

            var optionAntennaAmount = WlanDistanceStructureHelper.GetAntennaAmountOption(model, "AntennaPage1");
            if (optionAntennaAmount.HasValue)
            {
                optionAntennaAmount.ClearValue();
                // Passing an empty sequence leaves the amount option with no choices offered.
                this.SetAvailableValuesAndTrySelectValue(optionAntennaAmount, Enumerable.Empty<string>());
            }

            // The same steps run for page 2, reusing the two local variables.
            optionAntennaMlfb = WlanDistanceStructureHelper.GetAntennaMlfbOption(model, "AntennaPage2");
            if (optionAntennaMlfb.HasValue)
            {
                optionAntennaMlfb.ClearValue();
            }

            optionAntennaAmount = WlanDistanceStructureHelper.GetAntennaAmountOption(model, "AntennaPage2");
            if (optionAntennaAmount.HasValue)
            {
                optionAntennaAmount.ClearValue();
                this.SetAvailableValuesAndTrySelectValue(optionAntennaAmount, Enumerable.Empty<string>());
            }
        }
    }
}

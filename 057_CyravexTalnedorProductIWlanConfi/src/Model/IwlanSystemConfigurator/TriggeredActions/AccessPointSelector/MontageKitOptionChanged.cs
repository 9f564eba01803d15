/*
 * Decides whether the montage kit option of the access point and client selections is shown, and
 * which kit article it offers, based on the product line of the chosen device. Execute checks
 * which side's device changed and runs SetMontageKitOption with that side's composition and device
 * option. The product line is looked up through IwlanFilterHelper with the product service.
 */
using Base;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.AccessPointSelector
{
    internal class MontageKitOptionChanged : Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions.IwlanTriggeredActionBase
    {
        #region Constructor
        public MontageKitOptionChanged(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer) { }
        #endregion

        #region IwlanTriggeredAction Members
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "AccessPoint";
                yield return "Client";
                yield return "MontageKit";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // Materialised once, so the two side checks below share one list instead of
            // enumerating the sequence twice.
            var changedOptionsList = changedOptions as IList<UserSelectionConfiguratorBusinessObject> ?? changedOptions.ToList();
            if (IwlanStructureHelper.AnyOptionIsAccessPoint(changedOptionsList))
            {
                var accessPointSelectionComposition = IwlanStructureHelper.GetAccessPointSelectionComposition(model);
                var accessPointDeviceOption = IwlanStructureHelper.GetAccessPointOption(model);

                SetMontageKitOption(model, accessPointDeviceOption, accessPointSelectionComposition);
            }

            if (IwlanStructureHelper.AnyOptionIsClient(changedOptionsList))
            {
                var clientSelectionComposition = IwlanStructureHelper.GetClientSelectionComposition(model);
                var clientDeviceOption = IwlanStructureHelper.GetClientDeviceOption(model);

                SetMontageKitOption(model, clientDeviceOption, clientSelectionComposition);
            }
        }

        /// <summary>
        /// The option is hidden by default. Four cabinet lines return hidden without touching the
        /// available values. W780 outdoor gets one kit article, and the W780 indoor and cabinet and
        /// W740 indoor and cabinet lines get another. Any other line ends hidden with an empty
        /// list. Example: a W740_Indoor device shows the option with its single article offered.
        /// </summary>
        private void SetMontageKitOption(IGraph model, UserSelectionConfiguratorOptionalString deviceOption, UserSelectionConfiguratorComposition selectionComposition)
        {
            var montageKitOption = IwlanStructureHelper.GetMontageKitOption(model, selectionComposition);
            montageKitOption.Visible = false;

            if (!deviceOption.HasValue)
            {
                return;
            }

            var productLine = IwlanFilterHelper.GetDeviceProductLine(deviceOption.Value, this.ServiceWrapper.ProductService);
            if (productLine == "W770_Cabinet" ||
                productLine == "W760_Cabinet" ||
                productLine == "W730_Cabinet" ||
                productLine == "W720_Cabinet")
            {
                // This early return skips SetAvailableValuesAndTrySelectValue, so these lines keep
                // whatever list the option had before while it is hidden.
                return;
            }

            montageKitOption.Visible = true;
            var availableValues = new List<string>();

            if (productLine == "W780_Outdoor")
            {
                availableValues.Add("6GK5798-8MG00-0AA0");
            }
            else if (productLine == "W780_Indoor" ||
                     productLine == "W780_Cabinet" ||
                     productLine == "W740_Cabinet" ||
                     productLine == "W740_Indoor")
            {
                availableValues.Add("6GK5798-8ML00-0AB3");
            }
            else
            {
                // Unknown product lines add no article, so the call below receives an empty list
                // while the option stays hidden.
                montageKitOption.Visible = false;
            }

            SetAvailableValuesAndTrySelectValue(montageKitOption, availableValues);
        }
        #endregion
    }
}

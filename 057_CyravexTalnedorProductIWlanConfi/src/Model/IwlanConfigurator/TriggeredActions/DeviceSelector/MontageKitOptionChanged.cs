/*
 * Sets the visibility and allowed values of the montage kit option from the product line of the
 * chosen device, on the "Device" and "MontageKit" triggers. Execute resolves the device page, the
 * device composition and the device option, then hands them to SetMontageKitOption. That method
 * hides the kit option and returns when no device is set or the line is one of the listed cabinet
 * lines. Otherwise it offers one kit for W780_Outdoor and another for the W780 indoor and cabinet
 * and W740 lines, and hides the option for any other line.
 */
using System.Collections.Generic;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.ViewModel;
using System.ComponentModel.Composition;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions.DeviceSelector
{
    [Export(typeof(ITriggeredAction<IwlanConfiguratorMainViewModel, UserSelectionConfiguratorBusinessObject>))]
    class MontageKitOptionChanged : IwlanTriggeredActionBase
    {
        public MontageKitOptionChanged(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer) { }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Device";
                yield return "MontageKit";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var devicePage = IwlanStructureHelper.GetDevicePage(model);
            var deviceComposition = IwlanStructureHelper.GetDeviceComposition(model, devicePage);

            var deviceOption = IwlanStructureHelper.GetDeviceOption(model, deviceComposition);
            SetMontageKitOption(model, deviceOption, deviceComposition);
        }

        private void SetMontageKitOption(IGraph model, UserSelectionConfiguratorOptionalString deviceOption, UserSelectionConfiguratorComposition selectionComposition)
        {
            var montagekitOption = IwlanStructureHelper.GetMontageKitOption(model, selectionComposition);
            // The option is hidden up front so that every early return below leaves it hidden.
            montagekitOption.Visible = false;

            if (!deviceOption.HasValue)
            {
                return;
            }
            // The product line is derived from the device article through IwlanFilterHelper and
            // the product service.
            var deviceProductLine = IwlanFilterHelper.GetDeviceProductLine(deviceOption.Value, ServiceWrapper.ProductService);
            // These cabinet lines return before the list update, so the hidden kit option keeps
            // whatever available values it had before.
            if(deviceProductLine == "W770_Cabinet" || deviceProductLine == "W760_Cabinet" || deviceProductLine == "W730_Cabinet" || deviceProductLine == "W720_Cabinet")
            {
                return;
            }
            montagekitOption.Visible = true;
            var montageKitOptionsList = new List<string>();
            if(deviceProductLine == "W780_Outdoor")
            {
                montageKitOptionsList.Add("6GK5798-8MG00-0AA0");
            }
            else if(deviceProductLine == "W780_Indoor" || deviceProductLine == "W780_Cabinet" || deviceProductLine == "W740_Cabinet" || deviceProductLine == "W740_Indoor")
            {
                montageKitOptionsList.Add("6GK5798-8ML00-0AB3");                
            }
            else
            {
                // Unlisted lines stay hidden but still reach the update below, with an empty list.
                montagekitOption.Visible = false;
            }

            // This runs both for matched lines and for the fallback. For example, W780_Outdoor
            // yields a one-entry list and an unlisted line yields an empty one.
            SetAvailableValuesAndTrySelectValue(montagekitOption, montageKitOptionsList);

        }
    }
}

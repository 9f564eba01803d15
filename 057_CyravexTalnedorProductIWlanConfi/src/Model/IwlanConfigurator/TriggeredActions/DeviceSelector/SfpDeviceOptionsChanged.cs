/*
 * Shows or hides the SFP port options of the device composition, on the "Device" and
 * "SfpPortsCount" triggers. Execute resolves the device option and its composition and passes them
 * to SetSfpPortOptions. That method hides the count, first-port and second-port options, then
 * reveals them step by step. The count appears only when the device article's PortTypeOptical
 * property reads "SFP-Steckplatz", and the port options appear only once a count is set.
 */
using System.Collections.Generic;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.ViewModel;
using System.ComponentModel.Composition;
using Cyravex.Units;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions.DeviceSelector
{
    [Export(typeof(ITriggeredAction<IwlanConfiguratorMainViewModel, UserSelectionConfiguratorBusinessObject>))]
    internal class SfpDeviceOptionsChanged : IwlanTriggeredActionBase
    {
        public SfpDeviceOptionsChanged(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer) { }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Device";
                yield return "SfpPortsCount";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var devicePage = IwlanStructureHelper.GetDevicePage(model);
            var deviceComposition = IwlanStructureHelper.GetDeviceComposition(model, devicePage);

            var deviceOption = IwlanStructureHelper.GetDeviceOption(model, deviceComposition);
            SetSfpPortOptions(model, deviceOption, deviceComposition);
        }

        private void SetSfpPortOptions(IGraph model, UserSelectionConfiguratorOptionalString accessPointOption, UserSelectionConfiguratorComposition accessPointSelectionComposition)
        {
            var sfpPortCount = IwlanStructureHelper.GetSfpPortsCountOption(model, accessPointSelectionComposition);
            var sfpPortFirst = IwlanStructureHelper.GetSfpPortFirstOption(model, accessPointSelectionComposition);
            var sfpPortSecond = IwlanStructureHelper.GetSfpPortSecondOption(model, accessPointSelectionComposition);

            // Starting hidden means that a missing device, a non-SFP device or an unset count all
            // end with every SFP option hidden.
            sfpPortFirst.Visible = false;
            sfpPortSecond.Visible = false;
            sfpPortCount.Visible = false;

            if (!accessPointOption.HasValue)
            {
                return;
            }

            var optic = ServiceWrapper.ProductService.GetArticlePropertyValue(accessPointOption.Value, "PortTypeOptical");
            // The property is turned into a string for an exact comparison; any other value leaves
            // the count option hidden.
            sfpPortCount.Visible = optic.AsString(null, false) == "SFP-Steckplatz";

            if (!sfpPortCount.Visible)
            {
                // Clearing the hidden count drops a choice left over from an earlier SFP device,
                // so that choice cannot keep the port options visible.
                sfpPortCount.ClearValue();
            }

            if (!sfpPortCount.HasValue)
            {
                return;
            }

            // A count of "1" shows only the first port. Any other value, such as "2" from the list
            // set in InitializeDeviceSelectorValues, shows both ports.
            if (sfpPortCount.Value == "1")
            {
                sfpPortFirst.Visible = true;
                sfpPortSecond.Visible = false;
            }
            else
            {
                sfpPortFirst.Visible = true;
                sfpPortSecond.Visible = true;
            }
        }
    }
}

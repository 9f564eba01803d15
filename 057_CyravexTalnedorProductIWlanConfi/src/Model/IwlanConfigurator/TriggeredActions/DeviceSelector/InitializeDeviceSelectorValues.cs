/*
 * Fills the device composition's accessory options with their allowed values; "IwlanConfigurator"
 * is its trigger name. Execute only delegates to SetAccessoryLists. That method finds the device
 * page, then the device composition on it, and feeds five options in turn: device plug, key plug,
 * SFP port count, and the first and second SFP port. Each list comes from
 * IwlanConstantLists.AccessPoint except the port count list, which is built inline.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.ViewModel;
using System.ComponentModel.Composition;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions.DeviceSelector
{
    [Export(typeof(ITriggeredAction<IwlanConfiguratorMainViewModel, UserSelectionConfiguratorBusinessObject>))]
    internal class InitializeDeviceSelectorValues : IwlanTriggeredActionBase
    {
        public InitializeDeviceSelectorValues(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer){}

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "IwlanConfigurator";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            SetAccessoryLists(model);
        }

        /// <summary>
        /// Sets the available article lists for the accessory options (device plug, key plug, SFP ports) of the device composition.
        /// </summary>
        /// <param name="model">The configurator tree model.</param>
        private void SetAccessoryLists(IGraph model)
        {
            var devicePage = IwlanStructureHelper.GetDevicePage(model);
            var deviceComposition = IwlanStructureHelper.GetDeviceComposition(model, devicePage);

            var devicePlugOption = IwlanStructureHelper.GetDevicePlugOption(model, deviceComposition);
            // The device plug uses the base class's SetAvailableValuesAndSelectValue, while the
            // other four options use the Try variant.
            SetAvailableValuesAndSelectValue(devicePlugOption, IwlanConstantLists.AccessPoint.DevicePlugList);

            var keyPlugOption = IwlanStructureHelper.GetKeyPlugOption(model, deviceComposition);
            SetAvailableValuesAndTrySelectValue(keyPlugOption, IwlanConstantLists.AccessPoint.KeyPlugListAccessPoint);

            var sfpPortsCountOption = IwlanStructureHelper.GetSfpPortsCountOption(model, deviceComposition);
            // The values "1" and "2" match the check in SfpDeviceOptionsChanged, where "1" shows
            // one port option and any other value shows both.
            SetAvailableValuesAndTrySelectValue(sfpPortsCountOption, new List<string> { "1", "2" });

            var sfpPortFirstOption = IwlanStructureHelper.GetSfpPortFirstOption(model, deviceComposition);
            // Both SFP port options get the same list, so either port can take any of the same
            // values.
            SetAvailableValuesAndTrySelectValue(sfpPortFirstOption, IwlanConstantLists.AccessPoint.SfpPortsList);

            var sfpPortSecondOption = IwlanStructureHelper.GetSfpPortSecondOption(model, deviceComposition);
            SetAvailableValuesAndTrySelectValue(sfpPortSecondOption, IwlanConstantLists.AccessPoint.SfpPortsList);
        }
    }
}

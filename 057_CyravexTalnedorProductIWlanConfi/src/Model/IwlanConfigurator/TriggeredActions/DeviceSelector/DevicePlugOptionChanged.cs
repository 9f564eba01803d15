/*
 * Recomputes the visibility of the device plug and key plug options when the device, device plug
 * or real-time selection changes. Execute finds the device page, composition and selected device
 * option. SetDevicePlugOptions then decides which plug options to show from the chosen article and
 * the real-time answer.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using System.Collections.Generic;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Units;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions.DeviceSelector
{
    internal class DevicePlugOptionChanged : IwlanTriggeredActionBase
    {
        public DevicePlugOptionChanged(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
        }

        /// <summary>
        /// These option names start Execute. The plug option is among them, so a new plug choice
        /// updates the key plug's visibility.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Device";
                yield return "DevicePlug";
                yield return "NeedRealTime";
            }
        }


        public override void Execute(Graph.IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var accessPointPage = IwlanStructureHelper.GetDevicePage(model);
            var accessPointSelectionComposition = IwlanStructureHelper.GetDeviceComposition(model, accessPointPage);
            var accessPointOption = IwlanStructureHelper.GetDeviceOption(model, accessPointSelectionComposition);
            SetDevicePlugOptions(model, accessPointOption, accessPointSelectionComposition);
        }

        private void SetDevicePlugOptions(Graph.IGraph model,
            UserSelectionConfiguratorOptionalString accessPointOption,
            UserSelectionConfiguratorComposition accessPointSelectionComposition)
        {
            var deviceOption = IwlanStructureHelper.GetDevicePlugOption(model, accessPointSelectionComposition);
            var keyOption = IwlanStructureHelper.GetKeyPlugOption(model, accessPointSelectionComposition);
            // Both options are hidden first, so they stay hidden when no device is selected.
            deviceOption.Visible = false;
            keyOption.Visible = false;
            if (!accessPointOption.HasValue)
            {
                return;
            }
            var canUseCPlug = ServiceWrapper.ProductService.GetArticlePropertyValue(accessPointOption.Value, "CanUseCPlug");
            var needRealTime = IwlanStructureHelper.GetNeedRealTimeOptionDirectSelector(model, accessPointSelectionComposition);
            // An unanswered real-time option hides the device plug. It shows only when the article
            // allows a C plug and real-time is explicitly false.
            deviceOption.Visible = canUseCPlug.AsBool() && (needRealTime.HasValue && !needRealTime.Value);
            if(!deviceOption.Visible)
            {
                // A hidden plug option is reset to None, so a stale KeyPlug value cannot keep the
                // key plug shown below.
                deviceOption.Value = "IwlanConfigurator.DeviceAccessory.DevicePlugOption.None";
            }

            // Example: real-time false, C plug allowed, KeyPlug picked, so both options show. With
            // real-time true, the device plug becomes None but the key plug still shows.
            if ((needRealTime.HasValue && needRealTime.Value) || (deviceOption.HasValue && deviceOption.Value == "IwlanConfigurator.DeviceAccessory.DevicePlugOption.KeyPlug"))
            {
                keyOption.Visible = true;
                return;
            }
            keyOption.Visible = false;

        }
    }
}

/*
 * Keeps the device plug and key plug options of the access point and client selections in step
 * with the chosen device and the real-time requirement. For each side whose device option changed,
 * Execute resolves that side's composition and device option and runs SetDevicePlugOptions. When a
 * device is chosen, it then runs SetKeyPlugOptionList. The first step derives visibility from the
 * article property CanUseCPlug and the two NeedRealTime options. The second runs after it and
 * hides and empties the key plug whenever the device cannot use a C-plug, overriding the
 * visibility just set.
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
    internal class DevicePlugOptionChanged : IwlanConfigurator.TriggeredActions.IwlanTriggeredActionBase
    {
        #region Constructor
        public DevicePlugOptionChanged(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer) { }
        #endregion

        #region IwlanTriggeredAction Members
        /// <summary>
        /// Option names this action is registered for; Execute then decides per side through
        /// AnyOptionIsAccessPoint and AnyOptionIsClient.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "AccessPoint";
                yield return "Client";
                yield return "DevicePlug";
                yield return "NeedRealTime";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // Reuses the caller's list when it already is one, otherwise materialises it once, so
            // the two helper checks below do not enumerate a deferred sequence twice.
            var changedOptionsList = changedOptions as IList<UserSelectionConfiguratorBusinessObject> ?? changedOptions.ToList();

            if (IwlanStructureHelper.AnyOptionIsAccessPoint(changedOptionsList))
            {
                var accessPointSelectionComposition = IwlanStructureHelper.GetAccessPointSelectionComposition(model);
                var accessPointDeviceOption = IwlanStructureHelper.GetAccessPointOption(model);

                SetDevicePlugOptions(model, accessPointDeviceOption, accessPointSelectionComposition);

                // Key plug cleanup runs only after visibility is set, because it may hide the key
                // plug that SetDevicePlugOptions has just shown.
                if (accessPointDeviceOption.HasValue)
                {
                    SetKeyPlugOptionList(model, accessPointSelectionComposition, accessPointDeviceOption);
                }
            }

            // The client branch is independent of the one above; when both sides changed, both are
            // updated, with the same steps applied to the client composition and client device
            // option.
            if (IwlanStructureHelper.AnyOptionIsClient(changedOptionsList))
            {
                var accessPointSelectionComposition = IwlanStructureHelper.GetClientSelectionComposition(model);
                var accessPointDeviceOption = IwlanStructureHelper.GetClientDeviceOption(model);

                SetDevicePlugOptions(model, accessPointDeviceOption, accessPointSelectionComposition);

                if (accessPointDeviceOption.HasValue)
                {
                    SetKeyPlugOptionList(model, accessPointSelectionComposition, accessPointDeviceOption);
                }
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// The device plug is shown only when the device's CanUseCPlug property is true and neither
        /// the global NeedRealTime option nor this composition's direct selector is true. The key
        /// plug is shown when real time is needed or the device plug is set to KeyPlug. Example:
        /// CanUseCPlug true, both real-time flags false and device plug KeyPlug gives both visible;
        /// setting NeedRealTime true hides the device plug, resets it to None and still shows the
        /// key plug.
        /// </summary>
        private void SetDevicePlugOptions(IGraph model, UserSelectionConfiguratorOptionalString accessPointOption, UserSelectionConfiguratorComposition accessPointSelectionComposition)
        {
            var devicePlugOption = IwlanStructureHelper.GetDevicePlugOption(model, accessPointSelectionComposition);
            var keyPlugOption = IwlanStructureHelper.GetKeyPlugOption(model, accessPointSelectionComposition);

            // Resetting both first means the early return below leaves them hidden; with no device
            // selected, their values are not touched.
            devicePlugOption.Visible = keyPlugOption.Visible = false;

            if (!accessPointOption.HasValue)
            {
                return;
            }

            var canUseCplug = this.ServiceWrapper.ProductService.GetArticlePropertyValue(accessPointOption.Value, "CanUseCPlug");

            var accessPointNeedRealTimeOption = IwlanStructureHelper.GetNeedRealTimeOption(model);
            var accessPointNeedRealTimeOptionDirectSelector = IwlanStructureHelper.GetNeedRealTimeOptionDirectSelector(model, accessPointSelectionComposition);

            devicePlugOption.Visible = canUseCplug.AsBool() && (!accessPointNeedRealTimeOption.Value) && (!accessPointNeedRealTimeOptionDirectSelector.Value);

            if (!devicePlugOption.Visible)
            {
                // A hidden device plug is forced to the None entry, so a leftover KeyPlug choice
                // cannot keep the key plug visible in the check below.
                devicePlugOption.Value = "IwlanConfigurator.DeviceAccessory.DevicePlugOption.None";
            }

            // Determine visibility of keyPlugOption    
            if (accessPointNeedRealTimeOptionDirectSelector.Value || accessPointNeedRealTimeOption.Value || (devicePlugOption.HasValue && devicePlugOption.Value == "IwlanConfigurator.DeviceAccessory.DevicePlugOption.KeyPlug"))
            {
                keyPlugOption.Visible = true;
                return;
            }

            keyPlugOption.Visible = false;
        }

        /// <summary>
        /// Runs after SetDevicePlugOptions. For a device without C-plug support it empties and
        /// hides the key plug, even when the real-time flags made it visible; devices that support
        /// it keep the visibility decided before.
        /// </summary>
        private void SetKeyPlugOptionList(IGraph model, UserSelectionConfiguratorComposition accessPointSelectionComposition, UserSelectionConfiguratorOptionalString accessPointOption)
        {
            if (!accessPointOption.HasValue)
            {
                return;
            }

            var canUseCplug = this.ServiceWrapper.ProductService.GetArticlePropertyValue(accessPointOption.Value, "CanUseCPlug");

            if (canUseCplug.AsBool())
            {
                return;
            }

            var optionKeyPlug = IwlanStructureHelper.GetKeyPlugOption(model, accessPointSelectionComposition);

            optionKeyPlug.Value = string.Empty;
            optionKeyPlug.Visible = false;
        }
        #endregion
    }
}

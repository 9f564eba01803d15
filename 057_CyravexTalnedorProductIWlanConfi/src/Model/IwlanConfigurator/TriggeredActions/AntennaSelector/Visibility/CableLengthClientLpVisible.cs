/*
 * Sets, for every antenna, the choices and visibility of the client LP cable length option.
 * Execute fetches the device option once, then hands the parent list element of each non-null
 * antenna option to SetClientLpCableLengthVisible. With no device, the option is hidden and
 * nothing else changes. Otherwise the device's antenna connection type picks the cable length
 * list, and the option is shown only for an antenna without cabinet bushing that is placed
 * outside.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions.AntennaSelector.Visibility
{
    internal class CableLengthClientLpVisible : IwlanTriggeredActionBase
    {
        public CableLengthClientLpVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Antenna";
                yield return "CabinetBushing";
                yield return "IsPlacedOutside";
                yield return "Device";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var devicePage = IwlanStructureHelper.GetDevicePage(model);
            var deviceComposition = IwlanStructureHelper.GetDeviceComposition(model, devicePage);
            var deviceOption = IwlanStructureHelper.GetDeviceOption(model, deviceComposition);
            var antennaOptions = IwlanStructureHelper.GetAllAntennaOption(model);

            // A null or empty antenna list ends the run before any option is touched, so nothing
            // is hidden even when no device is set.
            if (antennaOptions == null || !antennaOptions.Any())
            {
                return;
            }

            foreach (var option in antennaOptions)
            {
                if (option == null)
                {
                    continue;
                }

                var antennaComposition = UserSelectionConfiguratorHelper.GetParent(model, option) as UserSelectionConfiguratorListElement;

                SetClientLpCableLengthVisible(model, antennaComposition, deviceOption);
            }
        }

        private void SetClientLpCableLengthVisible(IGraph model, UserSelectionConfiguratorListElement antennaComposition, UserSelectionConfiguratorOptionalString deviceOption)
        {
            var clientBushingOption = IwlanStructureHelper.GetClientCabinetBushingOption(model, antennaComposition);
            var isPlacOutsideOption = IwlanStructureHelper.GetClientIsPlacedOutsideOption(model, antennaComposition);
            var cableLengthOption = IwlanStructureHelper.GetClientLpCableLengthOption(model, antennaComposition);

            // Hiding and returning before the lookup leaves the option's values as they were and
            // reads no connector type for an empty device.
            if (!deviceOption.HasValue)
            {
                cableLengthOption.Visible = false;
                return;
            }

            var antennaConnectorType = this.ServiceWrapper.ProductService.GetArticlePropertyValue(deviceOption.Value, "AntennaConnectionType");

            // An exact "R-SMA Connector" match gives the full CableLengths list, and any other
            // connector type gives CableLengthsWithout03.
            var cableLengths = antennaConnectorType.AsString() == "R-SMA Connector" ? IwlanConstantLists.CableLengths : IwlanConstantLists.CableLengthsWithout03;

            SetAvailableValuesAndSelectValue(cableLengthOption, cableLengths);

            // Both flags must be visible and set, so bushing false with outside true shows the
            // option. Bushing false with outside unset hides it, whereas the client antenna action
            // shows its own option in that case.
            cableLengthOption.Visible = clientBushingOption.Visible && clientBushingOption.HasValue && !clientBushingOption.Value
                                        && isPlacOutsideOption.Visible && isPlacOutsideOption.HasValue && isPlacOutsideOption.Value;
        }
    }
}

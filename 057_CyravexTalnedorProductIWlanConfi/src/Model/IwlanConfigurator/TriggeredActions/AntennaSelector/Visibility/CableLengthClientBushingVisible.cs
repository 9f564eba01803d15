/*
 * Sets, for every antenna, the choices and visibility of the client bushing cable length option.
 * Execute reads the device option from the device page once and runs
 * SetClientBushingCableLengthVisible on the parent list element of each antenna option; a null or
 * empty antenna list ends the run. With no device selected, the option is hidden and its values
 * are left untouched. Otherwise its list follows the device's antenna connection type, and it is
 * shown only when the cabinet bushing flag is visible and true.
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
    internal class CableLengthClientBushingVisible : IwlanTriggeredActionBase
    {
        public CableLengthClientBushingVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                // Besides the per-antenna flags and the device, a change of "IwlanConfigurator"
                // also reruns this action.
                yield return "IwlanConfigurator";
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

                SetClientBushingCableLengthVisible(model, antennaComposition, deviceOption);
            }
        }

        private void SetClientBushingCableLengthVisible(IGraph model, UserSelectionConfiguratorListElement antennaComposition, UserSelectionConfiguratorOptionalString deviceOption)
        {
            var clientBushingOption = IwlanStructureHelper.GetClientCabinetBushingOption(model, antennaComposition);
            var cableLengthOption = IwlanStructureHelper.GetClientBushingCableLengthOption(model, antennaComposition);

            // The device check comes first because the connector type lookup below reads the
            // device value; returning here also skips the list update.
            if (!deviceOption.HasValue)
            {
                cableLengthOption.Visible = false;
                return;
            }

            var antennaConnectorType = this.ServiceWrapper.ProductService.GetArticlePropertyValue(deviceOption.Value, "AntennaConnectionType");

            // This is the same choice as in the client antenna action: an exact "R-SMA Connector"
            // gives CableLengths, and anything else gives CableLengthsWithout03.
            var cableLengths = antennaConnectorType.AsString() == "R-SMA Connector" ? IwlanConstantLists.CableLengths : IwlanConstantLists.CableLengthsWithout03;

            SetAvailableValuesAndSelectValue(cableLengthOption, cableLengths);

            // Placed-outside is not read here: bushing true shows the option whether or not the
            // antenna is outside, while an unset or false bushing flag hides it.
            cableLengthOption.Visible = clientBushingOption.Visible && clientBushingOption.HasValue && clientBushingOption.Value;
        }
    }
}

/*
 * Sets, for every antenna, the choices and visibility of the client antenna cable length option.
 * Execute reads the device option from the device page once, then walks all antenna options and
 * hands each parent list element to SetClientAntennaCableLengthVisible. That method picks the
 * cable length list from the device article's antenna connection type. It shows the option only
 * when neither the cabinet bushing flag nor the placed-outside flag is true.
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
    internal class CableLengthClientAntennaVisible : IwlanTriggeredActionBase
    {
        public CableLengthClientAntennaVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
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
            // The device comes from the device page, not from changedOptions, so every antenna is
            // rebuilt against the current device whichever option triggered the run.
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

                SetClientAntennaCableLengthVisible(model, antennaComposition, deviceOption);
            }
        }

        private void SetClientAntennaCableLengthVisible(IGraph model, UserSelectionConfiguratorListElement antennaComposition, UserSelectionConfiguratorOptionalString deviceOption)
        {
            var clientBushingOption = IwlanStructureHelper.GetClientCabinetBushingOption(model, antennaComposition);
            var isPlacOutsideOption = IwlanStructureHelper.GetClientIsPlacedOutsideOption(model, antennaComposition);
            var antennaCableLengthOption = IwlanStructureHelper.GetClientAntennaCableLengthOption(model, antennaComposition);

            var antennaConnectorType = this.ServiceWrapper.ProductService.GetArticlePropertyValue(deviceOption.Value, "AntennaConnectionType");

            // An exact "R-SMA Connector" match picks the full CableLengths list; any other value
            // picks CableLengthsWithout03.
            var cableLengths = antennaConnectorType.AsString() == "R-SMA Connector" ? IwlanConstantLists.CableLengths : IwlanConstantLists.CableLengthsWithout03;

            // The list is set before visibility is decided, so the option holds its values even
            // when it ends up hidden.
            SetAvailableValuesAndSelectValue(antennaCableLengthOption, cableLengths);

            // Here an unset flag counts as false. With both flags visible, bushing unset and
            // outside false, the option is shown; either flag set true, or either flag hidden,
            // hides it. This is the case that the bushing and LP cable length actions do not show.
            antennaCableLengthOption.Visible = clientBushingOption.Visible && (!clientBushingOption.HasValue || !clientBushingOption.Value)
                                               && isPlacOutsideOption.Visible && (!isPlacOutsideOption.HasValue || !isPlacOutsideOption.Value);
        }
    }
}

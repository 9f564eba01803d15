/*
 * Resets the antenna options of each device whose "Device" option changed. For each such device it
 * finds the antenna elements through IwlanStructureHelper. For each antenna it hides the detail
 * options and makes them optional, defaults the count to 1 and loads the three client cable length
 * lists. A cabinet bushing or placed-outside flag that is already false also hides the cable
 * lengths tied to it. Three of the Visibility actions also list "Device" as a trigger and
 * recompute cable length visibility from the same flags.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Collections;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions.AntennaSelector
{
    internal class InitializeAntennaSelectorValues : IwlanTriggeredActionBase
    {
        public InitializeAntennaSelectorValues(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer)
        {
        }

        /// <summary>
        /// Lists "Device" only, the same name that Execute filters the changed options by.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Device";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // Only the changed "Device" options are processed, so each changed device resets only
            // its own antennas.
            changedOptions
                .OfType<UserSelectionConfiguratorOptionalString>()
                .Where(option => option.Name == "Device")
                .ForEach(device => SetAntennaValues(model, device));
        }

        private void SetAntennaValues(IGraph model, UserSelectionConfiguratorOptionalString device)
        {
            // Only the antennas found under this device are touched; antennas of other devices
            // keep their current state.
            var antennas = IwlanStructureHelper.GetAntennaElements(model, device);

            antennas.ForEach(antenna =>
            {
                // The five detail options are each hidden and made optional, so none of them stays
                // required while it cannot be seen.
                var antennaFrequencyOption = IwlanStructureHelper.GetAntennaFrequencyOption(model, antenna);
                antennaFrequencyOption.Visible = false;
                antennaFrequencyOption.IsRequired = false;

                var antennaMontageTypeOption = IwlanStructureHelper.GetAntennaMontageTypeOption(model, antenna);
                antennaMontageTypeOption.Visible = false;
                antennaMontageTypeOption.IsRequired = false;

                var antennaCharacteristicsOption = IwlanStructureHelper.GetAntennaCharacteristicsOption(model, antenna);
                antennaCharacteristicsOption.Visible = false;
                antennaCharacteristicsOption.IsRequired = false;

                var antennaMontagePlacementOption = IwlanStructureHelper.GetAntennaMontagePlacementOption(model, antenna);
                antennaMontagePlacementOption.Visible = false;
                antennaMontagePlacementOption.IsRequired = false;

                var antennaAngledOption = IwlanStructureHelper.GetAntennaAngledOption(model, antenna);
                antennaAngledOption.Visible = false;
                antennaAngledOption.IsRequired = false;

                // The antenna option itself is only hidden; its IsRequired setting is left as it
                // was.
                var antennaOption = IwlanStructureHelper.GetAntennaOption(model, antenna);
                antennaOption.Visible = false;

                // An empty count gets 1 before it is hidden, so the hidden count still carries a
                // value; an existing count such as 3 is kept as it is.
                var deviceOrAntennaCountOption = IwlanStructureHelper.GetDeviceOrAntennaCountOption(model, antenna);
                if (!deviceOrAntennaCountOption.HasValue)
                {
                    deviceOrAntennaCountOption.Value = 1;
                }
                deviceOrAntennaCountOption.Visible = false;

                // All three client cable lengths get the fixed CableLengthsWithout03 list here,
                // whatever connector type the device has.
                var cabinetBushingLpCableLengthOption = IwlanStructureHelper.GetClientCabinetBushingLpCableLengthOption(model, antenna);
                SetAvailableValuesAndTrySelectValue(cabinetBushingLpCableLengthOption, IwlanConstantLists.CableLengthsWithout03);

                var bushingAntennaCableLengthOption = IwlanStructureHelper.GetClientBushingAntennaCableLengthOption(model, antenna);
                SetAvailableValuesAndTrySelectValue(bushingAntennaCableLengthOption, IwlanConstantLists.CableLengthsWithout03);

                var lpAntennaCableLengthOption = IwlanStructureHelper.GetClientLpAntennaCableLengthOption(model, antenna);
                SetAvailableValuesAndTrySelectValue(lpAntennaCableLengthOption, IwlanConstantLists.CableLengthsWithout03);

                // Only a bushing flag that is set and false hides the bushing-antenna and
                // cabinet-bushing-LP lengths; an unset or true flag leaves their visibility
                // unchanged here.
                var cabinetBushing = IwlanStructureHelper.GetClientCabinetBushingOption(model, antenna);
                if (cabinetBushing.HasValue && !cabinetBushing.Value)
                {
                    cabinetBushing.Value = false;
                    bushingAntennaCableLengthOption.Visible = false;
                    cabinetBushingLpCableLengthOption.Visible = false;
                }

                // A placed-outside flag set to false hides the LP-antenna and cabinet-bushing-LP
                // lengths, so the cabinet-bushing-LP length ends up hidden when either flag is
                // false.
                var isPlacedOutside = IwlanStructureHelper.GetClientIsPlacedOutsideOption(model, antenna);
                if (isPlacedOutside.HasValue && !isPlacedOutside.Value)
                {
                    isPlacedOutside.Value = false;
                    lpAntennaCableLengthOption.Visible = false;
                    cabinetBushingLpCableLengthOption.Visible = false;
                }
            });
        }
    }
}

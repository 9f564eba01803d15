/*
 * Decides, for every antenna of every device, whether the antenna choice itself is shown. Execute
 * rescans all string options named "Device". For each antenna it fetches the placement,
 * characteristics, antenna, angled and frequency options, and it fetches the graph-wide rCoax
 * option once per device. An antenna is left untouched when any of its per-antenna options is
 * missing. Visibility combines the characteristic value with the visible and filled states of
 * other options, including the angled option whose visibility CharacteristicVisble in this
 * document sets.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Collections;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.OptionVisible.AntennaSelector
{
    internal class AntennaOptionVisible : IwlanTriggeredActionBase
    {
        public AntennaOptionVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
        }

        /// <inheritdoc />
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "MontagePlacement"; // Auswahl der Antenna/Adapter Montage – outdoor oder indoor,
                yield return "Characteristics"; // Auswahl der Antennencharakteristik
                yield return "Angled"; // die Antenne ist winkelbar?
            }
        }

        /// <inheritdoc />
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            model.Nodes.OfType<UserSelectionConfiguratorOptionalString>()
                .Where(option => option.Name == "Device") // get all devices
                .ForEach(device => SetCharacteristicVisibility(model, device));
        }

        private void SetCharacteristicVisibility(IGraph model, UserSelectionConfiguratorOptionalString device)
        {
            var antennas = IwlanStructureHelper.GetAntennaElements(model, device);
            // Fetched once per device, outside the antenna loop, because the lookup does not take
            // the antenna.
            var rCoaxOption = IwlanStructureHelper.GetNeedRcoaxOption(model);

            antennas.ForEach(antenna =>
            {
                var montagePlacementOption = IwlanStructureHelper.GetAntennaMontagePlacementOption(model, antenna);
                var characteristicsOption = IwlanStructureHelper.GetAntennaCharacteristicsOption(model, antenna);
                var antennaOption = IwlanStructureHelper.GetAntennaOption(model, antenna);
                var angledOption = IwlanStructureHelper.GetAntennaAngledOption(model, antenna);
                var giverMetalFillFilterOption = IwlanStructureHelper.GetAntennaMontagePlacementOption(model, antenna);
                var filterOption = IwlanStructureHelper.GetAntennaFrequencyOption(model, antenna);


                // If any option is absent, the antenna option keeps whatever visibility it had
                // before.
                if (null == characteristicsOption
                    || null == montagePlacementOption
                    || null == antennaOption
                    || null == angledOption
                    || null == giverMetalFillFilterOption
                    || null == filterOption)
                {
                    return;
                }

                // Because && binds tighter than ||, this reads as: characteristic is Directional
                // or Sector, or angled is visible and set, or the placement-based option is
                // visible and set, or (rCoax is set to true and the frequency option is set). So
                // filterOption.HasValue only gates the rCoax term. For example, a Sector
                // characteristic shows the antenna even when no frequency is chosen.
                antennaOption.Visible =
                    // IwlanConfigurator.AntennaSelector.Characteristic.Directional
                    // IwlanConfigurator.AntennaSelector.Characteristic.Sector
                    characteristicsOption.HasValue
                    && (characteristicsOption.Value == "IwlanConfigurator.AntennaSelector.Characteristic.Directional"
                        || characteristicsOption.Value == "IwlanConfigurator.AntennaSelector.Characteristic.Sector")
                    || (angledOption.Visible
                        && angledOption.HasValue)
                    || (giverMetalFillFilterOption.Visible
                        && giverMetalFillFilterOption.HasValue)
                    || (rCoaxOption.HasValue
                        && rCoaxOption.Value)
                    && filterOption.HasValue;
            });
        }
    }
}

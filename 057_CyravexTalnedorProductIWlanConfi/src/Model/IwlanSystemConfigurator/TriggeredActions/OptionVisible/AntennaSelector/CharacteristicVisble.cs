/*
 * Toggles two antenna options from the chosen montage type, for every antenna of every device.
 * Execute ignores which options changed and rescans all string options named "Device". For each
 * antenna it fetches the montage type, characteristics and angled options, and skips the antenna
 * if any of them is missing. Remote montage shows the characteristics choice; Direct montage shows
 * the angled choice.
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
    internal class CharacteristicVisble : IwlanTriggeredActionBase
    {
        public CharacteristicVisble(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
        }


        /// <inheritdoc />
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "MontageType";
            }
        }

        /// <inheritdoc />
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            model.Nodes.OfType<UserSelectionConfiguratorOptionalString>()
                .Where(option => option.Name == "Device")
                .ForEach(device => SetCharacteristicVisibility(model, device));
        }

        private void SetCharacteristicVisibility(IGraph model, UserSelectionConfiguratorOptionalString device)
        {
            var antennas = IwlanStructureHelper.GetAntennaElements(model, device);

            antennas.ForEach(antenna =>
            {
                var montageTypeOption = IwlanStructureHelper.GetAntennaMontageTypeOption(model, antenna);
                var characteristicsOption = IwlanStructureHelper.GetAntennaCharacteristicsOption(model, antenna);
                var isAngledOption = IwlanStructureHelper.GetAntennaAngledOption(model, antenna);


                // A missing option leaves both visibilities unchanged, for this antenna only.
                if (null == characteristicsOption
                    || null == montageTypeOption
                    || null == isAngledOption)
                {
                    return;
                }

                // Visible only for a visible Remote montage type; an unset or hidden montage type
                // hides it.
                characteristicsOption.Visible = montageTypeOption.HasValue
                                                && montageTypeOption.Value == "IwlanConfigurator.AntennaSelector.MontageType.Remote"
                                                && montageTypeOption.Visible;

                // The two checks compare against different values, so at most one of
                // characteristics and angled is shown per antenna. With no montage type set, both
                // are hidden.
                isAngledOption.Visible = montageTypeOption.HasValue
                                         && montageTypeOption.Value == "IwlanConfigurator.AntennaSelector.MontageType.Direct"
                                         && montageTypeOption.Visible;
            });
        }
    }
}

/*
 * Recomputes, for every antenna of every "Device" node, whether the antenna's montage-placement
 * option is shown. The result depends on that antenna's characteristics option and montage-type
 * option. Execute finds the devices, and SetMontageTypeVisibility walks each device's antenna
 * elements through IwlanStructureHelper lookups. changedOptions is not read, so every antenna is
 * re-evaluated on each run.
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
    internal class MontagePlacementVisible : IwlanTriggeredActionBase
    {
        public MontagePlacementVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Characteristics";
                yield return "MontageType";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // Matches devices by node type and the exact name "Device"; nodes of other types with
            // that name are skipped.
            model.Nodes.OfType<UserSelectionConfiguratorOptionalString>().Where(option => option.Name == "Device")
                .ForEach(device => { SetMontageTypeVisibility(model, device); });
        }

        private void SetMontageTypeVisibility(IGraph model, UserSelectionConfiguratorOptionalString device)
        {
            IwlanStructureHelper.GetAntennaElements(model, device).ForEach(antenna =>
            {
                var characteristics = IwlanStructureHelper.GetAntennaCharacteristicsOption(model, antenna);
                var placementOption = IwlanStructureHelper.GetAntennaMontagePlacementOption(model, antenna);
                var montageTypeOption = IwlanStructureHelper.GetAntennaMontageTypeOption(model, antenna);
                // Antennas lacking any of the three options are skipped and keep their current
                // visibility, instead of being forced hidden.
                if (null == placementOption || null == characteristics || null == montageTypeOption) return;
                // Visible only for an omnidirectional antenna whose montage type is set to Remote
                // and is itself visible. For example, Omnidirectional with a hidden Remote montage
                // type gives hidden, so this depends on MontageTypeVisible having run first when
                // both fire.
                placementOption.Visible =
                    characteristics.HasValue && characteristics.Value == "IwlanConfigurator.AntennaSelector.Characteristic.Omnidirectional" &&
                    montageTypeOption.HasValue && montageTypeOption.Value == "IwlanConfigurator.AntennaSelector.MontageType.Remote" && montageTypeOption.Visible;
            });
        }
    }
}

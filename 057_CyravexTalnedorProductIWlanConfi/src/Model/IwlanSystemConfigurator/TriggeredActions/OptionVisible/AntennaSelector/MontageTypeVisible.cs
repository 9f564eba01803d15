/*
 * Sets whether each antenna's montage-type option is shown, for every "Device" node, from the
 * antenna's frequency option and the single model-wide rCoax option. Execute selects the devices,
 * and SetMontageTypeVisibility applies one rule to each of a device's antennas.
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
    internal class MontageTypeVisible : IwlanTriggeredActionBase
    {
        public MontageTypeVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Frequency";
                yield return "NeedRcoax";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            model.Nodes.OfType<UserSelectionConfiguratorOptionalString>().Where(option => option.Name == "Device")
                .ForEach(device => { SetMontageTypeVisibility(model, device); });
        }

        private void SetMontageTypeVisibility(IGraph model, UserSelectionConfiguratorOptionalString device)
        {
            var antennaElements = IwlanStructureHelper.GetAntennaElements(model, device);
            // The rCoax option is looked up once per device and shared by all of its antennas. It
            // is not null-checked, so it must exist in the model.
            var rCoaxOption = IwlanStructureHelper.GetNeedRcoaxOption(model);
            antennaElements.ForEach(antenna =>
            {
                var frequencyOption = IwlanStructureHelper.GetAntennaFrequencyOption(model, antenna);
                var montageTypeOption = IwlanStructureHelper.GetAntennaMontageTypeOption(model, antenna);
                // If rCoax has no value yet, the lambda returns early and every antenna keeps its
                // previous visibility. This also happens for an antenna missing a frequency or
                // montage-type option.
                if (null == frequencyOption || null == montageTypeOption || !rCoaxOption.HasValue) return;
                // Shown once a frequency is chosen and rCoax is false. For example, frequency set
                // with rCoax true gives hidden, and frequency unset gives hidden whatever rCoax
                // holds.
                montageTypeOption.Visible = frequencyOption.HasValue && !rCoaxOption.Value;
            });
        }
    }
}

/*
 * Recomputes, for every antenna of every device, whether the antenna count option is shown.
 * Execute ignores the changed options and scans the whole graph for string options named "Device",
 * then walks each device's antenna elements. The count option becomes visible only when the
 * antenna option is both visible and filled.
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
    internal class AntennaCountVisible : IwlanTriggeredActionBase
    {
        public AntennaCountVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
        }

        /// <inheritdoc />
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Antenna";
                yield return "Characteristics";
            }
        }

        /// <inheritdoc />
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // Every matching device is re-evaluated on each run, so the result does not depend on
            // which option changed.
            model.Nodes.OfType<UserSelectionConfiguratorOptionalString>()
                .Where(option => option.Name == "Device")
                .ForEach(device => SetCharacteristicVisibility(model, device));
        }

        private void SetCharacteristicVisibility(IGraph model, UserSelectionConfiguratorOptionalString device)
        {
            var antennas = IwlanStructureHelper.GetAntennaElements(model, device);

            antennas.ForEach(antenna =>
            {
                var antennaOption = IwlanStructureHelper.GetAntennaOption(model, antenna);
                var antennaCountOption = IwlanStructureHelper.GetDeviceOrAntennaCountOption(model, antenna);

                // Antennas without a count option are skipped; the return only ends this antenna's
                // pass through the lambda.
                if (null == antennaCountOption)
                {
                    return;
                }

                // Example: an antenna that has a value but whose option is hidden gives false &&
                // true, so the count is hidden as well; an unset antenna also hides it.
                antennaCountOption.Visible = antennaOption.Visible && antennaOption.HasValue;
            });
        }
    }
}

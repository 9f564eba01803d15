/*
 * Propagates a cabinet bushing choice from one antenna to the other antennas of each device;
 * "Antenna" is the only trigger name it reports. Execute gets all antenna options and picks the
 * first one whose parent composition has a cabinet bushing option with a value. That parent
 * composition becomes the source. For each "Device" option in the graph, SetAntennaValues walks
 * that device's antenna elements. It copies the source's accessory values into each other antenna
 * whose antenna option is set and whose article's AntennaConnectionDesign is not "male". Nothing
 * changes when no antenna option exists or none has a filled cabinet bushing.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Collections;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.ViewModel;
using System.ComponentModel.Composition;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions.AntennaSelector
{
    [Export(typeof(ITriggeredAction<IwlanConfiguratorMainViewModel, UserSelectionConfiguratorBusinessObject>))]
    internal class CabinetBushingChanged : IwlanTriggeredActionBase
    {

        public CabinetBushingChanged(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer) { }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Antenna";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {

            var filledAntennaBushing = IwlanStructureHelper.GetAllAntennaOption(model);
            // A null or empty result means no antennas exist, so there is nothing to copy from.
            if (filledAntennaBushing == null || !filledAntennaBushing.Any())
            {
                return;
            }

            // The first match wins: when several antennas have a bushing set, only the earliest in
            // the helper's enumeration order becomes the source.
            var filledOption = filledAntennaBushing.FirstOrDefault(option =>
            {
                var clientComposition = UserSelectionConfiguratorHelper.GetParent(model, option) as UserSelectionConfiguratorComposition;
                var cabinetBushingOption = IwlanStructureHelper.GetClientCabinetBushingOption(model, clientComposition);
                return cabinetBushingOption.HasValue;

            });
            if (null == filledOption || !filledOption.HasValue)
            {
                return;
            }
            // The parent composition is what gets handed on, because SetAntennaValues compares
            // tree ids and copies values at composition level.
            var composition = UserSelectionConfiguratorHelper.GetParent(model, filledOption) as UserSelectionConfiguratorComposition;

            // Every node named "Device" is processed, so the antennas of all devices are aligned
            // with the same source composition.
            model.Nodes.OfType<UserSelectionConfiguratorOptionalString>()
                   .Where(option => option.Name == "Device")
                   .ForEach(device =>
                   {
                       SetAntennaValues(model, device, composition);
                   });

        }

        /// <summary>
        /// Sets the antenna accessory values of the other antennas fitting to the cabinet bushing.
        /// </summary>
        /// <param name="model">The configurator tree model.</param>
        /// <param name="device">The selected device option.</param>
        /// <param name="filledOption">The composition holding the filled option.</param>
        private void SetAntennaValues(IGraph model, UserSelectionConfiguratorOptionalString device, UserSelectionConfiguratorComposition filledOption)
        {
            var antennaElements = IwlanStructureHelper.GetAntennaElements(model, device);
            antennaElements.ForEach(antenna =>
            {
                // This skips the source antenna itself so its own values are not overwritten.
                if (filledOption.TreeId == antenna.TreeId)
                {
                    return;
                }

                var selectedCabinetBushing = IwlanStructureHelper.GetAntennaOption(model, antenna);

                if (!selectedCabinetBushing.HasValue)
                {
                    return;
                }
                var antennaConnectionDesign = ServiceWrapper.ProductService.GetArticlePropertyValue(selectedCabinetBushing.Value, "AntennaConnectionDesign").AsString(null, false);
                // Antennas whose selected article reports a male connection design keep their own
                // accessories; any other string, including null, lets the copy go ahead.
                if(antennaConnectionDesign == "male")
                {
                    return;
                }

                IwlanStructureHelper.SetAntennaAccessoryValues(model, antenna, model, filledOption);
            });
        }
    }
}

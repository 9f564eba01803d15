/*
 * Walks every antenna list in the model after an antenna list or antenna changes, stepping through
 * its elements in display order. It tracks which slots are still covered by an earlier
 * multi-connection antenna and whether the first free carrier slot was left empty.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions
{
    internal class AntennaEnable : IwlanTriggeredActionBase
    {
		public AntennaEnable(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "AntennaList";
                yield return "Antenna";
            }
        }
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var lists = model.Nodes.Where(node => node.Name == "AntennaList").Cast<UserSelectionConfiguratorList>();
            foreach (var list in lists)
            {
                var antennaElements = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, list).ToList();

                // Counts how many elements, including the current one, are still covered by the
                // last selected antenna. An antenna with AntennaConnectionsCount 2 sets it to 2,
                // and the decrement leaves 1, so only the next element is treated as covered.
                var skippedCount = 0;
                var carrierForced = false;
                foreach (var antennaElement in antennaElements)
                {
                    var antennaOption = IwlanStructureHelper.GetAntennaOption(model, antennaElement);

                    // An element counts as the first carrier antenna only if no earlier antenna
                    // covers it and no empty first slot has been seen yet. Once that slot is found
                    // empty, carrierForced stays true for the rest of the list.
                    var isFirstCarrierAntenna = skippedCount == 0 && !carrierForced;
                    carrierForced = carrierForced || (isFirstCarrierAntenna && !antennaOption.HasValue);

                    if (antennaOption.HasValue)
                        skippedCount = ServiceWrapper.ProductService.GetPropertyValueById(antennaOption.Value, "AntennaConnectionsCount", false).AsInt();

                    if (skippedCount > 0)
                        skippedCount--;
                }
            }
        }
    }
}

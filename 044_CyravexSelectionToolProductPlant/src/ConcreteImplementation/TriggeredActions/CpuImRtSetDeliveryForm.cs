/*
 * Offers the same two delivery-form keys on the runtime option "SelectedDeliveryForm" of every
 * inside and outside IM, and then on the one under the "CpuIm" page. Every option receives an
 * identical list, and the base helper applies both the list and the selection.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Graph;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    internal class CpuImRtSetDeliveryForm : TriggeredAction
    {
        public CpuImRtSetDeliveryForm(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return StructureHelper.NodeNames.Units;
                yield return StructureHelper.NodeNames.EqualIms;
                yield return StructureHelper.NodeNames.EqualOutsideIms;
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var availableValues = new List<string>
            {
                "RuntimeOption_LieferformColStandard",
                "RuntimeOption_LieferformDownload"
            };
            var page = UserSelectionStructureHelper.GetPage(model, "CpuIm");
            // ToList copies the inside pairs into a List so that AddRange can append the outside
            // ones; inside IMs are processed first.
            var unitImPairs = StructureHelper.GetUnitImPairsInside(model).ToList();
            unitImPairs.AddRange(StructureHelper.GetUnitImPairsOutside(model));
            foreach (var unitImPair in unitImPairs)
            {
                var im = unitImPair.Im;
                // The cast throws InvalidCastException if the option found is not an optional
                // string.
                var deliveryFormOption = (UserSelectionConfiguratorOptionalString) StructureHelper.GetRuntimeOptionOptionOfParent(model, im, "SelectedDeliveryForm");
                SetAvailableValuesAndSelectValue(deliveryFormOption, availableValues);
            }
            var pageDeliveryOption = (UserSelectionConfiguratorOptionalString) StructureHelper.GetRuntimeOptionOptionOfParent(model, page, "SelectedDeliveryForm");
            SetAvailableValuesAndSelectValue(pageDeliveryOption, availableValues);
        }
    }
}

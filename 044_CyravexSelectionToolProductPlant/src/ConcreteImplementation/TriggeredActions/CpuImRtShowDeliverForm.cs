/*
 * Controls when the delivery form option is shown, both for each unit/IM pair and for the local
 * CPU page. The inside and outside pairs are merged into one list and handled the same way, and
 * the page-level options are checked afterwards. For each parent, the OPC UA, ProDiag and Energy
 * Suite options and the delivery form are looked up by name under that parent. The form is shown
 * when at least one of the three is set and true. An option without a value counts as not
 * selected. Each parent is evaluated on its own, so the order of the list does not change the
 * outcome.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.SelectionTool.Product.PlantConfigurator.ValueObjects;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    internal class CpuImRtShowDeliverForm : TriggeredAction
    {
        public CpuImRtShowDeliverForm(ServiceWrapper serviceWrapper) : base(serviceWrapper) {}

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "OpcUaOption";
                yield return "EnergySuiteOption";
                yield return "ProDiagOption";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var cpuPageComposition = UserSelectionStructureHelper.GetPage(model, "CpuIm");
            // Materialised with ToList so that the outside pairs can be appended and both groups
            // iterated in one loop.
            var unitImPairs = StructureHelper.GetUnitImPairsInside(model).ToList();
            var outsideCpuImPairs = StructureHelper.GetUnitImPairsOutside(model);
            unitImPairs.AddRange(outsideCpuImPairs);

            foreach (var unitImPair in unitImPairs)
            {
                var im = unitImPair.Im;
                // The runtime options belong to the IM of the pair rather than to the unit, so
                // they are looked up with the IM as parent.
                var opcUa = StructureHelper.GetRuntimeOptionOptionOfParent(model, im, "OpcUaOption") as UserSelectionConfiguratorOptionalBool;
                var proDiag = StructureHelper.GetRuntimeOptionOptionOfParent(model, im, "ProDiagOption") as UserSelectionConfiguratorOptionalBool;
                var energySuite = StructureHelper.GetRuntimeOptionOptionOfParent(model, im, "EnergySuiteOption") as UserSelectionConfiguratorOptionalBool;
                var runtimeForm = StructureHelper.GetRuntimeOptionOptionOfParent(model, im, "SelectedDeliveryForm") as UserSelectionConfiguratorOptionalString;
                // Example: OPC UA unset, ProDiag false and Energy Suite true shows the form; all
                // unset hides it.
                if ((opcUa.HasValue && opcUa.Value) ||
                    (proDiag.HasValue && proDiag.Value) ||
                    (energySuite.HasValue && energySuite.Value))
                {
                    runtimeForm.Visible = true;
                }
                else
                {
                    runtimeForm.Visible = false;
                }
            }
            //handle local one without im
            var opcUaLocal = StructureHelper.GetRuntimeOptionOptionOfParent(model, cpuPageComposition, "OpcUaOption") as UserSelectionConfiguratorOptionalBool;
            var proDiagLocal = StructureHelper.GetRuntimeOptionOptionOfParent(model, cpuPageComposition, "ProDiagOption") as UserSelectionConfiguratorOptionalBool;
            var energySuiteLocal = StructureHelper.GetRuntimeOptionOptionOfParent(model, cpuPageComposition, "EnergySuiteOption") as UserSelectionConfiguratorOptionalBool;
            var runtimeFormLocal = StructureHelper.GetRuntimeOptionOptionOfParent(model, cpuPageComposition, "SelectedDeliveryForm") as UserSelectionConfiguratorOptionalString;
            if ((opcUaLocal.HasValue && opcUaLocal.Value) ||
                (proDiagLocal.HasValue && proDiagLocal.Value) ||
                (energySuiteLocal.HasValue && energySuiteLocal.Value))
            {
                runtimeFormLocal.Visible = true;
            }
            else
            {
                runtimeFormLocal.Visible = false;
            }
        }
    }
}

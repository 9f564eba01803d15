/*
 * Row layout for ET200_S devices. It matches the default layout except that the 1L block shows
 * only the per-module current, with no sum row. GetCircuits lists the rows and GetCellData fills
 * each cell by the row's header text id, while network grouping and error states come from
 * DetailsLayout.
 */
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails.Controls;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails.ViewModels;
using Cyravex.Base.Locale;
using Cyravex.ServiceLocation;
using System.Collections.Generic;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails.Specific
{
    internal class LayoutEt200S : DetailsLayout
    {
        public LayoutEt200S(Cyravex.Business.SelectionTool.Model.ISolutionGraph graph, Cyravex.Business.SelectionTool.Model.Device device, IEnumerable<ModuleColumn> modules) : base(graph, device, modules) {}

        /// <summary>
        /// Returns null for a hidden cell or for any unknown header id. That includes Sum1L, since
        /// this layout never creates that row.
        /// </summary>
        public override object GetCellData(CircuitRowViewModel row, ModuleColumn module)
        {
            switch (row.HeaderTextId)
            {
                case "InfeedSettingsPopup.Current1L":
                    return module.IsSuppliedBy1L ? module.Current1LText : null;
                case "InfeedSettingsPopup.Infeed2L":
                    return module.ShowInfeed2L ? module.InfeedSelection : null;
                case "InfeedSettingsPopup.Current2L":
                    return module.ShowCurrent2L ? module.LoadCurrent : null;
                case "InfeedSettingsPopup.Sum2L":
                    // The sum is shown only on modules with infeed selected, which are the heads
                    // of the 2L segments built in DetailsLayout.
                    return module.InfeedSelection.Value ? module.ModifiedLoadCurrentSum : null;
                default:
                    return null;
            }
        }

        /// <summary>
        /// An iterator yielding the 1L block with one row and the 2L block with three. The view
        /// models are rebuilt on each enumeration, so callers that need stable instances must
        /// materialize the result once.
        /// </summary>
        public override IEnumerable<ICircuit> GetCircuits()
        {
            var circuit1LHeaders = new List<CircuitRowViewModel>();
            circuit1LHeaders.Add(new CircuitRowViewModel(Circuits.Circuit1L, "InfeedSettingsPopup.Current1L"));

            yield return new CircuitViewModel(Circuits.Circuit1L, "InfeedSettingsPopup.Header1L", "InfeedSettingsPopup.Block1LInfo", circuit1LHeaders);

            var circuit2LHeaders = new List<CircuitRowViewModel>();
            circuit2LHeaders.Add(new CircuitRowViewModel(Circuits.Circuit2L, "InfeedSettingsPopup.Infeed2L", "InfeedSettingsPopup.Infeed2LInfo"));
            circuit2LHeaders.Add(new CircuitRowViewModel(Circuits.Circuit2L, "InfeedSettingsPopup.Current2L"));
            circuit2LHeaders.Add(new CircuitRowViewModel(Circuits.Circuit2L, "InfeedSettingsPopup.Sum2L", "InfeedSettingsPopup.Sum2LInfo"));

            yield return new CircuitViewModel(Circuits.Circuit2L, "InfeedSettingsPopup.Header2L", null, circuit2LHeaders);
        }
    }
}

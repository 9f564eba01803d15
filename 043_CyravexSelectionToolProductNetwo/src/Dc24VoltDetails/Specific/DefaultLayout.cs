/*
 * Supplies the table layout for devices whose type has no dedicated layout. GetCircuits declares
 * which rows appear under the 1L and 2L headers, and GetCellData fills each row/module cell by
 * matching the row's header text id. Network grouping and error states come unchanged from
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
    internal class DefaultLayout : DetailsLayout
    {
        public DefaultLayout(Cyravex.Business.SelectionTool.Model.ISolutionGraph graph, Cyravex.Business.SelectionTool.Model.Device device, IEnumerable<ModuleColumn> modules) : base(graph, device, modules) {}

        /// <summary>
        /// Returns the cell value for a row and module, or null when the module's flag says the
        /// cell stays empty. Rows with an unknown header text id are always empty, so a row added
        /// in GetCircuits needs a matching case here.
        /// </summary>
        public override object GetCellData(CircuitRowViewModel row, ModuleColumn module)
        {
            switch (row.HeaderTextId)
            {
                case "InfeedSettingsPopup.Current1L":
                    return module.IsSuppliedBy1L ? module.Current1LText : null;
                case "InfeedSettingsPopup.Sum1L":
                    return module.ShowSum1L ? module.Sum1LText : null;
                case "InfeedSettingsPopup.Infeed2L":
                    return module.ShowInfeed2L ? module.InfeedSelection : null;
                case "InfeedSettingsPopup.Current2L":
                    return module.ShowCurrent2L ? module.LoadCurrent : null;
                case "InfeedSettingsPopup.Sum2L":
                    // The 2L sum appears only on modules whose infeed selection is on, which are
                    // the same modules DetailsLayout treats as the heads of 2L segments.
                    return module.InfeedSelection.Value ? module.ModifiedLoadCurrentSum : null;
                default:
                    return null;
            }
        }

        /// <summary>
        /// As an iterator, each enumeration builds fresh row and circuit view models. The 1L block
        /// has two rows and the 2L block three, and the 2L header carries no info text.
        /// </summary>
        public override IEnumerable<ICircuit> GetCircuits()
        {
            var circuit1LHeaders = new List<CircuitRowViewModel>();
            circuit1LHeaders.Add(new CircuitRowViewModel(Circuits.Circuit1L, "InfeedSettingsPopup.Current1L"));
            circuit1LHeaders.Add(new CircuitRowViewModel(Circuits.Circuit1L, "InfeedSettingsPopup.Sum1L"));

            yield return new CircuitViewModel(Circuits.Circuit1L, "InfeedSettingsPopup.Header1L", "InfeedSettingsPopup.Block1LInfo", circuit1LHeaders);

            var circuit2LHeaders = new List<CircuitRowViewModel>();
            circuit2LHeaders.Add(new CircuitRowViewModel(Circuits.Circuit2L, "InfeedSettingsPopup.Infeed2L", "InfeedSettingsPopup.Infeed2LInfo"));
            circuit2LHeaders.Add(new CircuitRowViewModel(Circuits.Circuit2L, "InfeedSettingsPopup.Current2L"));
            circuit2LHeaders.Add(new CircuitRowViewModel(Circuits.Circuit2L, "InfeedSettingsPopup.Sum2L", "InfeedSettingsPopup.Sum2LInfo"));

            yield return new CircuitViewModel(Circuits.Circuit2L, "InfeedSettingsPopup.Header2L", null, circuit2LHeaders);
        }
    }
}

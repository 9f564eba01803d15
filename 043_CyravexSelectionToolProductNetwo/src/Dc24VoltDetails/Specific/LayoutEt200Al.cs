/*
 * Column layout for the infeed settings details of the CircuitEt200Al circuit: one circuit of four
 * rows covering own consumption, infeed selection, load current and sum. GetCellData maps each
 * row's header text id to a value from the module column and returns null where the module's flags
 * hide that cell.
 */
using System.Collections.Generic;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails.Controls;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails.ViewModels;
using Cyravex.Collections;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails.Specific
{
  internal class LayoutEt200Al : DetailsLayout
  {
    public LayoutEt200Al(ISolutionGraph graph, Device device, IEnumerable<ModuleColumn> modules)
      : base(graph, device, modules)
    {
    }

    public override object GetCellData(CircuitRowViewModel row, ModuleColumn module)
    {
      // Rows are matched by header text id, so these ids must stay identical to those built in
      // GetCircuits; an unmatched id gives an empty cell.
      switch (row.HeaderTextId)
      {
        case "InfeedSettingsPopup.PrivateConsumption2L":
          if (!module.IsSuppliedBy2L)
            return null;
          // The own-consumption row shows the module's 1L current text, and only for modules
          // supplied by 2L.
          return module.Current1LText;

        case "InfeedSettingsPopup.Infeed2L":
          if (module.ShowInfeed2L)
            return module.InfeedSelection;
          return null;

        case "InfeedSettingsPopup.Current2L":
          if (module.ShowCurrent2L)
            return module.LoadCurrent;
          return null;

        case "InfeedSettingsPopup.Sum2L":
          // The sum is shown only when the module's infeed selection value is true.
          if (module.InfeedSelection.Value)
            return module.ModifiedLoadCurrentSum;
          return null;

        default:
          return null;
      }
    }

    /// <summary>
    /// An iterator: the rows are rebuilt each time the result is enumerated, and it yields a single
    /// circuit.
    /// </summary>
    public override IEnumerable<ICircuit> GetCircuits()
    {
      List<CircuitRowViewModel> circuitRows = new List<CircuitRowViewModel>();
      circuitRows.Add(new CircuitRowViewModel(Circuits.CircuitEt200Al, "InfeedSettingsPopup.PrivateConsumption2L"));
      circuitRows.Add(new CircuitRowViewModel(Circuits.CircuitEt200Al, "InfeedSettingsPopup.Infeed2L", "InfeedSettingsPopup.Infeed2LInfo"));
      circuitRows.Add(new CircuitRowViewModel(Circuits.CircuitEt200Al, "InfeedSettingsPopup.Current2L"));
      circuitRows.Add(new CircuitRowViewModel(Circuits.CircuitEt200Al, "InfeedSettingsPopup.Sum2L", "InfeedSettingsPopup.Sum2LInfo"));
      yield return new CircuitViewModel(Circuits.CircuitEt200Al, "InfeedSettingsPopup.TotalSumHeader.ET200_AL", "InfeedSettingsPopup.TotalSumInfo.ET200_AL", circuitRows);
    }
  }
}

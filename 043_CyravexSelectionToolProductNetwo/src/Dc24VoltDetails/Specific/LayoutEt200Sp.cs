/*
 * Column layout for a device whose modules may mix AL and non-AL articles. It offers a 1L circuit
 * and a 2L circuit, plus the AL circuit when any AL module is plugged. Standard circuit rows with
 * AL modules go to an inner LayoutEt200Al built over the same graph, device and modules. The 1L
 * and 2L rows are filled here, for non-AL modules only. Network lists for the 2L and AL circuits
 * come from the modules and their sub-modules, filtered by AL membership.
 */
using System.Collections.Generic;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails.Controls;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails.ViewModels;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Core;
using System.Linq;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails.Specific
{
  internal class LayoutEt200Sp : DetailsLayout
  {
    private const string Circuit1LHeaderId = "InfeedSettingsPopup.Header1L.ET200_SP";
    private const string Circuit2LHeaderId = "InfeedSettingsPopup.TotalSumHeader.ET200_SP";
    private const string Circuit2LInfoId = "InfeedSettingsPopup.TotalSumInfo.ET200_SP";
    private readonly LayoutEt200Al _layoutAl;

    public LayoutEt200Sp(ISolutionGraph graph, Device device, IEnumerable<ModuleColumn> modules)
      : base(graph, device, modules)
    {
      // The inner layout is given the base's Modules, so both layouts work on the same columns.
      _layoutAl = new LayoutEt200Al(graph, device, Modules);
    }

    public override object GetCellData(CircuitRowViewModel row, ModuleColumn module)
    {
      // Unknown, 1L and 2L rows are treated here; every other circuit counts as standard and belongs
      // to AL modules only.
      bool isStandardCircuit = ((row.Circuit != Circuits.Unknown) && (row.Circuit != Circuits.Circuit1L) && (row.Circuit != Circuits.Circuit2L));
      bool isAlModule = IsAlModule(module.Module);
      // Trace: a CircuitEt200Al row with an AL module goes to the inner layout; a 1L or 2L row
      // with an AL module, or a standard row with a non-AL module, gives an empty cell; only 1L,
      // 2L and Unknown rows with non-AL modules reach the switch.
      if (isStandardCircuit && isAlModule)
        return _layoutAl.GetCellData(row, module);
      if (isStandardCircuit || isAlModule)
        return null;

      switch (row.HeaderTextId)
      {
        case "InfeedSettingsPopup.PrivateConsumption2L":
          // Unlike the AL layout, own consumption is shown only when the 1L current is above zero.
          if (module.IsSuppliedBy2L && (module.Current1L > 0))
            return module.Current1LText;
          return null;

        case "InfeedSettingsPopup.Current1L":
          if (module.IsSuppliedBy1L)
            return CalculationService.GetCurrentConsumption1L(Graph, (Article)module.Module).ToString(Culture);
          return null;

        case "InfeedSettingsPopup.Infeed2L":
          if (module.ShowInfeed2L)
            return module.InfeedSelection;
          return null;

        case "InfeedSettingsPopup.Current2L":
          if (module.ShowCurrent2L)
            return module.LoadCurrent;
          return null;

        case "InfeedSettingsPopup.Sum2L":
          if (module.InfeedSelection.Value)
            return module.ModifiedLoadCurrentSum;
          return null;

        default:
          return null;
      }
    }

    public override IEnumerable<ICircuit> GetCircuits()
    {
      List<CircuitRowViewModel> circuitRows1L = new List<CircuitRowViewModel>();
      circuitRows1L.Add(new CircuitRowViewModel(Circuits.Circuit1L,"InfeedSettingsPopup.Current1L"));
      yield return new CircuitViewModel(Circuits.Circuit1L, Circuit1LHeaderId, null, circuitRows1L);

      List<CircuitRowViewModel> circuitRows2L = new List<CircuitRowViewModel>();
      circuitRows2L.Add(new CircuitRowViewModel(Circuits.Circuit2L, "InfeedSettingsPopup.PrivateConsumption2L"));
      circuitRows2L.Add(new CircuitRowViewModel(Circuits.Circuit2L, "InfeedSettingsPopup.Infeed2L", "InfeedSettingsPopup.Infeed2LInfo"));
      circuitRows2L.Add(new CircuitRowViewModel(Circuits.Circuit2L, "InfeedSettingsPopup.Current2L"));
      circuitRows2L.Add(new CircuitRowViewModel(Circuits.Circuit2L, "InfeedSettingsPopup.Sum2L", "InfeedSettingsPopup.Sum2LInfo"));
      yield return new CircuitViewModel(Circuits.Circuit2L, Circuit2LHeaderId, Circuit2LInfoId, circuitRows2L);

      // Searches plugged modules recursively, so an AL module nested inside another still adds the
      // AL circuit.
      bool hasAlModules=DeviceHelper.GetPluggedModulesRecursively(this.Graph, Device).Any(IsAlModule);

      if(hasAlModules)
        foreach (ICircuit circuit in _layoutAl.GetCircuits())
          yield return circuit;
    }

    public override IEnumerable<IDetailsNetwork> GetNetworks(CircuitViewModel circuitViewModel)
    {
      if (circuitViewModel.Circuit == Circuits.Circuit2L)
      {
        var modules = Modules
          .SelectMany(m => m.Yield().Concat(m.SubModules))
          .OfType<ModuleColumn>()
          .Where(m => !IsAlModule(m.Module));
        return GetNetworks2L(modules);
      }
      if (circuitViewModel.Circuit == Circuits.CircuitEt200Al)
      {
        var modules = Modules
          .SelectMany(m => m.Yield().Concat(m.SubModules))
          .OfType<ModuleColumn>()
          .Where(m => IsAlModule(m.Module));
        return GetNetworks2L(modules);
      }

      return base.GetNetworks(circuitViewModel);
    }

    private bool IsAlModule(Module module)
    {
      // Membership is decided by matching the article's Mlfb against the ET200_AL device type; a
      // module that is not an Article makes the cast throw.
      return ProductService.IsMemberOfDeviceType(((Article)module).Mlfb, "ET200_AL");
    }
  }
}

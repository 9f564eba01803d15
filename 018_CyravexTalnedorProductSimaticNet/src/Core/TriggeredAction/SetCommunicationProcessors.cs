/*
 * Builds the ExistingProcessors list from the communication processors in the selected IPC, and
 * under each processor row a nested ProcessorSoftware list of the software that fits that one
 * processor. It runs at start-up (root trigger) and whenever the existing CP/IPC selection
 * changes. It does nothing when the connection is individual or no device is selected. Each
 * processor row's Mlfb option and each nested software row's Mlfb option is limited to a single
 * value and selected, so the lists mirror the device's processors one to one.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Specific.SimaticNetSoftware;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.Helper;
using Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.ValueObjects;

namespace Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.Core.TriggeredAction
{
  internal class SetCommunicationProcessors : SimaticNetSoftwareConfiguratorTriggeredAction
  {
    private readonly IModelInitializer _factory;

    public SetCommunicationProcessors(SimaticNetSoftwareConfiguratorMetaInfos metaInfos, IModelInitializer factory) : base(metaInfos)
    {
      _factory = factory;
    }

    public override IEnumerable<string> Triggers
    {
      get
      {
        yield return StructureNames.RootName;
        yield return StructureNames.MainPage.ExistingCpIpc;
      }
    }

    public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
    {
      var processorsListOption = SimaticNetSoftwareConfiguratorStructureHelper.GetExistingProcessorsListOption(model);
      var existingCpIpcOption = SimaticNetSoftwareConfiguratorStructureHelper.GetExistingCpIpcOption(model);

      // Both early exits leave the lists as they were; rows from a previously selected device are
      // not cleared.
      if (SimaticNetSoftwareConfiguratorStructureHelper.GetConnectionOption(model).ValueIsEqualTo(Constants.ConnectionIndividually) || !existingCpIpcOption.HasValue)
      {
        return;
      }

      var selectedIpc = SimaticNetSoftwareConfiguratorMetaInfos.SolutionGraph.GetIdentifiable<Device>(existingCpIpcOption.Value);
      // An id that doesn't resolve to a device, or a device whose type id isn't among
      // DeviceTypes.Ipc, stops the action here.
      if (selectedIpc == null) return;
      if (!DeviceTypes.Ipc.GetAll().Contains(selectedIpc.DeviceTypeId)) return;

      var communicationProcessors = SimaticNetSoftwareConfiguratorHelper.GetCommunicationProcessors(selectedIpc, SimaticNetSoftwareConfiguratorMetaInfos).ToList();
      // The outer list is sized to the processor count before the rows are filled; for example,
      // two processors give two rows, with row i getting processors[i].
      UserSelectionConfiguratorListHelper.UpdateCount(model, processorsListOption, communicationProcessors.Count, _factory);
      UpdateArticleRows(model, processorsListOption, communicationProcessors);
    }

    private void UpdateArticleRows(IGraph model, UserSelectionConfiguratorList communicationProcessorsList, IReadOnlyList<string> communicationProcessors)
    {
      var processorChildren = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, communicationProcessorsList).ToList();

      for (var i = 0; i < processorChildren.Count; i++)
      {
        var mlfbOption = SimaticNetSoftwareConfiguratorStructureHelper.GetExistingProcessorMlfbOption(model, processorChildren[i]);
        SetAvailableValuesAndSelectValue(mlfbOption, new List<string>
        {
          communicationProcessors[i]
        });

        var softwareListOption = SimaticNetSoftwareConfiguratorStructureHelper.GetProcessorSoftwareListOption(model, processorChildren[i]);
        var culture = SimaticNetSoftwareConfiguratorMetaInfos.LocaleAppComponent.CurrentCulture;
        // Software is looked up per processor by passing a one-element array, so each row lists
        // only what fits that processor, not the union of all processors.
        var availableSoftware = SimaticNetSoftwareHelper.GetAvailableSoftwareForCp(SimaticNetSoftwareConfiguratorMetaInfos.SolutionGraph, SimaticNetSoftwareConfiguratorMetaInfos.ProductService, new[]
        {
          communicationProcessors[i]
        }).ToList();
        UserSelectionConfiguratorListHelper.UpdateCount(model, softwareListOption, availableSoftware.Count, _factory);
        var starter = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, softwareListOption).ToList();
        // This loop runs over the software count and indexes starter[j], so it relies on
        // UpdateCount having created at least that many nested rows.
        for (var j = 0; j < availableSoftware.Count; j++)
        {
          var softwareOption = SimaticNetSoftwareConfiguratorStructureHelper.GetSoftwareMlfbOption(model, starter[j]);
          SetAvailableValuesAndSelectValue(softwareOption, new List<string>
          {
            availableSoftware[j]
          });
        }
      }
    }
  }
}

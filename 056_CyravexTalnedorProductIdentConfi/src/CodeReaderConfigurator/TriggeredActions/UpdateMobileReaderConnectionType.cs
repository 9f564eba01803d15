/*
 * Keeps the connection type and communication device options of a code reader configuration in
 * line with the chosen reader communication type. As a system-triggered action, it names in
 * Triggers the options whose change makes Execute run. Execute then reads the current options from
 * the model graph and overwrites or clears the dependent ones.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Business.SelectionTool.Model;
using System.Collections.Generic;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.TriggeredActions
{
  internal class UpdateMobileReaderConnectionType : CommonSystemTriggeredAction
  {
    public UpdateMobileReaderConnectionType(
        ServiceWrapper serviceWrapper,
        IModelInitializer modelInitializer,
        ISolutionGraph solutionGraph,
        Device currentDevice)
        : base(serviceWrapper, modelInitializer, solutionGraph, currentDevice)
    {
    }

    /// <summary>
    /// Execute runs when any of these four option names changes, so the reader part-number options
    /// retrigger the same check.
    /// </summary>
    public override IEnumerable<string> Triggers
    {
      get
      {
        yield return "CommunicationPage";
        yield return "ReaderCommunicationType";
        yield return "CodeReaderMlfb";
        yield return "MobileCodeReaderMlfb";
      }
    }

    public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
    {
      // Only code reader systems are handled, and other ident system types leave the model
      // untouched.
      if (IdentSystemType != IdentSystemType.CodeReaderSystems)
        return;

      UserSelectionConfiguratorOptionalString readerCommunicationTypeOption = CommonStructureHelper.GetReaderCommunicationTypeOption(model);
      // With no reader communication type chosen, nothing is derived and both dependent options
      // keep their values.
      if (!readerCommunicationTypeOption.HasValue)
        return;

      UserSelectionConfiguratorOptionalString connectionTypeOption = CommonStructureHelper.GetConnectionTypeOption(model);
      UserSelectionConfiguratorOptionalString identCommunicationDeviceOption = CommonStructureHelper.GetIdentCommunicationDeviceOption(model);

      // Choosing Other forces the connection type to Other and clears any selected communication
      // device.
      if (readerCommunicationTypeOption.ValueIsEqualTo("RfidConfigurator.CommunicationPage.ReaderCommunicationType.Other"))
      {
        connectionTypeOption.Value = "RfidConfigurator.CommunicationPage.ConnectionType.Other";
        identCommunicationDeviceOption.ClearValue();
        return;
      }

      // A communication module clears only the connection type. Any other reader communication
      // type falls through with no change.
      if (readerCommunicationTypeOption.ValueIsEqualTo("RfidConfigurator.CommunicationPage.ReaderCommunicationType.CommunicationModule"))
      {
        connectionTypeOption.ClearValue();
        return;
      }
    }
  }
}

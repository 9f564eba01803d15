/*
 * Decides whether the connection page is shown, and is re-evaluated when any of the listed options
 * changes. Execute reads the communication page's visibility plus three conditions from the model.
 * It shows the connection page only if the communication page is visible and at least one
 * condition holds. For the traditional ident system type the conditions come straight from model
 * options. For other types they come from the user selection stored under IdentCommunication and
 * from the base class's connection lookup.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions {
  internal class ConnectionPageVisibility : CommonSystemTriggeredAction {
    public ConnectionPageVisibility(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice)
      : base(serviceWrapper, modelInitializer, solutionGraph, currentDevice) { }
    public override IEnumerable<string> Triggers {
      get {
        yield return "CommunicationPage";
        yield return "CommunicationModuleMlfb";
        yield return "ConnectionType";
        yield return "NonModuleConnection";
        yield return "IdentCommunicationDevice";
      }
    }
    public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions) {
      UserSelectionConfiguratorOptionalString communicationModuleMlfbOption = CommonStructureHelper.GetCommunicationModuleMlfbOption(model);
      var hasCommunicationModule = HasCommunicationModule(communicationModuleMlfbOption);
      var communicationPage = UserSelectionStructureHelper.GetPage(model, "CommunicationPage");
      var hasIdentCommunicationDeviceOption = CommonStructureHelper.GetIdentCommunicationDeviceOption(model).HasValue;
      var connectionPage = UserSelectionStructureHelper.GetPage(model, "ConnectionPage");
      var isForeignIoLink = CheckIfisForeignIoLink(model);
      // Example: with the communication page visible, no module and no ident communication device,
      // but a foreign IO-Link master chosen, the page is visible. A hidden communication page
      // hides this page whatever else is set.
      connectionPage.Visible = communicationPage.Visible && (hasCommunicationModule || hasIdentCommunicationDeviceOption || isForeignIoLink);
    }

    private bool CheckIfisForeignIoLink(IGraph model) {
      if (IdentSystemType == IdentSystemType.Traditional)
        return CommonStructureHelper.IsForeignIoLinkSelected(model);
      var values = GetUserSelectionFromTarget("IdentCommunication");
      if (!values.Any())
        return false;
      // With a non-empty selection this needs an entry whose key ends in ConnectionType, since
      // First throws when none matches.
      var selectedElement = values.First(item => item.Key.EndsWith("ConnectionType"));
      if (selectedElement.Value == null)
        return false;
      return selectedElement.Value == "RfidConfigurator.CommunicationPage.ConnectionType.ForeignIoLinkMaster";
    }

    private bool HasCommunicationModule(UserSelectionConfiguratorOptionalValueBase communicationModuleMlfbOption) {
      if(IdentSystemType == IdentSystemType.Traditional)
        return communicationModuleMlfbOption.Visible && communicationModuleMlfbOption.HasValue;
      // A module counts as present when the first tuple item is neither null nor empty.
      return !string.IsNullOrEmpty(GetCommunicationOptionFromConnection().Item1);
    }
  }
}

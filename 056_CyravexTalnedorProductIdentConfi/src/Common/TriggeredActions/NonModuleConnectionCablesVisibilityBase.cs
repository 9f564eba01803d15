/*
 * Shows the non-module cable group only when no foreign IO-Link master is selected and the reader
 * has at least one non-module article for the chosen connection type. It is re-evaluated when the
 * connection type or the non-module connection changes. Unlike the cable-filling actions, it
 * always targets the non-module cable group.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions {
  internal abstract class NonModuleConnectionCablesVisibilityBase : IdentTriggeredActionBase {
    /// <summary>
    /// Article number of the reader, supplied by the subclass; null counts as having no cable
    /// selection.
    /// </summary>
    protected abstract string GetReaderMlfb(IGraph model);
    protected NonModuleConnectionCablesVisibilityBase(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
      : base(serviceWrapper, modelInitializer) { }
    public override IEnumerable<string> Triggers {
      get {
        yield return "ConnectionType";
        yield return "NonModuleConnection";
      }
    }
    public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions) {
      UserSelectionConfiguratorComposition nonModuleCableGroup = CommonStructureHelper.GetNonModuleCableGroup(model);
      string readerMlfb = GetReaderMlfb(model);
      string nonModuleConnectionType = CommonStructureHelper.GetSelectedNonModuleConnectionType(model);
      var isForeignIoLink = CommonStructureHelper.IsForeignIoLinkSelected(model);
      nonModuleCableGroup.Visible = !isForeignIoLink && HasCableSelection(readerMlfb, nonModuleConnectionType);
    }
    private bool HasCableSelection(string readerMlfb, string nonModuleConnectionType) {
      // The null checks short-circuit, so a missing reader or connection type hides the group
      // without querying ServiceWrapper.
      return readerMlfb != null && nonModuleConnectionType != null && ServiceWrapper.GetNonModuleArticles(readerMlfb, nonModuleConnectionType).Any();
    }
  }
}

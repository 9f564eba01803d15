/*
 * Recomputes the reader communication type option for code reader systems. Execute checks whether
 * a mobile or stationary reader is chosen, reads the available values of the connection type
 * option, and passes the derived list of allowed communication types to the inherited
 * SetAvailableValuesAndSelectValue. When neither reader is chosen, the option is cleared and left
 * with no choices.
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.TriggeredActions {
    #region Using Directives

  using System.Collections.Generic;
  using System.Linq;

  using Cyravex.Business.SelectionTool.Model;
  using Cyravex.Graph;

  using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
  using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
  using Cyravex.Talnedor.Product.IdentConfigurator.Common;
  using Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions;
  using Cyravex.Talnedor.Product.IdentConfigurator.Core;
  using Cyravex.Talnedor.Product.IdentConfigurator.Helper;

  #endregion

  internal class MobileReaderCommunicationType : CommonSystemTriggeredAction {
    #region Construction and Destruction

    /// <summary>
    /// Initializes a new instance of the <see cref="MobileReaderCommunicationType" /> class.
    /// </summary>
    /// <param name="serviceWrapper">The service wrapper.</param>
    /// <param name="modelInitializer">The model initializer.</param>
    /// <param name="solutionGraph">System graph.</param>
    /// <param name="currentDevice">The current device.</param>
    public MobileReaderCommunicationType(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph,
                                         Device currentDevice) : base(serviceWrapper, modelInitializer, solutionGraph, currentDevice) {}

    #endregion

    #region Properties

    /// <summary>
    /// Gets the triggers.
    /// </summary>
    /// <value>The triggers.</value>
    public override IEnumerable<string> Triggers {
      get {
        yield return "CommunicationPage";
        yield return "CodeReaderMlfb";
        yield return "MobileCodeReaderMlfb";
      }
    }

    #endregion

    #region Methods

    /// <summary>
        /// Occurs when this instance triggers.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="changedOptions">The changed options.</param>
    public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions) {
      // For any other ident system type, the option is left exactly as it is.
      if (this.IdentSystemType != IdentSystemType.CodeReaderSystems) {
        return;
      }
      UserSelectionConfiguratorOptionalString readerCommunicationTypeOption = CommonStructureHelper.GetReaderCommunicationTypeOption(model);

      UserSelectionConfiguratorOptionalString mobileReaderMlfb = CodeReaderStructureHelper.GetMobileReaderMlfbOption(model);
      UserSelectionConfiguratorOptionalString stationaryReaderMlfb = CodeReaderStructureHelper.GetStationaryReaderMlfbOption(model);

      // Either a mobile or a stationary reader selection is enough to offer communication types.
      if (mobileReaderMlfb.HasValue || stationaryReaderMlfb.HasValue) {
        UserSelectionConfiguratorOptionalString connectionTypes = CommonStructureHelper.GetConnectionTypeOption(model);

        // Whether the connection type list offers "Other" decides whether "Other" is offered as a
        // communication type in both branches below.
        bool showOtherReaderCommunicationType = connectionTypes.AvailableValues.Any(item => item.Equals("RfidConfigurator.CommunicationPage.ConnectionType.Other"));
        // A non-IO-Link module or Siemens IO-Link master connection means a module is involved.
        // For example, if both that and "Other" are available, the whole CommunicationTypes list
        // is offered; with only the module entry, CommunicationModule is the single choice.
        if (connectionTypes.AvailableValues.Any(item => item.Equals("RfidConfigurator.CommunicationPage.ConnectionType.NonIoLinkModule")
                                                        || item.Equals("RfidConfigurator.CommunicationPage.ConnectionType.SiemensIoLinkMaster"))) {
          this.SetAvailableValuesAndSelectValue(readerCommunicationTypeOption,
                                                showOtherReaderCommunicationType
                                                  ? CommonConstantLists.CommunicationTypes
                                                  : Enumerable.Repeat("RfidConfigurator.CommunicationPage.ReaderCommunicationType.CommunicationModule", 1));
          // Returning here stops the fallback below from overwriting the module-based choices.
          return;
        }

        // If no module-based connection is available, only "Other" can remain, and only if the
        // connection types offer it. Otherwise the list is empty.
        this.SetAvailableValuesAndSelectValue(readerCommunicationTypeOption,
                                              showOtherReaderCommunicationType
                                                ? Enumerable.Repeat("RfidConfigurator.CommunicationPage.ReaderCommunicationType.Other", 1)
                                                : Enumerable.Empty<string>());
        return;
      }
      // The value is cleared before the choices are emptied, so the option ends with neither a
      // selection nor choices.
      readerCommunicationTypeOption.ClearValue();
      this.SetAvailableValuesAndSelectValue(readerCommunicationTypeOption, Enumerable.Empty<string>());
    }

    #endregion
  }
}

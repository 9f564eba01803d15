namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.TriggeredActions {
    #region Using Directives

  using System.Collections.Generic;
  using System.Linq;

  using Cyravex.Graph;

  using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
  using Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions;
  using Cyravex.Talnedor.Product.IdentConfigurator.Core;
  using Cyravex.Talnedor.Product.IdentConfigurator.Helper;

  #endregion

  /// <summary>
  /// Code reader variant of the non-module connection list. The reader comes from whichever mobile
  /// or stationary reader is selected.
  /// </summary>
  internal class NonModuleConnections : NonModuleConnectionsBase {
    #region Construction and Destruction

    /// <summary>
    /// Initializes a new instance of the <see cref="NonModuleConnections" /> class.
    /// </summary>
    /// <param name="serviceWrapper">The service wrapper.</param>
    /// <param name="modelInitializer">The model initializer.</param>
    public NonModuleConnections(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer) {}

    #endregion

    #region Properties

    /// <summary>
    /// Gets the triggers.
    /// </summary>
    /// <value>The triggers.</value>
    public override IEnumerable<string> Triggers {
      // The list is rebuilt when any of these changes, including ConnectionType and
      // ReaderCommunicationType, which sit on the same page as the option it fills.
      get {
        yield return "CameraAndLensPage";
        yield return "CodeReaderMlfb";
        yield return "MobileCodeReaderMlfb";
        yield return "ConnectionType";
        yield return "ReaderCommunicationType";
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Gets the available values.
    /// </summary>
    /// <param name="model">The model.</param>
    /// <param name="readerMlfb">The reader mlfb.</param>
    /// <returns>The available Values.</returns>
    protected override IEnumerable<string> GetAvailableValues(IGraph model, string readerMlfb) {
      // With no reader selected, no connection types are offered and the service is not called.
      if (readerMlfb == null) {
        return Enumerable.Empty<string>();
      }
      return this.ServiceWrapper.GetNonModuleConnectionTypes(readerMlfb);
    }
    /// <summary>
    /// Gets the reader mlfb.
    /// </summary>
    /// <param name="model">The model.</param>
    protected override string GetReaderMlfb(IGraph model) {
      return CodeReaderHelper.GetSelectedMobileOrStationaryReader(model);
    }

    #endregion
  }
}

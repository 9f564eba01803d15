/*
 * Builds the code reader configurator by giving the shared base factory a root node name, a fixed
 * sequence of pages, and two lazily produced lists of behaviour objects: article actions and
 * triggered actions. The constructor stores the solution graph and the current device. Several
 * triggered actions receive these two values along with the service wrapper and the inherited
 * model initializer. Every page is created into the same root composition. A separate struct holds
 * fixed option keys for the system type and the quality levels.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.ArticleActions;
using Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.TriggeredActions;
using Cyravex.Talnedor.Product.IdentConfigurator.Common;
using Cyravex.Talnedor.Product.IdentConfigurator.Common.ArticleActions;
using Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using ConnectionTypes = Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.TriggeredActions.ConnectionTypes;

namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator
{
  /// <summary>
  /// Holds static keys only and has no instance state, so it serves as a container for these
  /// arrays. Every key starts with "CodeReaderConfigurator.System", which matches the root node
  /// name the factory reports.
  /// </summary>
  internal struct CodeReaderConstantLists
  {
    public static readonly string[] StationaryOrMobile = { "CodeReaderConfigurator.System.StationaryOrMobile.Stationary", "CodeReaderConfigurator.System.StationaryOrMobile.Mobile" };
    /// <summary>
    /// DMC and barcode quality each have three levels (good, medium, bad). Text quality below has
    /// only two levels. The verification list names the two code kinds rather than levels.
    /// </summary>
    public static readonly string[] DmcQualities = { "CodeReaderConfigurator.System.Quality.DmcGood", "CodeReaderConfigurator.System.Quality.DmcMedium", "CodeReaderConfigurator.System.Quality.DmcBad" };
    public static readonly string[] BarcodeQualities = { "CodeReaderConfigurator.System.Quality.BarcodeGood", "CodeReaderConfigurator.System.Quality.BarcodeMedium", "CodeReaderConfigurator.System.Quality.BarcodeBad" };
    public static readonly string[] TextQualities = { "CodeReaderConfigurator.System.Quality.TextGood", "CodeReaderConfigurator.System.Quality.TextBad" };
    public static readonly string[] VerificationQualities = { "CodeReaderConfigurator.System.Quality.VerificationDmc", "CodeReaderConfigurator.System.Quality.VerificationBarcode" };
  }

  internal partial class CodeReaderConfiguratorFactory : CommonIdentConfiguratorFactory
  {
    /// <summary>
    /// Passed unchanged, together with the current device, to the triggered actions that take four
    /// constructor arguments.
    /// </summary>
    private readonly ISolutionGraph _solutionGraph;
    private readonly Device _currentDevice;

    /// <summary>
    /// The base class receives only the product service, while the whole wrapper is handed to each
    /// triggered action.
    /// </summary>
    public CodeReaderConfiguratorFactory(ServiceWrapper serviceWrapper, ISolutionGraph solutionGraph, Device currentDevice) : base(serviceWrapper.ProductService)
    {
      _solutionGraph = solutionGraph;
      _currentDevice = currentDevice;

      // GetTriggeredActions is an iterator, so this stores a sequence that has not started. No
      // action is built here, and ModelInitializer is read only when the sequence is enumerated.
      // Each new enumeration constructs a fresh set of action objects, so state held inside one
      // action instance does not carry over to the next enumeration.
      TriggeredActions = GetTriggeredActions(serviceWrapper);
      // Also an iterator, so each enumeration of ArticleActions creates new article action
      // instances.
      ArticleActions = GetArticleActions();
    }

    public override IEnumerable<IArticleAction> ArticleActions { get; }

    protected override string RootNodeName => "CodeReaderConfigurator";

    public override IEnumerable<ITriggeredAction> TriggeredActions { get; }

    /// <summary>
    /// Creates the pages one after another into the same root composition, starting with the system
    /// page and ending with the overview page.
    /// </summary>
    protected override void CreatePages(IGraph model, UserSelectionConfiguratorComposition root)
    {
      CreateSystemPage(model, root);
      CreateCameraAndLensPage(model, root);
      CreateLightsAndFilterPage(model, root);
      CreateCommunicationPage(model, root);
      CreateConnectionPage(model, root);
      CreateAccessoryPage(model, root);
      CreateOverviewPage(model, root);
    }

    /// <summary>
    /// Yields eight article actions. Unlike the triggered actions, they take no constructor
    /// arguments, so they depend on nothing the factory holds.
    /// </summary>
    private static IEnumerable<IArticleAction> GetArticleActions()
    {
      yield return new MobileReaderArticles();
      yield return new SoftwareArticles();
      yield return new CameraAndLensArticles();
      yield return new LightAndFilterArticles();
      yield return new CommunicationModuleArticles();
      yield return new CommunicationPageCables();
      yield return new ConnectionPageArticles();
      yield return new AccessoryArticles();
    }

    /// <summary>
    /// Yields 43 triggered actions in a fixed sequence, and that sequence is the order any consumer
    /// sees. Seventeen of them also receive the solution graph and the current device. The rest get
    /// only the service wrapper and the model initializer.
    /// </summary>
    private IEnumerable<ITriggeredAction> GetTriggeredActions(ServiceWrapper serviceWrapper)
    {
      // Setting the default numeric values is the first action in the sequence.
      yield return new SetDefaultNumericValues(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
      yield return new InitializeSystemPage(serviceWrapper, ModelInitializer);
      yield return new MobileReaderMlfbs(serviceWrapper, ModelInitializer);
      yield return new IdentificationTypesVisibility(serviceWrapper, ModelInitializer);
      yield return new DmcOptionsVisibility(serviceWrapper, ModelInitializer);
      yield return new BarcodeOptionsVisibility(serviceWrapper, ModelInitializer);
      yield return new TextOptionsVisibility(serviceWrapper, ModelInitializer);
      yield return new CodeVerificationOptionsVisibility(serviceWrapper, ModelInitializer);
      yield return new PatternOptionsVisibility(serviceWrapper, ModelInitializer);
      yield return new MobileReaderCountVisibility(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
      yield return new CalculatePixelPerDot(serviceWrapper, ModelInitializer);
      yield return new CalculateMinCodePointSize(serviceWrapper, ModelInitializer);
      yield return new CameraAndLensPageVisibility(serviceWrapper, ModelInitializer);
      yield return new StationaryReaderMlfbs(serviceWrapper, ModelInitializer);
      yield return new LensMlfbs(serviceWrapper, ModelInitializer);
      yield return new StationaryReaderCountVisibility(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
      yield return new LightsAndFiltersPageVisibility(serviceWrapper, ModelInitializer);
      yield return new LightAndFilterMlfbs(serviceWrapper, ModelInitializer);
      yield return new FiltersConflicts(serviceWrapper, ModelInitializer);
      yield return new FilterAccessoriesChanged(serviceWrapper, ModelInitializer);
      yield return new CommunicationPageVisibility(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
      // ConnectionTypes is the alias declared among the usings. It resolves to the type in the
      // code reader's TriggeredActions namespace rather than any type of the same name in the
      // common namespaces.
      yield return new ConnectionTypes(serviceWrapper, ModelInitializer);
      yield return new UpdateMobileReaderConnectionType(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
      yield return new NonModuleConnections(serviceWrapper, ModelInitializer);
      yield return new CommunicationModuleMlfbs(serviceWrapper, ModelInitializer);
      yield return new CommunicationModuleRequiredAccessories(serviceWrapper, ModelInitializer);
      yield return new CommunicationModuleAccessories(serviceWrapper, ModelInitializer);
      yield return new ConnectionBlockCablesVisibility(serviceWrapper, ModelInitializer);
      yield return new CommunicationCables(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
      yield return new PowerCables(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
      yield return new HybridCables(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
      yield return new NonModuleConnectionCablesVisibility(serviceWrapper, ModelInitializer);
      yield return new NonModuleConnectionCables(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
      yield return new CommunicationPageInfoTexts(serviceWrapper, ModelInitializer);
      yield return new CodeReaderCommunicationDevices(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
      yield return new HideAdditionalNetworkOptons(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
      yield return new MobileReaderCommunicationType(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
      yield return new ConnectionPageVisibility(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
      yield return new ConnectionCableVisibility(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
      yield return new ConnectionCables(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
      yield return new MobileReaderAccessories(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
      yield return new StationaryReaderAccessories(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
      yield return new AccessoryPageVisibility(serviceWrapper, ModelInitializer);
    }
  }
}

/*
 * Supplies the code-reading-system device factory to the selection tool's device creation. The
 * plugin takes its services once through the constructor and keeps them. SupportedDeviceTypes
 * advertises the one type it handles. Each call to GetDeviceFactory then builds a new
 * CodeReadingSystemsDeviceFactory from those stored services and the solution graph given for that
 * call.
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.IdentFactory
{
  using System.Collections.Generic;

  using Cyravex.Base.Prism.SelectionTool.DeviceCreation;

  using Business.SelectionTool.Model;
  using Business.SelectionTool.Services;

  using Cyravex.Base.Locale;
  using Cyravex.Base.Services;
  using Cyravex.Base.Text;
  using Cyravex.Base.Windows.Prism.Dialogs;
  using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
  using Cyravex.Business.SelectionTool.Helper;
  using Cyravex.ComponentModel;
  using Cyravex.Logging;
  using Cyravex.Windows.Prism.Popup;


  public class CodeReadingSystemsDeviceFactoryPlugin : IDeviceFactoryPlugin
  {
    #region Fields

    private readonly IAccessoryTypeService _accessoryTypeService;
    private readonly IChangeTrackingService _changeTrackingService;
    private readonly ICommercialService _commercialService;
    private readonly IDialogService _dialogService;
    private readonly ILocaleAppComponent _localeAppComponent;
    private readonly ILogger _logger;
    private readonly IPopupService _popupService;
    private readonly IProductService _productService;
    private readonly ITextAppComponent _textAppComponent;
    private readonly IInfoWaitingPopUpService _waitingPopUpService;

    #endregion

    #region Constructors and Destructors

    public CodeReadingSystemsDeviceFactoryPlugin(
      IProductService productService,
      ILocaleAppComponent localeAppComponent,
      ILogger logger,
      ITextAppComponent textAppComponent,
      IPopupService popupService,
      IChangeTrackingService changeTrackingService,
      ICommercialService commercialService,
      IInfoWaitingPopUpService waitingPopUpService,
      IDialogService dialogService,
     IAccessoryTypeService accessoryTypeService)
    {
      this._localeAppComponent = localeAppComponent;
      this._logger = logger;
      this._textAppComponent = textAppComponent;
      this._popupService = popupService;
      this._changeTrackingService = changeTrackingService;
      this._commercialService = commercialService;
      this._waitingPopUpService = waitingPopUpService;
      this._dialogService = dialogService;
      this._accessoryTypeService = accessoryTypeService;
      this._productService = productService;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Yields exactly one entry, "CodeReadingSystems". A caller matching on this list sees only
    /// that type name, compared as a plain string.
    /// </summary>
    public IEnumerable<string> SupportedDeviceTypes
    {
      get
      {
        yield return "CodeReadingSystems";
      }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// The deviceType argument is not read, so any type routed here gets the same kind of factory.
    /// No instance is cached: each call returns a new factory bound to the given solutionGraph and
    /// passes a constant false as the last argument.
    /// </summary>
    public DeviceFactory GetDeviceFactory(ISolutionGraph solutionGraph, string deviceType)
    {
      return new CodeReadingSystemsDeviceFactory(
        this._productService,
        this._localeAppComponent,
        this._logger,
        this._textAppComponent,
        this._popupService,
        solutionGraph,
        this._changeTrackingService,
        this._commercialService,
        this._waitingPopUpService,
        this._dialogService,
        this._accessoryTypeService,
        false);
    }

    #endregion
  }
}

using Cyravex.Base.AppComponents.Rules;
using Cyravex.Base.Prism.SelectionTool.BaseModules.DeviceOverview.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications;
using Cyravex.Base.Text;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.Logging;
using Cyravex.Units;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Rule;
using Cyravex.Text;
using Cyravex.Windows.Prism;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.DeviceOverview.ViewModel
{
  /// <summary>
  /// Represents a device overview item view model.
  /// </summary>
  public class DeviceOverviewItemViewModel : ViewModelBase
  {
    private readonly CultureInfo _cultureInfo;
    private readonly bool _deviceDescriptionIsDeviceTypeId;
    private readonly DeviceOverviewMetaInfos _overviewMetaInfos;
    private string _base64Graph;
    private Device _device;
    private IGraphicPresenterArea _graphicPresenter;
    private Dictionary<string, string> _graphics;
    private ILogger _logger;
    private IProductService _productService;
    private ISolutionGraph _solutionGraph;
    private ITextAppComponent _textAppComponent;
    private IViolationReceiver _violationReceiver;

    /// <summary>
    /// Initializes a new instance of the <see cref="DeviceOverviewItemViewModel"/> class.
    /// </summary>
    /// <param name="device">The device.</param>
    /// <param name="productService">The product service.</param>
    /// <param name="textAppComponent">The text appcomponent.</param>
    /// <param name="solutionGraph">The solution graph.</param>
    /// <param name="graphics">The preloaded graphics.</param>
    /// <param name="logger">The logger.</param>
    /// <param name="cultureInfo">The culture info.</param>
    public DeviceOverviewItemViewModel(Device device,
      IProductService productService,
      ITextAppComponent textAppComponent,
      ISolutionGraph solutionGraph,
      Dictionary<string, string> graphics,
      ILogger logger,
      CultureInfo cultureInfo)
    {
      // This constructor sets no meta infos or violation receiver and creates no migration
      // command, so RuleType stays null and no rule events are registered.
      _device = device;
      _productService = productService;
      _textAppComponent = textAppComponent;
      _solutionGraph = solutionGraph;
      _logger = logger;
      _cultureInfo = cultureInfo;
      _graphics = graphics;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DeviceOverviewItemViewModel"/> class.
    /// </summary>
    /// <param name="device">The device.</param>
    /// <param name="graphics">The preloaded graphics.</param>
    /// <param name="deviceDescriptionIsDeviceTypeId">If the device type id should be used as description.</param>
    /// <param name="overviewMetaInfos">The meta infos for displaying device ovewview.</param>
    public DeviceOverviewItemViewModel(Device device, Dictionary<string, string> graphics,
      bool deviceDescriptionIsDeviceTypeId,
      DeviceOverviewMetaInfos overviewMetaInfos)
    {
      _device = device;
      _productService = overviewMetaInfos.ProductService;
      _textAppComponent = overviewMetaInfos.TextAppComponent;
      _solutionGraph = overviewMetaInfos.SolutionGraph;
      _violationReceiver = overviewMetaInfos.ViolationReceiver;
      _logger = overviewMetaInfos.Logger;
      _deviceDescriptionIsDeviceTypeId = deviceDescriptionIsDeviceTypeId;
      _overviewMetaInfos = overviewMetaInfos;
      _cultureInfo = overviewMetaInfos.CultureInfo;
      _graphics = graphics;

      ShowMigrationWizard = new DelegateCommand(OnShowMigrationWizardExecute, OnShowMigrationWizardCanExecute);
      // The subscription holds a reference to this item from the receiver; Dispose must remove it.
      RegistEvents();
    }

    /// <summary>
    /// Gets or sets a string representation of a graph which corresponds to the device.
    /// </summary>
    public string Base64Graph
    {
      get { return _base64Graph; }
      set
      {
        _base64Graph = value;

        RaisePropertyChanged(() => Base64Graph);
      }
    }

    /// <summary>
    /// Gets the device off the view model.
    /// </summary>
    public Device Device => _device;

    /// <summary>
    /// Gets the description of the device.
    /// </summary>
    public string DeviceDescription
    {
      get
      {
        // A non-empty description from the meta infos callback takes precedence over the product
        // service texts.
        if (_overviewMetaInfos != null && _overviewMetaInfos.DeviceDescription != null)
        {
          string description = _overviewMetaInfos.DeviceDescription.Invoke(Device.DeviceTypeId);

          if (!String.IsNullOrEmpty(description))
          {
            return description;
          }
        }

        // With the flag set and a product text of X, the result is "(X)"; otherwise the product
        // description is used.
        return _deviceDescriptionIsDeviceTypeId
          ? $"({_productService.GetText(_device.DeviceTypeId, _cultureInfo)})"
          : _productService.GetDescription(_device.DeviceTypeId, _cultureInfo);
      }
    }

    /// <summary>
    /// Gets the device family.
    /// </summary>
    public DeviceFamily DeviceFamily => _productService.GetDeviceFamily(_device.DeviceTypeId);

    /// <summary>
    /// Gets the graphic presenter for the device.
    /// </summary>
    public IGraphicPresenterArea GraphicPresenter => UpdateGraphicPresenter();

    /// <summary>
    /// Gets whether the device is a fail safe or not.
    /// </summary>
    public bool IsFailSafe
    {
      get
      {
        // Only the exact string "StandardAndFailsafe" counts; any other value or a non-string
        // property gives false.
        return _device.Properties.GetKeyValue("Failsafe") as string == "StandardAndFailsafe";
      }
    }

    /// <summary>
    /// Gets whether the device is migratable or not.
    /// </summary>
    public bool IsMigratable => OnShowMigrationWizardCanExecute();

    /// <summary>
    /// Gets the rule type of the device.
    /// </summary>
    public string RuleType
    {
      get
      {
        // Items built by the first constructor have no receiver and report no rule state.
        if (_violationReceiver == null)
        {
          return null;
        }

        return _violationReceiver.GetIdentifiableCheckState(Device);
      }
    }

    /// <summary>
    /// Gets whether the default image using should be shown.
    /// </summary>
    public bool ShowDefaultImage
    {
      get
      {
        // A base64 graphic always hides the default image, whatever the presenter holds.
        if (!string.IsNullOrEmpty(Base64Graph))
        {
          return false;
        }

        return _graphicPresenter == null || _graphicPresenter.IsEmptyGraphic;
      }
    }

    /// <summary>
    /// Gets or sets the command of the migration wizzard.
    /// </summary>
    public DelegateCommand ShowMigrationWizard { get; private set; }

    /// <summary>
    /// Gets the translated failsafe tooltip.
    /// </summary>
    public string ToolTipFailsafe => _textAppComponent.GetText("DeviceOverview.IsFailSafe");

    /// <summary>
    /// Gets the translated violation tooltip for infos.
    /// </summary>
    public string ToolTipInfoRulesViolations => _textAppComponent.GetText("DeviceOverview.InfoRulesViolations");

    /// <summary>
    /// Gets the translated violation tooltip for no valid rules.
    /// </summary>
    public string ToolTipNoRulesViolations => _textAppComponent.GetText("DeviceOverview.NoRulesViolations");

    /// <summary>
    /// Gets the translated violation tooltip for warnings.
    /// </summary>
    public string ToolTipWarningRulesViolations => _textAppComponent.GetText("DeviceOverview.WarningRulesViolations");

    /// <summary>
    /// Releases the used resources.
    /// </summary>
    public override void Dispose()
    {
      base.Dispose();
      // Must run before the fields are cleared, because unsubscribing needs _violationReceiver.
      UnregistEvents();

      _device = null;
      _productService = null;
      _textAppComponent = null;
      _solutionGraph = null;
      _violationReceiver = null;
      _logger = null;

      // The presenter is owned by this item; the preloaded graphics dictionary is only dropped,
      // not cleared.
      if (_graphicPresenter != null)
      {
        _graphicPresenter.Dispose();
      }

      _graphicPresenter = null;
      _graphics = null;
    }

    /// <summary>
    /// Get the article.
    /// </summary>
    /// <returns>an article.</returns>
    private Article GetArticle()
    {
      // A device type without a family is treated as an error, not as "no article".
      DeviceFamily deviceFamily = _productService.GetDeviceFamily(_device.DeviceTypeId);

      if (null == deviceFamily)
      {
        throw new Exception("no deviceFamily found");
      }

      ValueWithUnit needArticleForDeviceCreation =
          _productService.GetArticlePropertyValue(deviceFamily.Name, "NeedArticleForDeviceCreation");

      // An unset property or a true value gives null, so the device type id is used for the
      // graphic.
      if (needArticleForDeviceCreation.IsNull || needArticleForDeviceCreation.AsBool())
      {
        return null;
      }

      // Modules flagged ArticleNotForDeviceCreation are left out, and central racks are added;
      // Union drops duplicates.
      List<Article> articles = _solutionGraph.GetArticles<Module>(_device, false)
        .ToList()
        .Where(m => !_productService.GetArticlePropertyValue(m.Mlfb, "ArticleNotForDeviceCreation").AsBool())
        .Union<Article>(_solutionGraph.GetArticles<Rack>(_device, false).Where(rack => rack.RackType == "Central")).ToList();

      // Exactly one article is needed: one module plus one central rack gives two, so the result
      // is null.
      return articles.Count() != 1 ? null : articles[0];
    }

    /// <summary>
    /// Method to set the device state.
    /// </summary>
    /// <param name="rules">The rules.</param>
    private void OnDeviceStateChanged(IEnumerable<RuleConstraintViolation> rules)
    {
      // The violations passed in are not used; the rule state is queried again on the next read.
      RaisePropertyChanged(() => RuleType);
    }

    /// <summary>
    /// Method to check if the migration wizard can be executet.
    /// </summary>
    /// <returns>True if its migratable, false if not.</returns>
    private bool OnShowMigrationWizardCanExecute()
    {
      // A new command is built per query, so the result follows the device's current state.
      var affectedDeviceCmd = new ShowMigrationWizardCommand() { Identifiable = Device };
      return affectedDeviceCmd.CanExecute(null);
    }

    /// <summary>
    /// Method to execute the migration wizard.
    /// </summary>
    private void OnShowMigrationWizardExecute()
    {
      var affectedDeviceCmd = new ShowMigrationWizardCommand() { Identifiable = Device };
      affectedDeviceCmd.Execute(null);
    }

    private void RegistEvents()
    {
      if (_violationReceiver != null)
      {
        _violationReceiver.RuleConstraintViolationsRaised += OnDeviceStateChanged;
      }
    }

    /// <summary>
    /// Method to set and updates the graphic presenter.
    /// </summary>
    /// <returns>The graphic presenter.</returns>
    private IGraphicPresenterArea SetUpdatedGraphicPresenter()
    {
      // A non-empty graphic from the callback wins; it is shown as Base64Graph and no presenter is
      // created.
      if (_overviewMetaInfos != null && _overviewMetaInfos.GraphicContent != null)
      {
        string base64Graphic = _overviewMetaInfos.GraphicContent.Invoke(Device.DeviceTypeId);

        if (!String.IsNullOrEmpty(base64Graphic))
        {
          Base64Graph = base64Graphic;
          return null;
        }
      }

      // The previous presenter is released before a new one is looked up, since each read rebuilds
      // it.
      if (_graphicPresenter != null)
      {
        _graphicPresenter.Dispose();
        _graphicPresenter = null;
      }

      string mlfbOrDevicetypeId;
      Article article = GetArticle();

      // Uses the single article's mlfb if there is one, otherwise the device type id.
      if (null != article)
      {
        mlfbOrDevicetypeId = article.Mlfb;
      }
      else
      {
        mlfbOrDevicetypeId = _device.DeviceTypeId;
      }

      if (string.IsNullOrEmpty(mlfbOrDevicetypeId))
      {
        return null;
      }

      // Preloaded graphics are keyed by mlfb or device type id; a hit is shown as Base64Graph
      // without a presenter.
      if (_graphics.ContainsKey(mlfbOrDevicetypeId))
      {
        Base64Graph = _graphics[mlfbOrDevicetypeId];
        return null;
      }

      var metaInfos = new GraphicMetaInfos(_productService, _logger, ImageTypes.Standard);
      // The new presenter is kept so that Dispose and the next rebuild can release it.
      _graphicPresenter = GraphicPresenterFactory.GetGraphicPresenter(mlfbOrDevicetypeId, metaInfos);

      return _graphicPresenter;
    }

    private void UnregistEvents()
    {
      if (_violationReceiver != null)
      {
        _violationReceiver.RuleConstraintViolationsRaised -= OnDeviceStateChanged;
      }
    }

    /// <summary>
    /// Method to update the graphic presenter.
    /// </summary>
    /// <returns>The updated graphic presenter.</returns>
    private IGraphicPresenterArea UpdateGraphicPresenter()
    {
      // Every read of GraphicPresenter runs this, disposing the earlier presenter and possibly
      // creating a new one.
      IGraphicPresenterArea graphicPresenter = SetUpdatedGraphicPresenter();

      // Raised after the update because ShowDefaultImage depends on the Base64Graph and presenter
      // just set.
      RaisePropertyChanged(() => ShowDefaultImage);

      return graphicPresenter;
    }
  }
}

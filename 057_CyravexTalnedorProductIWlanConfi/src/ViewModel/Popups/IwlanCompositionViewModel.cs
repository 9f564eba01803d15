/*
 * A composition view model keeps an IWLAN calculation result and opens a modal overview of the
 * devices' articles, and the file also holds the popup and price view models it uses. Each model
 * change from the core clears CalculationFinished, runs Calculate on a task and waits for it when
 * on-the-fly calculation is enabled, and then re-evaluates both commands. Opening the overview
 * merges the result's preview devices by name with the trailing count stripped and sums article
 * counts per Mlfb. It then builds one price row per article and requests prices for the distinct
 * Mlfbs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Helper;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator;
using Cyravex.Talnedor.Product.IWlanConfigurator.View.Popups;
using Cyravex.Windows.Prism.Popup;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.ViewModel.Popups
{
  public partial class IwlanCompositionViewModel : CompositionViewModel
  {
    #region Members

    /// <summary>
    /// These names serve two purposes: as substrings when counting devices in the raw result, and
    /// as exact names when choosing which count a merged device gets.
    /// </summary>
    private const string AccessPointName = "Access Point";
    private const string ClientName = "Client";

    /// <summary>
    /// When false, a model change only clears CalculationFinished and refreshes the commands, and
    /// no calculation is started.
    /// </summary>
    private readonly bool _calcResultOnTheFly;
    private readonly IUserSelectionConfiguratorCore _core;
    private readonly ServiceWrapper _serviceWrapper;

    private int _scrollSpyArticleCount;
    private bool _showDescription;

    #endregion

    #region Constructors

    public IwlanCompositionViewModel(
      IUserSelectionConfiguratorCore core, 
      UserSelectionConfiguratorComposition compositionModel,
      ServiceWrapper serviceWrapper,
      bool calculateResultOnTheFly) : base(core, compositionModel)
    {
      _calcResultOnTheFly = calculateResultOnTheFly;
      _core = core;
      _serviceWrapper = serviceWrapper;

      // Refresh removes and re-adds this subscription, and Reset removes it.
      _core.ModelChanged += OnModelChanged;

      // This must run before OnModelChanged, which raises CanExecuteChanged on both commands and
      // would hit null command properties otherwise.
      CreateCommands();

      OnModelChanged();
    }

    #endregion

    #region Properties

    public bool CalculationFinished { get; set; }
    public ConfiguratorResultBase CalculationResult { get; set; }

    public DelegateCommand<TextOptionViewModel> ClearCommand { get; set; }

    public DelegateCommand OpenPreviewDevicesCommand { get; set; }

    private IProductService Productservice
    {
      get
      {
        return ServiceLocator.Current.GetInstance<IProductService>();
      }
    }

    public int ScrollSpyArticleCount
    {
      get
      {
        return _scrollSpyArticleCount;
      }
      set
      {
        _scrollSpyArticleCount = value;
        RaisePropertyChanged(() => ScrollSpyArticleCount);
      }
    }

    internal ResultCalculator ScrollSpyResultCalculator { get; set; }
    public bool ShowDescription
    {
      get
      {
        return _showDescription;
      }
      set
      {
        _showDescription = value;
        RaisePropertyChanged(() => ShowDescription);
      }
    }
    #endregion

    #region Methods

    private void CreateCommands()
    {
      OpenPreviewDevicesCommand = new DelegateCommand(
        OnOpenPreviewDevicesExecute, 
        OnOpenPreviewDevicesCanExecute);

      ClearCommand = new DelegateCommand<TextOptionViewModel>(
        OnClearCommandExecute, 
        OnClearCommandCanExecute);
    }

    /// <summary>
    /// A count of one or less returns the template itself. Otherwise the program text is formatted
    /// with the name and count, for example "Access Point" and 3, and a new device is built with
    /// the same type and articles.
    /// </summary>
    private PreviewDevice CreateSummarizedDevices(PreviewDevice templatePreviewDevice, int count)
    {
      if (count <= 1)
      {
        return templatePreviewDevice;
      }

      var deviceName = string.Format(
        _serviceWrapper.GetProgramText("IwlanSystemConfigurator.Result.SummarizedName"),
        templatePreviewDevice.DeviceName,
        count);

      return new PreviewDevice(templatePreviewDevice.DeviceType, deviceName, templatePreviewDevice.Articles);
    }

    private List<PreviewDevice> GetCombinedPreviewDevices()
    {
      List<PreviewDevice> summerizedDevices = new List<PreviewDevice>();
      // These counts come from the unmerged list, so "Access Point 1" and "Access Point 2" give
      // numberAccessPoints = 2.
      int numberAccessPoints = CalculationResult.PreviewDevices.Count(d => d.DeviceName.Contains(AccessPointName));
      int numberClients = CalculationResult.PreviewDevices.Count(d => d.DeviceName.Contains(ClientName));

      foreach (PreviewDevice previewDevice in CalculationResult.PreviewDevices)
      { 
        string deviceName = GetDeviceNameWithoutCount(previewDevice);

        // Names stored in summerizedDevices are already stripped, so stripping them again leaves
        // them unchanged and the comparison stays valid.
        PreviewDevice deviceMatch = summerizedDevices.FirstOrDefault(device => GetDeviceNameWithoutCount(device) == deviceName);

        if (deviceMatch == null)
        {
          summerizedDevices.Add(
            new PreviewDevice(
              previewDevice.DeviceType,
              GetDeviceNameWithoutCount(previewDevice),
              previewDevice.Articles,
              previewDevice.ParentName));
        }
        else
        {
          // The articles of the current device come first, and each one is summed with a match of
          // the same Mlfb. For example, an existing X with count 2 and a new X with count 1 give X
          // with count 3.
          List<PreviewArticle> newPreviewArticles = new List<PreviewArticle>();
          foreach (PreviewArticle newArticle in previewDevice.Articles)
          {
            PreviewArticle existingArticle = deviceMatch.Articles.FirstOrDefault(article => article.Mlfb == newArticle.Mlfb);

            if (existingArticle == null)
            {
              newPreviewArticles.Add(newArticle);
            }
            else
            {
              newPreviewArticles.Add(
                new PreviewArticle(
                  newArticle.Mlfb,
                  newArticle.Count + existingArticle.Count));
            }
          }

          // This keeps articles that appear only in the earlier merged device.
          newPreviewArticles.AddRange(deviceMatch.Articles.Where(article => newPreviewArticles.FirstOrDefault(art => article.Mlfb == art.Mlfb) == null));

          // Removing the device and adding it again moves the merged device to the end, so the
          // final order follows the last occurrence of each name.
          summerizedDevices.Remove(deviceMatch);
          summerizedDevices.Add(
            new PreviewDevice(
              previewDevice.DeviceType,
              deviceName,
              newPreviewArticles,
              previewDevice.ParentName));
        }
      }

      List<PreviewDevice> previewDevices = new List<PreviewDevice>();

      foreach (PreviewDevice summerizedDevice in summerizedDevices)
      {
        // Only an exact match with AccessPointName takes the access point count, and every other
        // name gets the client count.
        int numberDevices = summerizedDevice.DeviceName == AccessPointName ? numberAccessPoints : numberClients;
        previewDevices.Add(CreateSummarizedDevices(summerizedDevice, numberDevices));
      }

      return previewDevices;
    }

    /// <summary>
    /// This drops the last space-separated token, so "Client 4" becomes "Client". Replace removes
    /// every occurrence of that token with its leading space. A name with no space comes back
    /// unchanged because Replace finds nothing.
    /// </summary>
    private string GetDeviceNameWithoutCount(PreviewDevice device)
    {
      try
      {
        if (device.DeviceName == AccessPointName || device.DeviceName == ClientName)
        {
          return device.DeviceName;
        }

        string countText = device.DeviceName.Split(' ').Last();
        return device.DeviceName.Replace(" " + countText, string.Empty);
      }
      catch (Exception e)
      {
        // On any exception, a warning is logged and the full name is used instead.
        _serviceWrapper.Logger.Warning(e, new object());
        return device.DeviceName;
      }
    }
    private bool OnClearCommandCanExecute(TextOptionViewModel option)
    {
      // With a null option or no value, the clear command is disabled.
      return option != null && option.HasValue;
    }

    private void OnClearCommandExecute(TextOptionViewModel option)
    {
      option.ClearValue();
    }

    private void OnModelChanged()
    {
      CalculationFinished = false;

      if (_calcResultOnTheFly)
      {
        // Wait blocks the caller until Calculate returns, so the command refresh below runs after
        // the calculation. If Calculate throws, Wait rethrows it as an AggregateException.
        Task.Factory.StartNew(Calculate).Wait();
      }
      ClearCommand.RaiseCanExecuteChanged();
      OpenPreviewDevicesCommand.RaiseCanExecuteChanged();
    }

    private bool OnOpenPreviewDevicesCanExecute()
    {
      // Because && short-circuits, CalculationResult is read only after CalculationFinished is
      // true.
      return CalculationFinished && CalculationResult.Successful && CalculationResult.PreviewDevices.Any();
    }

    private void OnOpenPreviewDevicesExecute()
    {
      // The merge is rebuilt from CalculationResult each time the overview opens.
      List<PreviewDevice> previewDevices = GetCombinedPreviewDevices();

      var viewModel = new ArticleOverviewPopupViewModel(Core, previewDevices);
      _serviceWrapper.PopupService.ShowModal<ArticleOverviewPopup>(viewModel);
    }

    public override void Refresh()
    {
      base.Refresh();
      // Removing the handler before adding it keeps exactly one subscription however often Refresh
      // runs, since removing an absent handler does nothing.
      _core.ModelChanged -= OnModelChanged;
      _core.ModelChanged += OnModelChanged;
    }

    public override void Reset()
    {
      base.Reset();
      // After Reset, model changes no longer trigger recalculation until Refresh subscribes again.
      _core.ModelChanged -= OnModelChanged;
    }

    #endregion
  }

  public class ArticleOverviewPopupViewModel : BasePopupViewModel
  {
    public ArticleOverviewPopupViewModel(
      IUserSelectionConfiguratorCore core, 
      IEnumerable<PreviewDevice> previewDevices)
    {
      var previewArticles = new List<IwlanPriceViewModel>();

      foreach (var previewDevice in previewDevices)
      {
        // Each row keeps its device, so the same Mlfb under two devices yields two rows.
        var newPreviewArticles = previewDevice.Articles.Select(article => 
          new IwlanPriceViewModel(
            core,
            article.Mlfb, 
            article.Count,
            previewDevice));

        previewArticles.AddRange(newPreviewArticles);
      }

      PreviewArticles = new ObservableCollection<IwlanPriceViewModel>(previewArticles);

      // ShowPrices is read from the core once, when the popup view model is constructed.
      ShowPrices = core.CanGetPrices;

      // Distinct requests each article number once, even when several devices share it.
      core.RequestPrices(PreviewArticles.Select(article => article.Mlfb).Distinct());
    }

    public ObservableCollection<IwlanPriceViewModel> PreviewArticles { get; set; }

    public bool ShowPrices { get; }
  }

  public class IwlanPriceViewModel : PriceViewModel
  {
    #region Members

    private readonly IProductService _productService;

    #endregion

    #region Constructors

    public IwlanPriceViewModel(
      IUserSelectionConfiguratorCore core, 
      string mlfb, 
      int count,
      PreviewDevice device)
      : base(core, mlfb, count, device)
    {
      _productService = ServiceLocator.Current.GetInstance<IProductService>();
    }

    #endregion

    #region Properties

    public override string ExportQuantityText
    {
      get
      {
        // The export quantity comes from the helper instead of Count directly, and the unit is
        // singular only when that quantity is exactly 1.
        var exportQuantity = OrderHelper.CalculateExportQuantity(_productService, Mlfb, Count);

        var quantityUnit = OrderQuantityHelper.GetLocalizedQuantityUnit(
          mlfb: Mlfb,
          isSingular: exportQuantity == 1,
          productService: _productService,
          text: (ITextProvider<string>)_core.TextAppComponent);

        return $"{exportQuantity} {quantityUnit}";
      }
    }

    #endregion
  }

  internal class SelectionPopupViewModelBase : BasePopupViewModel
  {
    public SelectionPopupViewModelBase(
      CompositionViewModel compositionViewModel,
      ServiceWrapper serviceWrapper,
      string header)
    {
      // A null or empty header key leaves Header null instead of looking up text.
      if (!string.IsNullOrEmpty(header))
      {
        Header = compositionViewModel.Core.TextAppComponent.GetText(header);
      }

      CompositionViewModel = compositionViewModel;
    }

    public CompositionViewModel CompositionViewModel { get; set; }

    public string Header { get; set; }

    protected override void OnCloseCommandExecute()
    {
      // Reset runs before Dispose, which for IwlanCompositionViewModel detaches its ModelChanged
      // handler. The reference is then cleared before the base close logic runs.
      CompositionViewModel.Reset();
      CompositionViewModel.Dispose();
      CompositionViewModel = null;
      base.OnCloseCommandExecute();
    }

    protected override void OnAcceptCommandExecute()
    {
      base.OnAcceptCommandExecute();
    }
  }
}

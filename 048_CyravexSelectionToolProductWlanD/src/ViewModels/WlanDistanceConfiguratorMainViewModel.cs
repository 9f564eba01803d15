/*
 * Drives the WLAN distance configurator screen. The constructor stores delegates for creating the
 * core and reading the selected device, builds the expander and print commands, collapses all four
 * expanders and loads radio licences. Refresh creates a core only when a device is selected and
 * passes it on; GetPages, given a core, builds the settings, graphic, result and summary view
 * models and stores them in properties whose setters refresh each new page and, for the summary,
 * hook the result-refresh callback that re-evaluates both print commands. The print helpers read
 * these stored page view models, so they depend on GetPages having run with a selected device.
 */
using Cyravex.Base.SelectionTool.Printing;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Specific.Services;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Printing.ValueObjects;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ViewModels.Details;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ViewModels.Result;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ValueObjects;
using Cyravex.ServiceLocation;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ViewModels
{

  #region Class Definitions

  public class WlanDistanceConfiguratorMainViewModel : UserSelectionConfiguratorMainViewModel
  {

    #region Constants

    //Eindeutiger Name für CompositionProvider und Synchronisation
    public const string ApplikationModuleName = "WlanDistanceCalculator";

    #endregion

    #region Fields

    /// <summary>
    /// Delegate creating the configurator core.
    /// </summary>
    private readonly Func<IUserSelectionConfiguratorCore> _createCore;
    /// <summary>
    /// Delegate to the object providing device information data.
    /// </summary>
    private readonly Func<Device> _getSelectedDevice;
    /// <summary>
    /// Object providing meta information data.
    /// </summary>
    private readonly WlanDistanceConfiguratorMetaInfos _metaInfos;

    /// <summary>
    /// Collapsed flags for the four page expanders; they start true because the constructor runs
    /// the collapse handler.
    /// </summary>
    private bool _expanderCollapsedGraphic;
    private bool _expanderCollapsedResult;
    private bool _expanderCollapsedSettings;
    private bool _expanderCollapsedSummary;
    private GraphicViewModel _graphicViewModel;
    /// <summary>
    /// Radio licences keyed by string, loaded once in the constructor and handed to each
    /// GraphicViewModel built in GetPages.
    /// </summary>
    private Dictionary<string, List<RadioLicenceObject>> _radioLicences;
    private ResultViewModel _resultViewModel;
    private PropertiesSettingsViewModel _settingsViewModel;
    private SummaryViewModel _summaryViewModel;

    #endregion

    #region Constructors

    public WlanDistanceConfiguratorMainViewModel(Func<IUserSelectionConfiguratorCore> createCore,
      Func<Device> getSelectedDevice, WlanDistanceConfiguratorMetaInfos metaInfos,
      IUserSelectionService userSelectionService)
      : base(ApplikationModuleName, userSelectionService)
    {
      _createCore = createCore;
      _getSelectedDevice = getSelectedDevice;
      _metaInfos = metaInfos;

      // Commands are built before any page exists; the print can-execute check handles a null
      // ResultViewModel, so this early creation is harmless.
      CreateCommands();

      // The collapse handler is called directly, so every expander starts collapsed without going
      // through the command.
      OnCollapseExpanderExecute();

      // Licences must be present before GetPages runs, because that method passes the dictionary
      // to the graphic page.
      SetRadioLicences();

    }

    #endregion

    #region Properties

    public DelegateCommand CollapseExpanderCommand { get; set; }

    public bool ExpanderCollapsedGraphic
    {
      get { return _expanderCollapsedGraphic; }
      set
      {
        _expanderCollapsedGraphic = value; 
        RaisePropertyChanged(() => ExpanderCollapsedGraphic);
      }
    }

    public bool ExpanderCollapsedResult
    {
      get { return _expanderCollapsedResult; }
      set
      {
        _expanderCollapsedResult = value;
        RaisePropertyChanged(() => ExpanderCollapsedResult);
      }
    }

    public bool ExpanderCollapsedSettings
    {
      get { return _expanderCollapsedSettings; }
      set
      {
        _expanderCollapsedSettings = value;
        RaisePropertyChanged(() => ExpanderCollapsedSettings);
      }
    }

    public bool ExpanderCollapsedSummary
    {
      get { return _expanderCollapsedSummary; }
      set
      {
        _expanderCollapsedSummary = value;
        RaisePropertyChanged(() => ExpanderCollapsedSummary);
      }
    }

    public GraphicViewModel GraphicViewModel
    {
      get { return _graphicViewModel; }
      set
      {
        // Reassigning the same instance skips both the refresh and the notification; a new page is
        // refreshed before the view is told about it.
        if (Equals(value, _graphicViewModel))
        {
          return;
        }
        _graphicViewModel = value;
        _graphicViewModel.Refresh();

        RaisePropertyChanged(() => GraphicViewModel);
      }
    }

    public DelegateCommand OpenExpanderCommand { get; set; }

    public DelegateCommand PrintConfigurationToPaper { get; set; }

    public DelegateCommand PrintConfigurationToPdf { get; set; }

    public ResultViewModel ResultViewModel
    {
      get { return _resultViewModel; }
      set
      {
        if (Equals(value, _resultViewModel))
        {
          return;
        }
        _resultViewModel = value;
        // This refreshes the new result page.
        _resultViewModel.Refresh();

        RaisePropertyChanged(() => ResultViewModel);
      }
    }

    public PropertiesSettingsViewModel SettingsViewModel
    {
      get { return _settingsViewModel; }
      set
      {
        if (Equals(value, _settingsViewModel))
        {
          return;
        }
        _settingsViewModel = value;
        _settingsViewModel.Refresh();

        RaisePropertyChanged(() => SettingsViewModel);
      }
    }

    public SummaryViewModel SummaryViewModel
    {
      get { return _summaryViewModel; }
      set
      {
        if (Equals(value, _summaryViewModel))
        {
          return;
        }
        _summaryViewModel = value;
        _summaryViewModel.Refresh();
        // The handler is attached only when the summary's ResultRefresh has no subscriber yet, so
        // this setter adds at most one subscription to a given summary page.
        if (_summaryViewModel.ResultRefresh == null)
        {
          _summaryViewModel.ResultRefresh += OnResultRefresh;
        }

        RaisePropertyChanged(() => SummaryViewModel);
      }

    }

    #endregion

    #region Other Methods

    /// <summary>
    /// Each command is created only while its property is still null, so a second call keeps the
    /// existing instances and their bindings.
    /// </summary>
    private void CreateCommands()
    {
      if (CollapseExpanderCommand == null)
      {
        CollapseExpanderCommand = new DelegateCommand(OnCollapseExpanderExecute, OnCollapseExpanderCanExecute);
      }

      if (OpenExpanderCommand == null)
      {
        OpenExpanderCommand = new DelegateCommand(OnOpenExpanderExecute, OnOpenExpanderCanExecute);
      }

      //Command to print data to pdf
      if (PrintConfigurationToPdf == null)
      {
        PrintConfigurationToPdf = new DelegateCommand(OnPrintConfigurationToPdfExecute, OnPrintConfigurationToPdfCanExecute);
      }

      //Command to print data to paper
      if (PrintConfigurationToPaper == null)
      {
        PrintConfigurationToPaper = new DelegateCommand(OnPrintConfigurationToPaperExecute, OnPrintConfigurationToPaperCanExecute);
      }
    }

    #endregion

    #region Overrides

    /// <summary>
    /// As an iterator, nothing below runs, including the property assignments, until the sequence
    /// is enumerated; each enumeration builds fresh page view models and replaces the stored ones.
    /// </summary>
    protected override IEnumerable<PageViewModel> GetPages(IUserSelectionConfiguratorCore core)
    {
      var currentDevice = _getSelectedDevice();

      if (null == currentDevice)
      {
        // Spezialfall:
        // Ohne ausgewähltes Gerät werden keinerlei Pages zurückgemeldet als Signalisierung, dass keine
        // WLAN-Distanz-Konfigurator-Konfiguration vorhanden ist.
        yield break;
      }

      // Each assignment goes through a setter that refreshes the new page, and the summary setter
      // wires the callback that updates the print buttons.
      SettingsViewModel = new PropertiesSettingsViewModel(core, core.GetPage("SettingsPage"), _metaInfos);
      GraphicViewModel = new GraphicViewModel(core, core.GetPage("GraphicsPage"), _metaInfos.ProductService, _radioLicences);
      ResultViewModel = new ResultViewModel(core, core.GetPage("ResultPage"), _metaInfos);
      SummaryViewModel = new SummaryViewModel(core, core.GetPage("SummaryPage"), _metaInfos);

      // Callers receive the pages in the order settings, graphic, result, summary.
      yield return SettingsViewModel;
      yield return GraphicViewModel;
      yield return ResultViewModel;
      yield return SummaryViewModel;
    }

    #endregion

    /// <summary>
    /// Devices passed directly take precedence over projects, which are expanded to their direct
    /// devices through the solution graph. With neither, or with projects that have no direct
    /// devices, the result is null. The devices only decide whether print data exists: the returned
    /// list is built from the current page view models whichever devices were passed.
    /// </summary>
    public object GetPrintData(PrintTypes type, params object[] business)
    {
      IList<Device> devices = null;

      if (business.OfType<Device>().Any())
      {
        devices = business.OfType<Device>().ToList();
      }
      else if (business.OfType<Project>().Any())
      {
        devices = business.OfType<Project>().ToList().SelectMany(project => ProjectHelper.GetDirectDevices(_metaInfos.SolutionGraph, project, false)).ToList();
      }

      if ((devices == null) || !devices.Any())
      {
        return null;
      }
      else
      {
        // The list order is settings, stretch, participants and result table, the same four
        // sections the export wraps into WlanPrintObject.
        List<object> extObjects = new List<object>();

        extObjects.Add(GetSummarySettings());
        extObjects.Add(GetSummaryStretch());
        extObjects.Add(GetSummaryParticipants());
        
        extObjects.Add(GetResultDataTable());

        return extObjects;
      }
    }

    /// <summary>
    /// EIRP and received-signal rows appear in every table; the transmit power reserve row appears
    /// only when both participants have a value. Each row carries a text label and one cell per
    /// transfer direction.
    /// </summary>
    private ResultPrintObject GetResultDataTable()
    {
      var participants = new List<ParticipantValueObject>
      {
        new ParticipantValueObject(TextProvider.GetText("WlanDistanceCalculator.Result.EIRP"),
          GetResultValueWithStatustext(ResultViewModel.ResultEirpParticipant1),
          GetResultValueWithStatustext(ResultViewModel.ResultEirpParticipant2))
      };

      if ((ResultViewModel.ResultTransmitPowerReserveParticipant1 != null) &&
          (ResultViewModel.ResultTransmitPowerReserveParticipant2 != null))
      {
        participants.Add(new ParticipantValueObject(
          TextProvider.GetText("WlanDistanceCalculator.Result.TransmissionPowerReserve"),
          GetResultValueWithStatustext(ResultViewModel.ResultTransmitPowerReserveParticipant1),
          GetResultValueWithStatustext(ResultViewModel.ResultTransmitPowerReserveParticipant2)));
      }

      participants.Add(new ParticipantValueObject(
        TextProvider.GetText("WlanDistanceCalculator.Result.ReceivedSignal"),
        GetResultValueWithStatustext(ResultViewModel.ResultRecievedSignalParticipant1),
        GetResultValueWithStatustext(ResultViewModel.ResultRecievedSignalParticipant2)));


      return new ResultPrintObject
      {
        Title = TextProvider.GetText("WlanDistanceCalculator.Result.Result"),
        DescriptionHeader = TextProvider.GetText("Description"),
        Stretch1to2Header = TextProvider.GetText("WlanDistanceCalculator.Result.Stretch1to2"),
        Stretch2to1Header = TextProvider.GetText("WlanDistanceCalculator.Result.Stretch2to1"),
        Participants = participants,
      };
    }

    /// <summary>
    /// Example: Value "12 dBm" and StatusText "OK" give "12 dBm (OK)". Null strings concatenate as
    /// empty text, but a null view model throws.
    /// </summary>
    private string GetResultValueWithStatustext(ResultObjectViewModel resultObjectViewModel)
    {
            return resultObjectViewModel.Value + " (" + resultObjectViewModel.StatusText + ")";
    }

    /// <summary>
    /// Starts from the summary page's client print data and appends the extended participant rows
    /// after the existing ones. Concat is deferred, so the extended rows are enumerated only when
    /// the print data is read.
    /// </summary>
    private BuildClientsPrintObject GetSummaryParticipants()
    {
      var clientsPrintData = _summaryViewModel.BuildClientsPrintData();

      clientsPrintData.Title = TextProvider.GetText("WlanDistanceCalculator.Summary.ClientsTitle");

      var participantsExtended = _summaryViewModel.GetSummaryParticipantsTableExtended();
      clientsPrintData.Participants = clientsPrintData.Participants.Concat(participantsExtended);


      return clientsPrintData;
    }

    private SummaryPrintObject GetSummarySettings()
    {
      // The title set here replaces any title the summary page put on the settings print object.
      var settingsPrintObject = _summaryViewModel.GetSettingsValueForSummaryPrinting();
      settingsPrintObject.Title = TextProvider.GetText("WlanDistanceCalculator.Summary.PropertiesTitle");

      return settingsPrintObject;
    }

    /// <summary>
    /// Reads the stretch through the graphic page's stretch view model, so a GraphicViewModel built
    /// by GetPages must exist.
    /// </summary>
    private StretchPrintObject GetSummaryStretch()
    {
      var stretchPrintObject = _graphicViewModel.PropertiesStretchViewModel.BuildStretchPrintData();
      stretchPrintObject.Title = TextProvider.GetText("WlanDistanceCalculator.Summary.Stretch");

      return stretchPrintObject;
    }

    private bool OnCollapseExpanderCanExecute()
    {
      return true;
    }

    private void OnCollapseExpanderExecute()
    {
      ExpanderCollapsedGraphic = true;
      ExpanderCollapsedSettings = true;
      ExpanderCollapsedResult = true;
      ExpanderCollapsedSummary = true;
    }

    private bool OnOpenExpanderCanExecute()
    {
      return true;
    }

    private void OnOpenExpanderExecute()
    {
      ExpanderCollapsedGraphic = false;
      ExpanderCollapsedSettings = false;
      ExpanderCollapsedResult = false;
      ExpanderCollapsedSummary = false;
    }

    /// <summary>
    /// Paper printing is enabled under exactly the same condition as PDF export.
    /// </summary>
    private bool OnPrintConfigurationToPaperCanExecute()
    {
      return OnPrintConfigurationToPdfCanExecute();
    }
    private void OnPrintConfigurationToPaperExecute()
    {
      OnWlanDistanceConfigurationExport(PrintFormats.Printer);
    }

    /// <summary>
    /// Export is allowed only once a result page exists and reports its configuration as completed.
    /// </summary>
    private bool OnPrintConfigurationToPdfCanExecute()
    {
      //gültiges Ergebnis
      if ((null != ResultViewModel) && ResultViewModel.ConfigurationCompleted)
      {
        return true;
      }

      return false;
    }

    private void OnPrintConfigurationToPdfExecute()
    {
      OnWlanDistanceConfigurationExport(PrintFormats.Pdf);
    }

    /// <summary>
    /// Runs through the summary page's ResultRefresh so both print buttons re-query their
    /// can-execute state after the results change.
    /// </summary>
    private void OnResultRefresh()
    {
      PrintConfigurationToPdf.RaiseCanExecuteChanged();
      PrintConfigurationToPaper.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// For PDF, a save dialog picks the target first: a missing dialog service or an empty file
    /// name, as after cancelling, ends the export without output. Printer output keeps an empty
    /// target path.
    /// </summary>
    private void OnWlanDistanceConfigurationExport(PrintFormats printFormat)
    {
      string path = string.Empty;

      //save popup
      if (printFormat != PrintFormats.Printer)
      {
        if (_metaInfos.DialogService == null)
        {
          return;
        }

        var dialog = _metaInfos.DialogService.CreateSaveFileDialog("pdf", "");
        dialog.ShowDialog();
        if (string.IsNullOrEmpty(dialog.FileName))
        {
          return;
        }

        //save path
        path = dialog.FileName;
      }

      try
      {
        if (_metaInfos.PrintingService == null)
        {
          return;
        }

        var printOptions = new PrintOptions
        {
          TargetPath = path,
          TargetFormat = printFormat
        };

        // The data folder path is joined to the relative part by plain concatenation, so it needs
        // a trailing separator.
        string templatePath = ConfigurationHelper.DataFolderPath + @"Printing\Templates\WlanDistanceCalculatorTemplate.mrt";

        // Builds the same four sections that GetPrintData returns, wrapped in one object under a
        // fixed data name together with the template path.
        var printData = new Base.Printing.PrintData(new WlanPrintObject
        {
          WlanHeader = TextProvider.GetText("WlanDistanceCalculator.AppModule.Tilte"),
          SummaryPrintObject = GetSummarySettings(),
          StretchPrintObject = GetSummaryStretch(),
          BuildClientsPrintObject = GetSummaryParticipants(),
          ResultPrintObject = GetResultDataTable()
        }, "WlanDistanceCalculatorData", templatePath);

        _metaInfos.PrintingService.Manager.Print(printOptions, printData);

        // Opening the saved file has its own try block, so a failure there is logged separately
        // and the print is not treated as failed.
        try
        {
          // Only a PDF export with a target path is opened afterwards; printer output stops here.
          if ((string.IsNullOrEmpty(printOptions.TargetPath)) || (printOptions.TargetFormat != PrintFormats.Pdf))
          {
            return;
          }
          // Hands the file path to the shell, which opens it with its associated program.
          Process.Start(printOptions.TargetPath);
        }
        catch (Exception exc)
        {
          _metaInfos.Logger.Error(exc, typeof(IPrintingService).FullName);
        }
      }
      catch (Exception exc)
      {
        // Any failure while building or printing, such as a page view model that GetPages has not
        // built yet, is logged with this view model as context instead of being rethrown.
        _metaInfos.Logger.Error(exc, this);
      }
    }


    /// <summary>
    /// Without a selected device, the view is marked loaded, flagged as having no current item, and
    /// no core is created. A null core returns before Reset, leaving the state from the base
    /// refresh. Otherwise state is reset and Loaded is set before the new core is passed to the
    /// Refresh overload.
    /// </summary>
    public override void Refresh()
    {
      base.Refresh();

      var currentDevice = _getSelectedDevice();
      if (null == currentDevice)
      {
        Loaded = true;
        HasNoCurrentIdentifiable = true;
        return;
      }

      var core = _createCore();

      if (core == null)
      {
        return;
      }

      Reset();
      Loaded = true;
      Refresh(core);
    }

    /// <summary>
    /// The service comes from the global service locator, which must be set up before construction.
    /// The dictionary is fetched only here, so it is not reloaded when the selected device changes.
    /// </summary>
    private void SetRadioLicences()
    {
      var productSpecificService = ServiceLocator.Current.GetInstance<IProductSpecificService>();
      _radioLicences = productSpecificService.GetRadioLicenceDictionary();
    }
  }

  #endregion

}

using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
using Cyravex.Windows;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Windows.Forms;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Popups
{

  /// <summary>
  /// ViewModel für das GraphicExport- Popup. Speichert das entspr. Business-Object (z.B. Slot) als Grafik
  /// </summary>
  public class GraphicExportViewModel : BasePopupViewModel
  {
    #region Constants

    /// <summary>
    /// Vector-Filter für eine Vektorgrafik
    /// </summary>
    private const string VectorGraphicFilter = "Vector|*.svg";

    /// <summary>
    /// Filter für eine Normal-Grafik
    /// </summary>
    private const string NormalGraphicFilter = "PNG|*.png|JPEG|*.jpg|Bitmap|*.bmp|GIF|*.gif";

    #endregion Constants

    #region Private Fields

    /// <summary>
    /// Hier die Instanz des Business-Objects welches gemalt werden soll
    /// </summary>
    private IIdentifiable<string> _currentBusinessObject;

    /// <summary>
    /// Nummerierung der Slots mit anzeigen?
    /// </summary>
    private bool? _displaySlotNames;

    /// <summary>
    /// Der Grafik-Content
    /// </summary>
    private object _exportContent;

    /// <summary>
    /// Wird die Grafik gerade erstellt?
    /// </summary>
    private bool _isGraphicGenerating;

    /// <summary>
    /// Die Auflösung der gewählten Grafik
    /// </summary>
    private Resolutions _selectedResolutions;

    /// <summary>
    /// Wird in die Zwischenablage exportiert
    /// </summary>
    private bool _useClipborad;

    /// <summary>
    /// Das Device wird exportiert?
    /// </summary>
    private bool? _useDevice;

    /// <summary>
    /// Eine normale Grafik wird genutzt?
    /// </summary>
    private bool _useNormalGraphic;

    /// <summary>
    /// Der Rack wird exportiert?
    /// </summary>
    private bool? _useRack;

    /// <summary>
    /// Der Slot wird exportiert?
    /// </summary>
    private bool? _useSlot;

    /// <summary>
    /// Eine Vektorgrafik wird genuzt?
    /// </summary>
    private bool _useVectorGraphic;

    /// <summary>
    /// Slots ohne Slot-Module mit anzeigen
    /// </summary>
    private bool? _withEmptySlots = true;

    /// <summary>
    /// Verarbeitet die Grafik, sobald der laufende Export abgeschlossen ist
    /// </summary>
    private Action<object> _pendingExportAction;

    #endregion Private Fields

    #region Public Constructors

    /// <summary>
    /// Konstruktor
    /// </summary>
    /// <param name="core"></param>
    public GraphicExportViewModel(ConfiguratorCore core) : base(core, PopupTypes.GraphicExport)
    {
    }

    #endregion Public Constructors

    #region Public Properties

    /// <summary>
    /// Führt die Handlung aus
    /// Kopiert u.U. die Grafik in die Zwischenablage oder fragt nach einem Speicherort
    /// </summary>
    public DelegateCommand ApplyCommand { get; set; }

    /// <summary>
    /// Hier wird festgelegt ob die Slots auch anhand ihrer Nummerierung gekennzeichnet werden sollen
    /// </summary>
    public bool? DisplaySlotNames
    {
      get { return _displaySlotNames; }
      set
      {
        if (_displaySlotNames == value)
        {
          return;
        }
        _displaySlotNames = value;

        // Unlike the other options, this regenerates through the plain refresh, which does not set
        // IsGraphicGenerating, and always at normal resolution.
        RefeshExportContent(Resolutions.Normal);

        RaisePropertyChanged(() => DisplaySlotNames);
      }
    }

    /// <summary>
    /// Speichert die zu exportierende Grafik
    /// </summary>
    public object ExportContent
    {
      get { return _exportContent; }
      set
      {
        _exportContent = value;
        RaisePropertyChanged(() => ExportContent);
      }
    }

    /// <summary>
    /// Wird die Grafik gerade erstellt?
    /// 
    /// Weil der Export des GraphicPresenters asynchron läuft, muss von der GUI her geprüft werden,
    /// ob noch gewartet werden muss bevor die Grafik verarbeitet wird
    /// </summary>
    public bool IsGraphicGenerating
    {
      get { return _isGraphicGenerating; }
      set
      {
        _isGraphicGenerating = value;
        RaisePropertyChanged(() => IsGraphicGenerating);
      }
    }

    /// <summary>
    /// Legt die Auflösungsstufe der Grafik fest.
    /// Ändert sich diese, so wird die Grafik neu erstellt
    /// </summary>
    public Resolutions SelectedResolutuion
    {
      get { return _selectedResolutions; }
      set
      {
        _selectedResolutions = value;
        RefeshExportContentAsync(_selectedResolutions);
        RaisePropertyChanged(() => SelectedResolutuion);
      }
    }

    /// <summary>
    /// Wird die Grafik in die Zwischenablage kopiert?
    /// </summary>
    public bool UseClipborad
    {
      get { return _useClipborad; }
      set
      {
        _useClipborad = value;
        RaisePropertyChanged(() => UseClipborad);
      }
    }

    /// <summary>
    /// Wird das gewählte Device exportiert?
    /// Der Slot und der Rack werden zurückgesetzt
    ///
    /// dann wird die Grafik neu erstellt
    /// </summary>
    public bool? UseDevice
    {
      get { return _useDevice; }
      set
      {
        _useDevice = value;
        if (_useDevice == true)
        {
          // A null slot flag means the slot option does not apply to this business object (see
          // Dispose); it stays null so it remains unavailable.
          if (_useSlot != null)
          {
            _useSlot = false;
          }
          _useRack = false;

          // The device graphic is always rebuilt at normal resolution, not at the selected
          // resolution.
          RefeshExportContentAsync(Resolutions.Normal);
        }
        RaisePropertyChanged(() => UseDevice);
      }
    }

    /// <summary>
    /// Wird eine normale Grafik genutzt?
    /// </summary>
    public bool UseNormalGraphic
    {
      get { return _useNormalGraphic; }
      set
      {
        _useNormalGraphic = value;
        RaisePropertyChanged(() => UseNormalGraphic);
      }
    }

    /// <summary>
    /// Wird der gewählte Rack exportiert?
    /// Der Slot und das Device werden zurückgesetzt
    ///
    /// dann wird die Grafik neu erstellt
    /// </summary>
    public bool? UseRack
    {
      get { return _useRack; }
      set
      {
        _useRack = value;
        if (_useRack == true)
        {
          if (_useSlot != null)
          {
            _useSlot = false;
          }
          _useDevice = false;

          RefeshExportContentAsync(Resolutions.Normal);
        }
        RaisePropertyChanged(() => UseRack);
      }
    }

    /// <summary>
    /// Wird der gewählte Slot exportiert?
    /// Der Rack und das Device werden zurückgesetzt
    ///
    /// Dann wird die Grafik neu erstellt
    /// </summary>
    public bool? UseSlot
    {
      get { return _useSlot; }
      set
      {
        _useSlot = value;
        if (_useSlot == true)
        {
          _useRack = false;
          _useDevice = false;
          // Unlike device and rack, the slot graphic is rebuilt at the selected resolution.
          RefeshExportContentAsync(SelectedResolutuion);
        }
        RaisePropertyChanged(() => UseSlot);
      }
    }

    /// <summary>
    /// Wird eine Vektorgrafik genutzt?
    /// </summary>
    public bool UseVectorGraphic
    {
      get { return _useVectorGraphic; }
      set
      {
        _useVectorGraphic = value;
        RaisePropertyChanged(() => UseVectorGraphic);
      }
    }

    /// <summary>
    /// Werden leere Slots mit angezeigt?
    /// Nur wenn diese Info nicht verfügbar ist
    /// wird null geliefert
    /// </summary>
    public bool? WithEmptySlots
    {
      get { return _withEmptySlots; }
      set
      {
        _withEmptySlots = value;
        // The graphic is regenerated on every assignment, even when the value is unchanged.
        RefeshExportContentAsync(Resolutions.Normal);
        RaisePropertyChanged(() => WithEmptySlots);
      }
    }

    #endregion Public Properties

    #region Private Methods

    /// <summary>
    /// Kopiert die gewählte Grafik in die Zwischenablage
    /// </summary>
    private void CopyBusinessObjectToClipboard()
    {
      // The graphic is copied and the popup closed from the completion callback of the refresh.
      _pendingExportAction = content =>
      {
        ConfiguratorLayoutHelper.CopyToClipboard(content, SelectedResolutuion);
        SimplyClosePopup();
      };
      RefeshExportContentAsync(SelectedResolutuion);
    }

    #endregion Private Methods

    #region Public Methods

    /// <summary>
    /// Deregistieren aller Events usw.
    /// </summary>
    public override void Dispose()
    {
      base.Dispose();
      // The graphic resources are released before the reference is dropped; the options are set to
      // null so that they read as not applicable.
      ConfiguratorLayoutHelper.DisposeGraphicExportContent(ExportContent);
      ExportContent = null;

      _useSlot = null;
      _useRack = null;
      _useDevice = null;
      _currentBusinessObject = null;
      _withEmptySlots = null;
      _pendingExportAction = null;
    }

    /// <summary>
    /// Kann die Grafik gespeichert werden?
    /// Eine Exportgrafik muss prinzipiell vorhanden sein
    /// </summary>
    /// <returns></returns>
    private bool OnApplyCommandCanExecute()
    {
      return ExportContent != null;
    }

    /// <summary>
    /// Führt die Handlung aus
    /// Kopiert u.U. die Grafik in die Zwischenablage oder fragt nach einem Speicherort
    /// </summary>
    private void OnApplyCommandExecute()
    {
      if (UseClipborad)
      {
        CopyBusinessObjectToClipboard();
        return;
      }

      var dialog = ServiceHelper.DialogService.CreateSaveFileDialog("", "");

      if (UseVectorGraphic)
      {
        dialog.Filter = VectorGraphicFilter;
      }
      else if (UseNormalGraphic)
      {
        dialog.Filter = NormalGraphicFilter;
      }
      else
      {
        // With neither format chosen, the popup closes without any export.
        SimplyClosePopup();
        return;
      }

      if (dialog.ShowDialog() != DialogResult.OK)
      {
        SimplyClosePopup();
        return;
      }

      var success = false;
      if (UseVectorGraphic)
      {
        success = SaveBusinessObjectAsVectorGraphic(dialog.FileName);
      }
      else if (UseNormalGraphic)
      {
        success = SaveBusinessObjectAsNormalGraphic(dialog.FileName);
      }
      // On failure the popup stays open so another path can be chosen; a normal graphic closes
      // the popup once it has been saved.
      if (success && UseVectorGraphic)
      {
        SimplyClosePopup();
      }
    }

    /// <summary>
    /// Übernimmt die von der API fertig erstellte Grafik
    /// </summary>
    private void OnExportCompletedCallback(object exportGraphic)
    {
      ExportContent = exportGraphic;

      RefreshCommand();

      IsGraphicGenerating = false;

      var pendingExportAction = _pendingExportAction;
      _pendingExportAction = null;
      pendingExportAction?.Invoke(exportGraphic);
    }

    /// <summary>
    /// Legt die Vorbelegung der Export-Optionen abhängig vom Business-Object fest
    /// </summary>
    /// <param name="businessObject"></param>
    private void PredefineGraphExportDatas(IIdentifiable<string> businessObject)
    {
      if (businessObject is Cyravex.Business.SelectionTool.Model.Slot)
      {
        // For a slot, all three scopes are offered and device is preselected; slot numbering is on
        // and empty slots are off.
        _useSlot = false;
        _useRack = false;
        _displaySlotNames = true;
        _withEmptySlots = false;
      }
      else if (businessObject is Cyravex.Business.SelectionTool.Model.Rack)
      {
        _useRack = false;
        // For a rack, slot options do not apply and stay null; _useSlot keeps its previous value.
        _displaySlotNames = null;
        _withEmptySlots = null;
      }
      // Device is the default scope for every business object, and the clipboard is the default
      // target.
      _useDevice = true;
      _useClipborad = true;
      _selectedResolutions = Resolutions.Normal;
      _currentBusinessObject = businessObject;

      // This call fires the first export, so the fields above must already be set; the backing
      // fields are used so that no setter starts its own export.
      RefeshExportContentAsync(_selectedResolutions);
    }

    /// <summary>
    /// Erstellt die Grafik neu
    /// </summary>
    /// <param name="resolution"></param>
    private void RefeshExportContent(Resolutions resolution)
    {
      var graphicmetaInfos = new GraphicMetaInfos(ServiceHelper.SolutionGraph, ServiceHelper.ProductService, ServiceHelper.Logger, ImageTypes.Graphic);
      // A null option, meaning not applicable, is treated as off.
      graphicmetaInfos.WithEmptySlot = WithEmptySlots ?? false;
      graphicmetaInfos.DisplaySlotNumbers = DisplaySlotNames ?? false;
      var metaInfos = graphicmetaInfos;

      //Hier muss überprüft werden, wie das aktuelle element aussieht
      IGraphicPresenterArea area = null;

      if (UseSlot == true)
      {
        area = GraphicPresenterFactory.GetGraphicPresenter(_currentBusinessObject as Slot, metaInfos, null);
      }
      else if (UseRack == true)
      {
        Rack rack = null;

        if (_currentBusinessObject is Slot)
        {
          // For a slot, the rack is the slot's parent in the solution graph.
          rack = ServiceHelper.SolutionGraph.GetParent<Rack>(_currentBusinessObject as Slot);
        }
        else if (_currentBusinessObject is Rack)
        {
          rack = _currentBusinessObject as Rack;
        }

        if (null == rack)
        {
          // Without a rack, this returns without calling the completion callback, so
          // IsGraphicGenerating stays true and ExportContent keeps its previous graphic.
          return;
        }

        area = GraphicPresenterFactory.GetGraphicPresenter(rack, metaInfos, null);
      }
      else if (UseDevice == true)
      {
        var device = ServiceHelper.SolutionGraph.GetParent<Device>(_currentBusinessObject);
        if (null == device)
        {
          // Same as for a missing rack: the generating flag is not cleared here.
          return;
        }

        area = GraphicPresenterFactory.GetGraphicPresenter(device, metaInfos, null);
      }
      // When no scope is selected, or the slot cast fails, the content is cleared and ApplyCommand
      // becomes disabled.
      if (null == area)
      {
        OnExportCompletedCallback(null);
        return;
      }

      // The presenter calls OnExportCompletedCallback when it finishes, which clears
      // IsGraphicGenerating and re-evaluates ApplyCommand. The resolution enum is passed as its
      // numeric value.
      area.ExportImageAsync(OnExportCompletedCallback, ImageEncoders.Png, ImageExportFormats.Svg, Convert.ToDouble(resolution));
    }

    /// <summary>
    /// Erstellt auch die Grafik neu
    /// und markiert die Grafik vorher als in Erstellung
    /// </summary>
    /// <param name="resolution"></param>
    private void RefeshExportContentAsync(Resolutions resolution)
    {
      // The flag has to be set before the export starts, because the callback may clear it
      // synchronously.
      IsGraphicGenerating = true;
      RefeshExportContent(resolution);
    }

    /// <summary>
    /// Initaliziert das ViewModel neu.
    /// </summary>
    public override void Refresh(object additionalInfos)
    {
      base.Refresh(additionalInfos);

      var businessObject = additionalInfos as IIdentifiable<string>;
      if (null == businessObject)
      {
        // Without a business object, the error popup is shown and the options are left
        // uninitialized.
        ServiceHelper.Logger.Error(new Exception("no business object set on mdc graphic export view"), this);
        ConfiguratorLayoutHelper.RaiseOpenInfoPopup(PopupTypes.Error, PopupAreas.Center, null);
        return;
      }

      PredefineGraphExportDatas(businessObject);
    }

    internal override void RefreshCommand()
    {
      base.RefreshCommand();
      ApplyCommand?.RaiseCanExecuteChanged();
    }

    internal override void RegistCommands()
    {
      base.RegistCommands();
      ApplyCommand = new DelegateCommand(OnApplyCommandExecute, OnApplyCommandCanExecute);
    }

    /// <summary>
    /// Exportiert aktuellen Datenstand in eine normale Grafik
    /// </summary>
    /// <returns></returns>
    private bool SaveBusinessObjectAsNormalGraphic(string filePath)
    {
      if (string.IsNullOrEmpty(filePath))
      {
        return false;
      }
      // As with the clipboard, the image is saved and the popup closed once the refresh completes.
      _pendingExportAction = content =>
      {
        ConfiguratorLayoutHelper.SaveAsNormalImage(filePath, content);
        SimplyClosePopup();
      };
      RefeshExportContentAsync(SelectedResolutuion);

      return true;
    }

    /// <summary>
    /// Prüft den Pfad für den Export als Vektorgrafik
    /// </summary>
    /// <returns></returns>
    private bool SaveBusinessObjectAsVectorGraphic(string filePath)
    {
      // Only the path is checked here; nothing is written for the vector format.
      return !string.IsNullOrEmpty(filePath);
    }

    /// <summary>
    /// Führt die Handlung aus
    /// indem das Popup geschlossen wird
    /// </summary>
    private void SimplyClosePopup()
    {
      // This blocks until the close command completes.
      ClosePopupCommand?.Execute(null).Wait();
    }

    internal override void UnregistCommands()
    {
      base.UnregistCommands();
      ApplyCommand = null;
    }

    #endregion Public Methods
  }
}

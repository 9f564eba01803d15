/*
 * Builds and drives the product overview of a configurator: rack view models for the core's
 * current device are built on a background task, then, on the core's scheduler, placed in Racks,
 * given an initial slot selection and linked by action connections. Single, Ctrl-toggle and
 * Shift-range selection, plus marking raised by the core, all share one internal selection list,
 * and each change is pushed to the core's SelectedSlots or SelectedRacks and to the business state
 * machine. Context-menu and drag-and-drop handlers turn UI actions into core calls, commands or
 * popups. UpdateRacks and UpdateSlots bring the existing view models back in line with the
 * solution graph after it changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.Commands;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Tasks;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core.ValueObjects;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Configurator.Details;
using Cyravex.Units;
using Cyravex.Windows;
using Cyravex.Windows.DragAndDrop;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Configurator
{
  /// <summary>
  /// Holds racks and slots as view models; slot view models nest through SubSlots, so most lookups
  /// flatten them with GetAllSlotViewModel before searching.
  /// </summary>
  public class ProductOverviewViewModel : MdcBaseViewModel, IDataReceiver
  {
    #region PRIVATE FIELDS

    /// <summary>
    /// Lazily created by ActionConnections and rebuilt by DefineActionConnections, which disposes
    /// the old presenters first; Dispose sets it to null, so a later read of the property yields a
    /// new empty collection.
    /// </summary>
    private ObservableCollection<IActionConnectionPresenter> _actionConnections;
    /// <summary>
    /// Supplies the current device, module id, scheduler and selection setters; Dispose sets it to
    /// null, and many handlers below return early when it is null.
    /// </summary>
    private ConfiguratorCore                                 _core;
    private bool                                             _isDefineProductOverviewRunning;
    /// <summary>
    /// Current selection in click order, holding racks or slots; the selection methods clear it
    /// when the other kind is picked. The Shift-range methods treat its first matching entry as the
    /// range anchor, and the IsSelected flags of its entries are kept in step with it.
    /// </summary>
    private List<SelectableViewModelBase>                    _internalSelectedItems = new List<SelectableViewModelBase>();
    /// <summary>
    /// Starts as true and is recomputed from the first switch rack each time DefineProductMetaInfos
    /// runs.
    /// </summary>
    private bool                                             _isVerticlaRacksOrientation = true;
    /// <summary>
    /// ResortRacks replaces this instance with a sorted copy instead of reordering it, so bindings
    /// learn of the new order only through the Racks change notification.
    /// </summary>
    private ObservableCollection<RackViewModel>              _racks;

    #endregion

    #region CONSTRUCTOR

    /// <summary>
    /// RegistCommands runs before the asynchronous build, so SingleSelectionCommand exists when the
    /// build's continuation selects a slot; _core must be set first because RegistEvents subscribes
    /// to it.
    /// </summary>
    public ProductOverviewViewModel(ConfiguratorCore core)
    {
      _core = core;
      RegistCommands();
      RegistEvents();
      // Passing true lets the device's DefaultSlotSelection or FallbackDefaultSlotSelection
      // property be tried when the core has no remembered selection.
      DefineProductOverviewAsync(true);
    }
    #endregion

    #region PUBLIC PROPERTIES

    #region ActionConnections

    public ObservableCollection<IActionConnectionPresenter> ActionConnections
    {
      // Created on first read so bindings never see null; the same pattern is used by Racks.
      get { return _actionConnections ?? (_actionConnections = new ObservableCollection<IActionConnectionPresenter>()); }
    }
    #endregion

    #region ConfiguredHeightText

    /// <summary>
    ///   Gets the configured height text.
    /// </summary>
    /// <value>The configured height text.</value>
    public string ConfiguredHeightText
    {
      // The getter raises no change of its own; DefineProductMetaInfos and UpdateRacks raise
      // ConfiguredHeightText and ConfiguredWidthText after the racks change.
      get { return DeviceDimensionHelper.GetText("Limits.DeviceDimension.Height", _core.CurrentDevice); }
    }
    #endregion

    #region ConfiguredWidthText

    /// <summary>
    ///   Gets the configured width text.
    /// </summary>
    /// <value>The configured width text.</value>
    public string ConfiguredWidthText
    {
      get { return DeviceDimensionHelper.GetText("Limits.DeviceDimension.Width", _core.CurrentDevice); }
    }
    #endregion  

    #region HasSwitchRacks

    /// <summary>
    ///   Gets a value indicating whether this instance has switch racks.
    /// </summary>
    /// <value><c>true</c> if this instance has switch racks; otherwise, <c>false</c> .</value>
    public bool HasSwitchRacks
    {
      get
      {
        var rackAreaviewModels = Racks;
        // The == true comparison turns a null result of the null-conditional call into false.
        return rackAreaviewModels?.Any(r => r.RackType == RackTypes.Switch) == true;
      }
    }
    #endregion

    #region IsDefineProductOverviewRunning

    /// <summary>
    ///   Gets or sets a value indicating whether this instance is define product overview running.
    /// </summary>
    /// <value><c>true</c> if this instance is define product overview running; otherwise, <c>false</c> .</value>
    public bool IsDefineProductOverviewRunning
    {
      get { return _isDefineProductOverviewRunning; }
      set
      {
        _isDefineProductOverviewRunning = value;
        RaisePropertyChanged(() => IsDefineProductOverviewRunning);
      }
    }
    #endregion

    #region IsVerticlaRacksOrientation

    /// <summary>
    ///   Gets or sets a value indicating whether this instance is verticla racks orientation.
    /// </summary>
    /// <value><c>true</c> if this instance is verticla racks orientation; otherwise, <c>false</c> .</value>
    public bool IsVerticlaRacksOrientation
    {
      get { return _isVerticlaRacksOrientation; }
      set
      {
        _isVerticlaRacksOrientation = value;
        RaisePropertyChanged(() => IsVerticlaRacksOrientation);
      }
    }
    #endregion

    #region MultiCtrlSelectionCommand

    /// <summary>
    /// Created in RegistCommands and set to null by UnregistCommands; OnMarkFromOutside and
    /// UpdateCurrentSelection return without effect while it is null.
    /// </summary>
    public DelayedDelegateCommand<SelectableViewModelBase> MultiCtrlSelectionCommand { get; set; }
    #endregion

    #region MultiShiftSelectionCommand

    public DelayedDelegateCommand<SelectableViewModelBase> MultiShiftSelectionCommand { get; set; }
    #endregion

    #region OpenArticlePropertiesCommand

    /// <summary>
    ///   Gets or sets the open article properties command.
    /// </summary>
    /// <value>The open article properties command.</value>
    public DelayedDelegateCommand<SelectableViewModelBase> OpenArticlePropertiesCommand { get; set; }
    #endregion

    #region PanelControlModuleType

    /// <summary>
    ///   Gets a value indicating whether [panel control module type].
    /// </summary>
    /// <value><c>true</c> if [panel control module type]; otherwise, <c>false</c> .</value>
    public bool PanelControlModuleType
    {
      // Same module-name comparison that GetPanelControlRacks uses to decide whether to add a
      // panel control rack.
      get { return _core != null && _core.ModuleNameId == "PanelControlConfigurator"; }
    }
    #endregion

    #region ProductDefaultZoomFactor

    /// <summary>
    ///   Gets the product default zoom factor.
    /// </summary>
    /// <value>The product default zoom factor.</value>
    public double ProductDefaultZoomFactor
    {
      // A fixed value that does not follow the user's zoom setting in ProductZoomFactor.
      get { return 0.6d; }
    }
    #endregion

    #region ProductZoomFactor

    /// <summary>
    ///   Gets the product zoom factor.
    /// </summary>
    /// <value>The product zoom factor.</value>
    public double ProductZoomFactor
    {
      // Read from the shared UI settings; OnZoomFactorChanged re-raises this property when the
      // setting changes.
      get { return Core.UI.UISettings.ZoomFactor; }
    }
    #endregion

    #region Racks

    public ObservableCollection<RackViewModel> Racks
    {
      get { return _racks ?? (_racks = new ObservableCollection<RackViewModel>()); }
    }
    #endregion

    #region SelectBeforContextMenuCommand

    public DelayedDelegateCommand<SelectableViewModelBase> SelectBeforContextMenuCommand { get; set; }
    #endregion

    #region SingleSelectionCommand

    public DelayedDelegateCommand<SelectableViewModelBase> SingleSelectionCommand { get; set; }
    #endregion
    #endregion

    #region EVENT METHODS

    /// <summary>
    /// Accepts the same two drag sources that ReceiveData handles; any other payload type or source
    /// is refused.
    /// </summary>
    public bool CanReceiveData(object data)
    {
      var dragAndDropContainer = data as DragAndDropContainer;
      if (dragAndDropContainer == null)
      {
        return false;
      }

      return
        dragAndDropContainer.Source == DragAndDropSource.Catalog ||
        dragAndDropContainer.Source == DragAndDropSource.Slot;
    }

    /// <summary>
    /// Rebuilds the connection presenters from scratch: old ones are disposed and removed, each
    /// top-level slot refreshes its connections, and only then are the action fields collected and
    /// passed to the factory. Only the direct Slots of each rack are visited here, not their
    /// SubSlots.
    /// </summary>
    private void DefineActionConnections()
    {
      // clear existing
      ActionConnections.ForEach(item => item.Dispose());
      // Clearing after disposing keeps disposed presenters out of the bound collection.
      ActionConnections.Clear();

      // action fields are only set for SlotAreaVm, so we search for all of them
      Racks
        .SelectMany(rackArea => rackArea.Slots)
        .ForEach(slot => slot.RefreshConnections());

      // The ActionFields list is read after every slot's RefreshConnections has run, so the
      // factory sees the refreshed fields.
      var actionFieldsMetaInfo = new ActionFieldMetaInfo(ServiceHelper.Logger)
                                 {
                                   ActionFieldsType = ActionFieldsTypes.Connections,
                                   ProductService   = ServiceHelper.ProductService,
                                   SolutionGraph    = ServiceHelper.SolutionGraph,
                                   Device           = _core.CurrentDevice,
                                   ActionFields     = Racks.SelectMany(rackArea => rackArea.Slots.SelectMany(slotArea => slotArea.ActionFields)).ToList()
                                 };

      ActionConnections.AddRange(ActionFieldsFactory.GetActionConnections(actionFieldsMetaInfo));
    }

    /// <summary>
    /// Runs on the core's scheduler after the continuation in DefineProductOverviewAsync has
    /// emptied Racks. Order matters: orientation, then racks added, then graphic refresh allowed,
    /// then a selection chosen, then connections defined, then the derived properties raised.
    /// </summary>
    private void DefineProductMetaInfos(IEnumerable<RackViewModel> racks, bool preferredDefaultSlotSelection)
    {
      // The sequence must be an IList to pass; DefineProductOverview returns a List, but any other
      // non-list sequence makes the method return without adding racks.
      var enumerable = racks as IList<RackViewModel>;
      if (enumerable == null || !enumerable.Any())
      {
        return;
      }

      if (_core == null)
      {
        return;
      }

      // Computed from the incoming racks before they are added, so the orientation binding updates
      // before the racks appear.
      IsVerticlaRacksOrientation = IsRacksOrientationVertical(racks);

      // Appends to Racks, which the continuation cleared just before this call.
      Racks.AddRange(enumerable);

      Racks.ForEach(rackArea => rackArea.AllowGraphicRefresh());

      // The core's remembered selection for the device takes priority; its Slot objects are mapped
      // to view models with GetSuitableSlotViewModels.
      List<Slot> slotToSelect = _core.GetLastSlotSelection(_core.CurrentDevice).ToList();
      if (slotToSelect.Any())
      {
        // This pushes the restored slots to the core and refreshes slot commands, but does not set
        // IsSelected or fill _internalSelectedItems.
        SelectSlotsInBusinessContext(GetSuitableSlotViewModels(slotToSelect.ToArray()).ToArray());
      }
      else
      {
        // Both property values are read here only to decide whether SetDefaultSlotSelection is
        // worth calling; it reads them again itself.
        bool setDefaultSuccess = false;
        var  defaultSlot       = ServiceHelper.ProductService.GetArticlePropertyValue(_core.CurrentDevice.DeviceTypeId, "DefaultSlotSelection").AsString();
        var  fallBackDefault   = ServiceHelper.ProductService.GetArticlePropertyValue(_core.CurrentDevice.DeviceTypeId, "FallbackDefaultSlotSelection").AsString();

        // Only the constructor passes true, so this default-property path is tried at most on the
        // first build.
        if (preferredDefaultSlotSelection)
        {
          if (!string.IsNullOrEmpty(defaultSlot) || !string.IsNullOrEmpty(fallBackDefault))
          {
            setDefaultSuccess = SetDefaultSlotSelection();
          }
        }

        // Fallback chain in breadth-first slot order: first slot with no articles in the solution
        // graph, else the first slot at all. Example: top-level slots A (occupied) and B (empty)
        // select B; if both are occupied, A is selected.
        if (!setDefaultSuccess)
        {
          // select first slot without articles
          if (!SelectSlot(viewModel => !ServiceHelper.SolutionGraph.GetArticles(viewModel.Slot).Any()))
          {
            // select first slot
            SelectSlot(viewModel => true);
          }
        }
      }

      // Connections are built after selection, and the three derived properties are raised because
      // their getters raise nothing themselves.
      DefineActionConnections();
      RaisePropertyChanged(() => HasSwitchRacks);
      RaisePropertyChanged(() => ConfiguredHeightText);
      RaisePropertyChanged(() => ConfiguredWidthText);
    }

    /// <summary>
    /// Runs on a thread-pool task and only reads the graph and creates view models; Racks is filled
    /// later on the core's scheduler.
    /// </summary>
    private IEnumerable<RackViewModel> DefineProductOverview()
    {
      if (_core == null)
      {
        return Enumerable.Empty<RackViewModel>();
      }

      var pcRacks = GetPanelControlRacks().ToList();
      // Racks are ordered by their graph position and kept only when their group names contain
      // ExtenderModule, Switch or Rack. Example: a rack grouped only as Switch is kept; a rack
      // with none of the three names is dropped.
      var rackViewModels = ServiceHelper.SolutionGraph.GetRacks(_core.CurrentDevice, false)
                                        .OrderBy(rack => RackHelper.GetRackPosition(ServiceHelper.SolutionGraph, rack))
                                        .Select(rack => new { rack, groupNames = ServiceHelper.GroupService.GetGroupNames(rack.Mlfb).ToList() })
                                        .Where(a => a.groupNames.Contains("ExtenderModule") || a.groupNames.Contains("Switch") || a.groupNames.Contains("Rack"))
                                        .Select(a => new RackViewModel(_core, a.rack))
                                        .ToList();
      // Any panel control rack is placed before the graph racks.
      pcRacks.AddRange(rackViewModels);
      return pcRacks;
    }
    #endregion

    /// <summary>
    /// Yields at most one view model: for the panel control module it takes the first module of the
    /// device that is not plugged, builds a new rack from its Mlfb and wraps both in a
    /// PanelControlRackViewModel.
    /// </summary>
    private IEnumerable<RackViewModel> GetPanelControlRacks()
    {
      if (_core.ModuleNameId != "PanelControlConfigurator")
      {
        return Enumerable.Empty<RackViewModel>();
      }

      var panelControlModule = ServiceHelper.SolutionGraph.GetModulesNotPlugged(_core.CurrentDevice).ToList().FirstOrDefault();
      if (panelControlModule == null)
      {
        return Enumerable.Empty<RackViewModel>();
      }

      var rack = SolutionFactory.CreateRack(panelControlModule.Mlfb);
      return Enumerable.Repeat(new PanelControlRackViewModel(_core, rack, panelControlModule, _core.CurrentDevice), 1);
    }

    /// <summary>
    /// Sets the running flag, builds the racks on the default scheduler, then continues on the
    /// core's scheduler to replace Racks. The flag is reset on both the failure and the success
    /// path.
    /// </summary>
    private void DefineProductOverviewAsync(bool preferredDefaultSlotSelection = false)
    {
      IsDefineProductOverviewRunning = true;
      // DenyChildAttach keeps tasks started inside DefineProductOverview from attaching to this
      // one; the continuation is queued on _core.CurrentScheduler, which DefineProductMetaInfos
      // and the collection updates run on.
      Task.Factory
          .StartNew(DefineProductOverview, CancellationToken.None, TaskCreationOptions.DenyChildAttach, TaskScheduler.Default)
          .ExceptionHandler(ServiceHelper.Logger, this)
          .ContinueWith(taskResult =>
                        {
                          // clear existing rackArea
                          if (Racks != null)
                          {
                            // Old rack view models are disposed and cleared before the result is
                            // checked, so a failed build leaves Racks empty.
                            Racks.ForEach(item => item.Dispose());
                            Racks.Clear();
                          }

                          // define new rackArea
                          if (taskResult == null || taskResult.IsFaulted || taskResult.Result == null)
                          {
                            // A faulted or null result ends here, leaving Racks empty and no
                            // selection made.
                            IsDefineProductOverviewRunning = false;
                            return;
                          }

                          // Reading Result is reached only after the IsFaulted check.
                          DefineProductMetaInfos(taskResult.Result, preferredDefaultSlotSelection);
                          IsDefineProductOverviewRunning = false;
                        },
                        _core.CurrentScheduler)
          .ExceptionHandler(ServiceHelper.Logger, this);
    }

    #region OVERRIDE METHODS

    /// <summary>
    /// Base disposal runs first, then child view models are disposed and references dropped;
    /// because Racks and ActionConnections recreate their fields lazily, reading them afterwards
    /// gives empty collections rather than null.
    /// </summary>
    public override void Dispose()
    {
      base.Dispose();

      Racks.ForEach(item => item.Dispose());
      _racks = null;

      ActionConnections.ForEach(item => item.Dispose());
      _actionConnections = null;

      // Handlers such as OnSingleSelectionCommandExecute guard against a null _core or a null
      // selection list after this point.
      _internalSelectedItems = null;
      _core = null;
    }
    #endregion

    #region PUBLIC METHODS

    /// <summary>
    ///   Gets all <see cref="SlotViewModel" /> depend of their hierarchical arrangement.
    /// </summary>
    /// <param name="slots">The parent <see cref="SlotViewModel" /> .</param>
    /// <returns>All <see cref="SlotViewModel" /> depend of their hierarchical arrangement.</returns>
    public List<SlotViewModel> GetAllSlotViewModel(IList<SlotViewModel> slots)
    {
      // Breadth-first flattening: the given slots come first, then all their sub-slots in one
      // recursive call, and so on. Example: [A, B] with A.SubSlots [A1, A2] and B.SubSlots [B1]
      // gives [A, B, A1, A2, B1]; children of A1 would follow B1. An empty list ends the
      // recursion.
      if (slots == null || !slots.Any())
      {
        return new List<SlotViewModel>();
      }

      var rootSlots = new List<SlotViewModel>();
      var subSlots  = new List<SlotViewModel>();

      foreach (var slotVm in slots)
      {
        rootSlots.Add(slotVm);

        if (slotVm.SubSlots.Any())
        {
          subSlots.AddRange(slotVm.SubSlots);
        }
      }

      // One recursive call per nesting level, not per slot, which keeps each level together in the
      // result.
      rootSlots.AddRange(GetAllSlotViewModel(subSlots));
      return rootSlots;
    }

    /// <summary>
    ///   Gets all <see cref="SlotViewModel" /> depend of their hierarchical arrangement.
    /// </summary>
    /// <returns>All <see cref="SlotViewModel" /> depend of their hierarchical arrangement.</returns>
    public IEnumerable<SlotViewModel> GetAllSlotViewModel()
    {
      // Starts the flattening from the top-level slots of every rack in Racks order.
      if (!Racks.Any())
      {
        return new List<SlotViewModel>();
      }

      return GetAllSlotViewModel(Racks.SelectMany(item => item.Slots).ToList());
    }

    /// <summary>
    ///   Gets the default device <see cref="SelectSlot" /> index.
    /// </summary>
    /// <param name="slotAreas">The <see cref="SlotViewModel" /> list.</param>
    /// <returns>>Zero based index value from the default slot selection property </returns>
    public int GetDefaultDeviceSlotSelectionIndex(IList<SlotViewModel> slotAreas)
    {
      // Returns the index of the slot named by DefaultSlotSelection, else by
      // FallbackDefaultSlotSelection, else 0. Example: default name not found and fallback name at
      // index 3 gives 3. An empty default name returns 0 without consulting the fallback.
      string defaultSlotSelection = ServiceHelper.ProductService.GetArticlePropertyValue(_core.CurrentDevice.DeviceTypeId, "DefaultSlotSelection").AsString();

      if (string.IsNullOrEmpty(defaultSlotSelection))
      {
        return 0;
      }

      // first determine by slot name
      var propertyMatchingSlotArea = slotAreas.FirstOrDefault(slotVm => slotVm.Slot.Name == defaultSlotSelection);
      // Name matching is exact string equality on Slot.Name; the first match wins.
      if (propertyMatchingSlotArea != null)
      {
        return slotAreas.IndexOf(propertyMatchingSlotArea);
      }

      // second try to determine by fallback property slot name
      string fallbackSlotSelection = ServiceHelper.ProductService.GetArticlePropertyValue(_core.CurrentDevice.DeviceTypeId, "FallbackDefaultSlotSelection").AsString();
      if (string.IsNullOrEmpty(fallbackSlotSelection))
      {
        return 0;
      }

      var fallbackSelectedRackArea = slotAreas.FirstOrDefault(slotVm => slotVm.Slot.Name == fallbackSlotSelection);
      if (fallbackSelectedRackArea != null)
      {
        return slotAreas.IndexOf(fallbackSelectedRackArea);
      }

      // default is always the first item
      return 0;
    }

    /// <summary>
    ///   Gets the index of the slot area.
    /// </summary>
    /// <param name="slotAreas">The <see cref="SlotViewModel" /> list.</param>
    /// <param name="slotArea"> The <see cref="SlotViewModel" /> list.</param>
    /// <returns>>Index value from property <see cref="SlotViewModel" /> list </returns>
    private int GetSlotAreaIndex(List<SlotViewModel> slotAreas, SlotViewModel slotArea)
    {
      // Matches by Slot.Id rather than by view-model reference and returns -1 for a null slot, an
      // empty list or no match; SelectMultiShiftSlots relies on the -1.
      if (slotArea == null)
      {
        return -1;
      }

      if (slotAreas == null || !slotAreas.Any())
      {
        return -1;
      }

      var areaViewModel = slotAreas.FirstOrDefault(area => area.Slot.Id == slotArea.Slot.Id);
      if (areaViewModel == null)
      {
        return -1;
      }

      return slotAreas.IndexOf(areaViewModel);
    }

    /// <summary>
    /// Flattens each rack's slot tree until one contains the given view model; Contains follows
    /// SlotViewModel's equality, and null is returned when no rack matches.
    /// </summary>
    private RackViewModel GetSuitableRackViewModel(SlotViewModel slotArea)
    {
      if (slotArea == null)
      {
        return null;
      }

      return Racks.Select(rackArea => new { rackArea, allSlots = GetAllSlotViewModel(rackArea.Slots) }).Where(a => a.allSlots.Contains(slotArea)).Select(a => a.rackArea).FirstOrDefault();
    }

    /// <summary>
    ///   Gets all suitable racks depending of the <see cref="Rack" /> list.
    /// </summary>
    /// <param name="racks">The <see cref="Rack" /> sequence.</param>
    /// <returns>Filtered <see cref="SlotViewModel" /> .</returns>
    public IEnumerable<RackViewModel> GetSuitableRackViewModels(params Rack[] racks)
    {
      // Maps each Rack to the view model with the same Id, drops those not shown, and keeps input
      // order; a rack passed twice yields its view model twice.
      if (racks == null || !racks.Any())
      {
        return new List<RackViewModel>();
      }

      return racks.Select(rack => Racks.FirstOrDefault(item => null != item.Rack && item.Rack.Id == rack.Id)).Where(findingRack => findingRack != null).ToList();
    }

    /// <summary>
    ///   Gets all suitable slots depending of the <see cref="Slot" /> list.
    /// </summary>
    /// <param name="slots">The <see cref="Slot" /> sequence.</param>
    /// <returns>Filtered <see cref="SlotViewModel" /> .</returns>
    public IEnumerable<SlotViewModel> GetSuitableSlotViewModels(params Slot[] slots)
    {
      // Matches slot view models to the given Slot objects with ==, in input order. Each match is
      // removed from the candidate list, so a Slot passed twice yields one view model unless two
      // view models hold that Slot.
      if (slots == null || !slots.Any())
      {
        return new List<SlotViewModel>();
      }

      var allSlots = GetAllSlotViewModel(Racks.SelectMany(item => item.Slots).ToList()).ToList();

      var selectedSlots = new List<SlotViewModel>();
      foreach (var slot in slots)
      {
        var selectedSlot = allSlots.FirstOrDefault(item => item.Slot == slot);
        if (selectedSlot == null)
        {
          continue;
        }

        selectedSlots.Add(selectedSlot);
        allSlots.Remove(selectedSlot);
      }

      return selectedSlots;
    }

    /// <summary>
    /// Only the first switch rack decides; with no switch rack the layout is vertical, otherwise it
    /// depends on the switch rack's Mlfb being in the RacksOrientationVertical article group.
    /// </summary>
    private static bool IsRacksOrientationVertical(IEnumerable<RackViewModel> rackViewModels)
    {
      var installRack = rackViewModels.FirstOrDefault(rack => rack.RackType == RackTypes.Switch);
      if (installRack == null)
      {
        return true;
      }

      return ServiceHelper.ProductService.IsMemberOfArticleGroup(installRack.Rack.Mlfb, "RacksOrientationVertical");
    }

    /// <summary>
    /// Answers enablement for shared context-menu actions; sources other than Slot and Rack get
    /// null rather than false, and actions not listed in the switch get false.
    /// </summary>
    private bool? OnCanExecuteContextAction(ContextMenuAction menuAction, ActionSource source, object additionalInfos)
    {
      if (source != ActionSource.Slot && source != ActionSource.Rack)
      {
        return null;
      }

      switch (menuAction)
      {
        // Both actions are enabled only for exactly one selected item that resolves to an article.
        case ContextMenuAction.OpenOnlineSupport:
        case ContextMenuAction.ShowProperties:
          // handle only single selection
          if (_internalSelectedItems.Count != 1)
          {
            return false;
          }

          return null != _internalSelectedItems.First().GetArticle();

        // CloseGap needs at least one selected slot view model; rack selections disable it.
        case ContextMenuAction.CloseGap:
          // handle only slots
          var selectedSlotAreas = _internalSelectedItems.OfType<SlotViewModel>().ToList();
          if (!selectedSlotAreas.Any())
          {
            return false;
          }
          // Enabled when any selected slot holds neither a module nor an accessory according to
          // SlotHelper.
          return selectedSlotAreas.Any(slotArea => !SlotHelper.HasModuleOrAccessory(ServiceHelper.SolutionGraph, slotArea.Slot));

        case ContextMenuAction.ExportGraphic:
          return true;
        // Unlike the cases above, this uses the slot passed as additional info and ignores the
        // current selection.
        case ContextMenuAction.ChangeAccessory:
          var slot = additionalInfos as Slot;
          if (null == slot)
          {
            return false;
          }
          var module = ServiceHelper.SolutionGraph.GetModule(slot);
          return
            null != module &&
            ServiceHelper.AccessoryTypeService.HasAccessoriesType(ServiceHelper.SolutionGraph, module.Mlfb, slot);
      }

      return false;
    }

    /// <summary>
    /// Carries out context-menu actions for slot and rack sources; each case takes its target
    /// either from _internalSelectedItems or from additionalInfos, and returns without effect when
    /// that target is missing or of the wrong type.
    /// </summary>
    private void OnExecuteContextAction(ContextMenuAction menuAction, ActionSource source, object additionalInfos)
    {
      if (source != ActionSource.Slot && source != ActionSource.Rack)
      {
        return;
      }

      switch (menuAction)
      {
        case ContextMenuAction.ChangeAccessory:
          // Changes accessories for the articles of every selected item, dropping items without an
          // article.
          var articles = _internalSelectedItems.Select(item => item.GetArticle()).Where(item => null != item).ToList();
          if (!articles.Any())
          {
            return;
          }

          _core.TryChangeAccessories(articles);
          break;
        case ContextMenuAction.CloseGap:
          var selectedSlotAreas = _internalSelectedItems.OfType<SlotViewModel>().ToList();
          if (!selectedSlotAreas.Any())
          {
            return;
          }

          // Emptiness here is judged by the view model's Articles, and only the first empty
          // selected slot gets the command. Example: selected [S1 occupied, S2 empty, S3 empty]
          // closes the gap at S2.
          var slotAreas = selectedSlotAreas.Where(slotArea => slotArea.Articles.Count() == 0).ToList();
          if (!slotAreas.Any())
          {
            return;
          }

          // The command runs synchronously with a null parameter; its target comes from the Slot
          // property.
          var command = new CloseGapCommand { Slot = slotAreas.First().Slot };
          command.Execute(null);

          break;
        case ContextMenuAction.MoveRight:
          var slot = additionalInfos as Slot;
          if (slot == null)
          {
            return;
          }

          var rightCommand = new MoveModulesRightCommand { Slot = slot };
          rightCommand.Execute(null);
          break;
        // A Slot in additionalInfos takes precedence over a Rack; any other value opens nothing.
        case ContextMenuAction.ExportGraphic:
          var sltSlot = additionalInfos as Slot;
          if (null != sltSlot)
          {
            ConfiguratorLayoutHelper.RaiseOpenInfoPopup(PopupTypes.GraphicExport, PopupAreas.Full, sltSlot);
            return;
          }

          var rack = additionalInfos as Rack;
          if (null != rack)
          {
            ConfiguratorLayoutHelper.RaiseOpenInfoPopup(PopupTypes.GraphicExport, PopupAreas.Full, rack);
          }

          break;
        case ContextMenuAction.ShowProperties:
          var article = additionalInfos as Article;
          if (null == article)
          {
            return;
          }

          ConfiguratorLayoutHelper.RaiseShowDetailsArea(DetailsAreaTypes.ArticleProperties, article);
          break;
        // The additional info's ToString result is used as the support query together with the
        // current UI culture.
        case ContextMenuAction.OpenOnlineSupport:

          if (additionalInfos != null)
          {
            var commercialQuery = additionalInfos.ToString();
            ServiceHelper.CommercialService.OpenSupportUrl(commercialQuery, ServiceHelper.CultureService.CurrentCulture);
          }
          break;
        // The editor opens only for a Slot given as additional info.
        case ContextMenuAction.OpenSlaveEditor:
          var masterSlot = additionalInfos as Slot;
          if (masterSlot == null)
          {
            return;
          }

          ConfiguratorLayoutHelper.RaiseOpenInfoPopup(PopupTypes.SlaveEditor, PopupAreas.Full, masterSlot);
          break;
        case ContextMenuAction.OpenIoLinkEditor:
          var slotWithIoLink = additionalInfos as Slot;
          ConfiguratorLayoutHelper.RaiseOpenInfoPopup(PopupTypes.IoLinkEditor, PopupAreas.Full, slotWithIoLink);
          break;
      }
    }
    
    private void OnInfoPopupClose(PopupTypes type, object additionalInfos)
    {
      
    }

    /// <summary>
    /// Handles marking raised by the core; only List&lt;Slot&gt; and List&lt;Rack&gt; instances are
    /// handled, other sequence types are ignored. The selection is cleared and each matching view
    /// model is replayed through the Ctrl command so they build up as one multi-selection.
    /// </summary>
    private void OnMarkFromOutside(IEnumerable<IIdentifiable<string>> identifiables)
    {
      if (identifiables is List<Slot>)
      {
        var slots = (List<Slot>)identifiables;
        if (!slots.Any())
        {
          return;
        }

        if (null == MultiCtrlSelectionCommand)
        {
          return;
        }

        // Clearing first matters because the Ctrl path toggles an already selected item off;
        // without it a marked item that was selected would end deselected.
        _internalSelectedItems.ForEach(item => item.IsSelected = false);
        _internalSelectedItems = new List<SelectableViewModelBase>();
        // Each command call is waited on so the items are added in order and each step's push to
        // the core completes before the next.
        GetSuitableSlotViewModels(slots.ToArray()).ForEach(area => MultiCtrlSelectionCommand.Execute(area).Wait());
      }
      else if (identifiables is List<Rack>)
      {
        var racks = (List<Rack>)identifiables;
        if (!racks.Any())
        {
          return;
        }

        if (null == MultiCtrlSelectionCommand)
        {
          return;
        }

        _internalSelectedItems.ForEach(item => item.IsSelected = false);
        _internalSelectedItems = new List<SelectableViewModelBase>();
        // Racks are matched by Id, while the slot branch above matches slots by reference.
        GetSuitableRackViewModels(racks.ToArray()).ForEach(area => MultiCtrlSelectionCommand.Execute(area).Wait());
      }
    }

    /// <summary>
    /// Only racks and slots can be selected; the same test guards the Shift and single-selection
    /// commands.
    /// </summary>
    private bool OnMultiCtrlSelectionCommandCanExecute(SelectableViewModelBase selectedItem)
    {
      if (!(selectedItem is RackViewModel) && !(selectedItem is SlotViewModel))
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Dispatches on the concrete type; RefreshCommand runs afterwards so command states reflect
    /// the new selection.
    /// </summary>
    private void OnMultiCtrlSelectionCommandExecute(SelectableViewModelBase selectedItem)
    {
      if (selectedItem == null)
      {
        return;
      }

      if (selectedItem is RackViewModel)
      {
        SelectMultiCtrlRacks((RackViewModel)selectedItem);
      }
      else if (selectedItem is SlotViewModel)
      {
        SelectMultiCtrlSlots((SlotViewModel)selectedItem);
      }

      RefreshCommand();
    }

    private bool OnMultiShiftSelectionCommandCanExecute(SelectableViewModelBase selectedItem)
    {
      if (!(selectedItem is RackViewModel) && !(selectedItem is SlotViewModel))
      {
        return false;
      }

      return true;
    }

    private void OnMultiShiftSelectionCommandExecute(SelectableViewModelBase selectedItem)
    {
      if (selectedItem == null)
      {
        return;
      }

      if (selectedItem is RackViewModel)
      {
        SelectMultiShiftRacks((RackViewModel)selectedItem);
      }
      else if (selectedItem is SlotViewModel)
      {
        SelectMultiShiftSlots((SlotViewModel)selectedItem);
      }

      RefreshCommand();
    }

    private bool OnOpenArticlePropertiesCommandCanExecute(SelectableViewModelBase selectedItem)
    {
      return selectedItem != null;
    }

    /// <summary>
    /// Opens article properties for the clicked item itself, not for the current selection; items
    /// without an article do nothing.
    /// </summary>
    private void OnOpenArticlePropertiesCommandExecute(SelectableViewModelBase selectedItem)
    {
      if (selectedItem == null)
      {
        return;
      }

      var article = selectedItem.GetArticle();
      if (null == article)
      {
        return;
      }

      ConfiguratorLayoutHelper.RaiseShowDetailsArea(DetailsAreaTypes.ArticleProperties, article);
    }

    private bool OnSelectBeforContextMenuCommandCanExecute(SelectableViewModelBase selectedItem)
    {
      return selectedItem != null;
    }

    /// <summary>
    /// Right-clicking an unselected item makes it the single selection; right-clicking an item that
    /// is already selected keeps a multi-selection intact so the menu acts on all of it.
    /// </summary>
    private void OnSelectBeforContextMenuCommandExecute(SelectableViewModelBase selectedItem)
    {
      if (selectedItem == null)
      {
        return;
      }

      if (selectedItem.IsSelected)
      {
        return;
      }

      // Waiting ensures the selection has been applied before this handler returns.
      SingleSelectionCommand?.Execute(selectedItem).Wait();
    }

    private bool OnSingleSelectionCommandCanExecute(SelectableViewModelBase selectedItem)
    {
      if (!(selectedItem is RackViewModel) && !(selectedItem is SlotViewModel))
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Replaces the whole selection with the given item and pushes it to the core; only the
    /// matching kind is pushed, so the core's selection of the other kind is left as it was.
    /// </summary>
    private void OnSingleSelectionCommandExecute(SelectableViewModelBase selectedItem)
    {
      if (selectedItem == null)
      {
        return;
      }

      if (_core == null)
      {
        return;
      }

      // The null-conditional covers the list having been set to null by Dispose.
      _internalSelectedItems?.ForEach(item => item.IsSelected = false);
      selectedItem.IsSelected = true;
      _internalSelectedItems = new List<SelectableViewModelBase> { selectedItem };

      if (selectedItem is SlotViewModel)
      {
        SelectSlotsInBusinessContext((SlotViewModel)selectedItem);
      }
      else if (selectedItem is RackViewModel)
      {
        SelectRacksInBusinessContext((RackViewModel)selectedItem);
      }
    }

    /// <summary>
    /// The new value is ignored; the property getter reads the shared setting again.
    /// </summary>
    private void OnZoomFactorChanged(double newZoomValue)
    {
      RaisePropertyChanged(() => ProductZoomFactor);
    }

    /// <summary>
    /// A catalog drop places each dragged catalog item with quantity 1 on the current device, for
    /// example three items become a dictionary of three entries each mapped to 1; a slot drop
    /// replugs the dragged existing articles on the current device.
    /// </summary>
    public void ReceiveData(object data)
    {
      var dragAndDropContainer = data as DragAndDropContainer;
      if (dragAndDropContainer == null)
      {
        return;
      }

      var source = dragAndDropContainer.Source;
      switch (source)
      {
        case DragAndDropSource.Catalog:
          var itemDictionary = dragAndDropContainer.CatalogItems.ToDictionary(item => item, item => 1);
          _core.RaisePlaceCatalogItems(itemDictionary, _core?.CurrentDevice);
          break;

        case DragAndDropSource.Slot:
          var articles = dragAndDropContainer.ExistingArticles.ToList();
          _core.ReplugArticles(_core.CurrentDevice, articles);
          break;
        default:
          // no default
          break;
      }
    }

    #region REGIST & UNREGIST COMMANDS

    /// <summary>
    /// Each selection command pairs an execute handler with its can-execute check; UnregistCommands
    /// sets all five back to null.
    /// </summary>
    internal sealed override void RegistCommands()
    {
      base.RegistCommands();

      SingleSelectionCommand = new DelayedDelegateCommand<SelectableViewModelBase>(OnSingleSelectionCommandExecute, OnSingleSelectionCommandCanExecute);
      MultiCtrlSelectionCommand = new DelayedDelegateCommand<SelectableViewModelBase>(OnMultiCtrlSelectionCommandExecute, OnMultiCtrlSelectionCommandCanExecute);
      MultiShiftSelectionCommand = new DelayedDelegateCommand<SelectableViewModelBase>(OnMultiShiftSelectionCommandExecute, OnMultiShiftSelectionCommandCanExecute);
      SelectBeforContextMenuCommand = new DelayedDelegateCommand<SelectableViewModelBase>(OnSelectBeforContextMenuCommandExecute, OnSelectBeforContextMenuCommandCanExecute);
      OpenArticlePropertiesCommand = new DelayedDelegateCommand<SelectableViewModelBase>(OnOpenArticlePropertiesCommandExecute, OnOpenArticlePropertiesCommandCanExecute);
    }
    #endregion

    #region REGIST & UNREGIST EVENTS

    /// <summary>
    /// Every subscription made here has a matching removal in UnregistEvents; the core subscription
    /// depends on _core, which the constructor sets before calling this.
    /// </summary>
    internal sealed override void RegistEvents()
    {
      base.RegistEvents();

      Core.UI.UISettings.Default.ZoomFactorChanged += OnZoomFactorChanged;

      // RegistEvents to ContextMenuHelper
      ContextMenuHelper.CanExecuteContextAction += OnCanExecuteContextAction;
      ContextMenuHelper.ExecuteContextAction += OnExecuteContextAction;

      // RegistEvents to ConfiguratorLayoutHelper
      ConfiguratorLayoutHelper.CloseInfoPopup += OnInfoPopupClose;

      if (_core != null)
      {
        _core.MarkFromOutside += OnMarkFromOutside;
      }
    }
    #endregion

    /// <summary>
    ///   Removes the non existence slot areas.
    /// </summary>
    /// <param name="rackArea"> The <see cref="RackViewModel" /> .</param>
    private void RemoveNonExistenceSlotAreas(RackViewModel rackArea)
    {
      if (rackArea == null)
      {
        return;
      }

      rackArea
        .Slots
        .Where(slotArea => null != slotArea.Slot)
        .Where(slotArea => !SlotHelper.Exist(ServiceHelper.SolutionGraph, slotArea.Slot))
        .ToList()
        .ForEach(rackArea.TryRemoveSlotArea);
    }

    /// <summary>
    /// Builds a copy ordered by graph position and compares it item by item; Racks is replaced and
    /// announced only when the order differs. Example: positions [2, 1] sort to [1, 2], index 0
    /// differs, so the new collection is swapped in.
    /// </summary>
    private void ResortRacks()
    {
      var rackAreaList = new ObservableCollection<RackViewModel>();
      rackAreaList.AddRange(Racks.OrderBy(rackArea => RackHelper.GetRackPosition(ServiceHelper.SolutionGraph, rackArea.Rack)).ToList());

      var notifyChanged = false;
      for (int i = 0; i < rackAreaList.Count; i++)
      {
        if (Racks[i] != rackAreaList[i])
        {
          notifyChanged = true;
        }
      }

      if (!notifyChanged)
      {
        return;
      }

      _racks = rackAreaList;
      RaisePropertyChanged(() => Racks);
    }

    /// <summary>
    /// Ctrl-click on a rack toggles it in the selection; a selection holding slots is cleared first
    /// because racks and slots are not selected together.
    /// </summary>
    private void SelectMultiCtrlRacks(RackViewModel selectedItem)
    {
      if (selectedItem == null)
      {
        return;
      }

      if (_core == null)
      {
        return;
      }

      if (_internalSelectedItems.Any(item => item is SlotViewModel))
      {
        _internalSelectedItems.ForEach(item => item.IsSelected = false);
        _internalSelectedItems = new List<SelectableViewModelBase>();
      }

      // The lookup matches by rack Id, while the IsSelected reset and Remove below act on the
      // clicked instance.
      var alreadySelectedItem = _internalSelectedItems.OfType<RackViewModel>().FirstOrDefault(item => null != item.Rack && item.Rack.Id == selectedItem.Rack.Id);
      if (alreadySelectedItem == null)
      {
        selectedItem.IsSelected = true;

        if (_internalSelectedItems == null)
        {
          _internalSelectedItems = new List<SelectableViewModelBase> { selectedItem };
        }
        else
        {
          _internalSelectedItems.Add(selectedItem);
        }
      }
      else
      {
        selectedItem.IsSelected = false;

        if (_internalSelectedItems != null)
        {
          _internalSelectedItems.Remove(selectedItem);
        }
        else
        {
          _internalSelectedItems = new List<SelectableViewModelBase>();
        }
      }

      // The core's slot selection is cleared before the racks are pushed; after the last rack is
      // toggled off the core receives an empty rack list.
      SelectSlotsInBusinessContext(null);
      SelectRacksInBusinessContext(_internalSelectedItems.OfType<RackViewModel>().ToArray());
    }

    /// <summary>
    /// Ctrl-click on a slot toggles it in the selection; a selection holding racks is cleared
    /// first, and the core gets an empty rack list before the remaining slots.
    /// </summary>
    private void SelectMultiCtrlSlots(SlotViewModel selectedItem)
    {
      if (selectedItem == null)
      {
        return;
      }

      if (_core == null)
      {
        return;
      }

      if (_internalSelectedItems.Any(item => item is RackViewModel))
      {
        _internalSelectedItems.ForEach(item => item.IsSelected = false);
        _internalSelectedItems = new List<SelectableViewModelBase>();
      }

      var alreadySelectedItem = _internalSelectedItems.OfType<SlotViewModel>().FirstOrDefault(item => item.Slot.Id == selectedItem.Slot.Id);
      if (alreadySelectedItem == null)
      {
        selectedItem.IsSelected = true;

        if (_internalSelectedItems == null)
        {
          _internalSelectedItems = new List<SelectableViewModelBase> { selectedItem };
        }
        else
        {
          _internalSelectedItems.Add(selectedItem);
        }
      }
      else
      {
        selectedItem.IsSelected = false;

        if (_internalSelectedItems != null)
        {
          _internalSelectedItems.Remove(selectedItem);
        }
        else
        {
          _internalSelectedItems = new List<SelectableViewModelBase>();
        }
      }

      SelectRacksInBusinessContext(null);
      SelectSlotsInBusinessContext(_internalSelectedItems.OfType<SlotViewModel>().ToArray());
    }

    /// <summary>
    /// Shift-click on a rack selects the inclusive run of Racks between the anchor, the first
    /// selected rack, and the clicked rack. Example: Racks [R0..R4] with anchor R1, clicking R3
    /// gives R1, R2, R3, and clicking R0 gives R1, R0.
    /// </summary>
    private void SelectMultiShiftRacks(RackViewModel selectedItem)
    {
      if (selectedItem == null)
      {
        return;
      }

      if (_core == null)
      {
        return;
      }

      // Because each range is rebuilt starting from the anchor, the anchor stays first in the
      // list, so repeated Shift-clicks keep extending from the same rack.
      var lastSelectedItem = _internalSelectedItems.OfType<RackViewModel>().FirstOrDefault();
      if (lastSelectedItem != null)
      {
        _internalSelectedItems.ForEach(item => item.IsSelected = false);
        _internalSelectedItems = new List<SelectableViewModelBase>();

        int lastSelectedIndex = Racks.IndexOf(lastSelectedItem);
        int selectedIndex = Racks.IndexOf(selectedItem);

        if (lastSelectedIndex < selectedIndex)
        {
          for (int i = lastSelectedIndex; i <= selectedIndex; i++)
          {
            Racks[i].IsSelected = true;
            _internalSelectedItems.Add(Racks[i]);
          }
        }
        else
        {
          for (int i = lastSelectedIndex; i >= selectedIndex; i--)
          {
            Racks[i].IsSelected = true;
            _internalSelectedItems.Add(Racks[i]);
          }
        }
      }
      else
      {
        // Without a rack anchor the click just adds the rack, after dropping any slot selection.
        if (_internalSelectedItems.Any(item => item is SlotViewModel))
        {
          _internalSelectedItems.ForEach(item => item.IsSelected = false);
          _internalSelectedItems = new List<SelectableViewModelBase>();
        }

        selectedItem.IsSelected = true;
        if (_internalSelectedItems == null)
        {
          _internalSelectedItems = new List<SelectableViewModelBase> { selectedItem };
        }
        else
        {
          _internalSelectedItems.Add(selectedItem);
        }
      }

      // Racks are pushed before the slot selection is cleared, the reverse of the slot variant
      // below.
      SelectRacksInBusinessContext(_internalSelectedItems.OfType<RackViewModel>().ToArray());
      SelectSlotsInBusinessContext(null);
    }

    /// <summary>
    /// Shift-click on a slot selects the run between the anchor, the first selected slot, and the
    /// clicked slot over the flattened slot list. Example: flattened [A, B, A1, A2, B1] with anchor
    /// B, clicking A2 selects B, A1, A2.
    /// </summary>
    private void SelectMultiShiftSlots(SlotViewModel selectedItem)
    {
      if (selectedItem == null)
      {
        return;
      }

      if (_core == null)
      {
        return;
      }

      var lastSelectedItem = _internalSelectedItems.OfType<SlotViewModel>().FirstOrDefault();
      if (lastSelectedItem != null)
      {
        _internalSelectedItems.ForEach(item => item.IsSelected = false);
        _internalSelectedItems = new List<SelectableViewModelBase>();

        // Slot indices come from the breadth-first flattening, so a range can span racks and
        // nesting levels. Hidden slots are skipped in both directions.
        var allSlots = GetAllSlotViewModel().ToList();

        // Indices are looked up by Slot.Id, so a rebuilt view model for the same slot still counts
        // as the anchor.
        int lastSelectedIndex = GetSlotAreaIndex(allSlots, lastSelectedItem);
        int selectedIndex = GetSlotAreaIndex(allSlots, selectedItem);

        // An anchor whose slot is no longer shown (its rack was removed) selects the clicked slot
        // alone.
        if (lastSelectedIndex < 0)
        {
          // With the anchor index set to the clicked index, the loop below covers only the clicked
          // slot.
          lastSelectedIndex = selectedIndex;
        }

        if (lastSelectedIndex < selectedIndex)
        {
          for (int i = lastSelectedIndex; i <= selectedIndex; i++)
          {
            if (!allSlots[i].SlotVisibility)
            {
              continue;
            }

            allSlots[i].IsSelected = true;
            _internalSelectedItems.Add(allSlots[i]);
          }
        }
        else
        {
          for (int i = lastSelectedIndex; i >= selectedIndex; i--)
          {
            if (!allSlots[i].SlotVisibility)
            {
              continue;
            }

            allSlots[i].IsSelected = true;
            _internalSelectedItems.Add(allSlots[i]);
          }
        }
      }
      else
      {
        if (_internalSelectedItems.Any(item => item is RackViewModel))
        {
          _internalSelectedItems.ForEach(item => item.IsSelected = false);
          _internalSelectedItems = new List<SelectableViewModelBase>();
        }

        selectedItem.IsSelected = true;
        if (_internalSelectedItems == null)
        {
          _internalSelectedItems = new List<SelectableViewModelBase> { selectedItem };
        }
        else
        {
          _internalSelectedItems.Add(selectedItem);
        }
      }

      SelectRacksInBusinessContext(null);
      SelectSlotsInBusinessContext(_internalSelectedItems.OfType<SlotViewModel>().ToArray());
    }

    /// <summary>
    /// Marks every slot active, then tries the preferred racks' slots first and the remaining slots
    /// second, each through SelectNextSlotWithNoArtcle; if neither selects anything, the first
    /// flattened slot is selected.
    /// </summary>
    public void SelectNextEmptySlot(IList<RackViewModel> preferredRacks)
    {
      var allSlots = GetAllSlotViewModel().ToList();
      if (!allSlots.Any())
      {
        return;
      }

      // reset slot activation for all slots in advance
      allSlots.ForEach(item => item.IsActive = true);

      // search next slot with not articles
      List<SlotViewModel> orderedSlotViewModels = new List<SlotViewModel>();
      // The preferred list is flattened the same breadth-first way, so its order matches the order
      // used elsewhere.
      if (preferredRacks.Any())
      {
        var preferredSlots = preferredRacks.SelectMany(rackArea => rackArea.Slots);
        orderedSlotViewModels = GetAllSlotViewModel(preferredSlots.ToList()).ToList();
        if (SelectNextSlotWithNoArtcle(orderedSlotViewModels))
        {
          return;
        }
      }

      // search remaining slots with not articles
      var remainingSlots = allSlots.Except(orderedSlotViewModels).ToList();
      // Except removes the preferred slots so they are not scanned twice.
      if (SelectNextSlotWithNoArtcle(remainingSlots))
      {
        return;
      }

      // this case should not happen
      TrySelectSlotArea(allSlots.FirstOrDefault());
    }

    /// <summary>
    /// Picks a free slot among the visible ones, based on Slot.Visible rather than SlotVisibility.
    /// It starts after the first slot holding any article and takes the first later slot without
    /// modules at or past the default index; failing that, the first slot without modules anywhere
    /// in the list. Returns true once a slot is handed to TrySelectSlotArea.
    /// </summary>
    public bool SelectNextSlotWithNoArtcle(IEnumerable<SlotViewModel> possibleSlotAreas)
    {
      if (possibleSlotAreas == null)
      {
        return false;
      }

      var slotVm = possibleSlotAreas.ToList().Where(s => s.Slot.Visible).ToList();

      if (!slotVm.Any())
      {
        return false;
      }

      // search next slot with articles
      SlotViewModel startSearchingSlotArea = slotVm.FirstOrDefault(item => item.Articles.Any());

      // if slot with articles was not found, select first slot area
      if (null == startSearchingSlotArea)
      {
        // With no articles anywhere, the first visible slot is selected regardless of the default
        // index.
        TrySelectSlotArea(slotVm.FirstOrDefault());
        return true;
      }

      // next new slot from device config
      int start                  = slotVm.IndexOf(startSearchingSlotArea);
      // The index is computed within the filtered visible list, the same list the loop walks.
      // Example: [S0 module, S1, S2, S3] with default index 2 skips S1 and selects S2.
      var newModuleSlotDefault   = GetDefaultDeviceSlotSelectionIndex(slotVm);

      // go forward to the end
      for (int i = start + 1; i < slotVm.Count; i++)
      {
        SlotViewModel slotArea    = slotVm[i];
        var           slotModules = slotArea.Articles;

        // Only Module articles make a slot count as taken here, while the start slot above was
        // found with any article.
        if (null != slotModules && slotModules.OfType<Module>().Any())
        {
          continue;
        }

        // skip free slots before the default selection
        if (i < newModuleSlotDefault)
        {
          continue;
        }

        // search new free module slot matches to configuration in price info
        TrySelectSlotArea(slotArea);
        return true;
      }

      // check if there was no match than take the first free position
      var slot = slotVm.FirstOrDefault(item => !item.Articles.OfType<Module>().Any());

      // False only when every visible slot holds a module.
      if ((null == slot))
      {
        return false;
      }

      TrySelectSlotArea(slot);
      return true;
    }

    /// <summary>
    /// Sets the core's rack selection and notifies the business state machine; an empty or null
    /// input just empties the core's list, with no message and no refresh.
    /// </summary>
    private void SelectRacksInBusinessContext(params RackViewModel[] racks)
    {
      if (racks == null || !racks.Any())
      {
        _core.SelectedRacks = new List<Rack>();
        return;
      }

      var selectedRacks = racks.Select(item => item.Rack).ToList();

      _core.SelectedRacks = selectedRacks;
      ServiceHelper.BusinessStateMachine.Process(new RackSelectedMessage(this, selectedRacks));

      // Rack commands are refreshed after the message has been processed, so their can-execute
      // state sees the new selection.
      Racks.ForEach(rackArea => rackArea.RefreshCommand());

      var allSlots = GetAllSlotViewModel().ToList();
      if (!allSlots.Any())
      {
        return;
      }

      allSlots.ForEach(item => item.IsActive = true);
    }

    /// <summary>
    /// Selects the first slot matching the filter in breadth-first order through the
    /// single-selection command, so IsSelected and the internal list are updated too; false when
    /// nothing matches or commands are unregistered.
    /// </summary>
    private bool SelectSlot(Func<SlotViewModel, bool> slotFilter)
    {
      if (slotFilter == null)
      {
        return false;
      }

      var slotArea = GetAllSlotViewModel(Racks.SelectMany(item => item.Slots).ToList()).Where(slotFilter).FirstOrDefault();
      if (slotArea != null)
      {
        if (null == SingleSelectionCommand)
        {
          return false;
        }

        SingleSelectionCommand.Execute(slotArea).Wait();
        return true;
      }

      return false;
    }

    /// <summary>
    /// Slot counterpart of SelectRacksInBusinessContext; besides re-activating every slot it
    /// refreshes each slot's commands.
    /// </summary>
    private void SelectSlotsInBusinessContext(params SlotViewModel[] slots)
    {
      if (slots == null || !slots.Any())
      {
        _core.SelectedSlots = new List<Slot>();
        return;
      }

      var selectedSlots = slots.Select(item => item.Slot).ToList();
      _core.SelectedSlots = selectedSlots;
      // The message is sent only after the core's SelectedSlots holds the new list.
      ServiceHelper.BusinessStateMachine.Process(new SlotsSelectedMessage(this, selectedSlots));

      var allSlots = GetAllSlotViewModel().ToList();
      if (!allSlots.Any())
      {
        return;
      }

      allSlots.ForEach(item =>
                       {
                         item.IsActive = true;
                         item.RefreshCommand();
                       });
    }

    /// <summary>
    /// Selects the slot named by DefaultSlotSelection if it exists and is empty. If that slot
    /// exists but is occupied the result is false without trying the fallback; only a missing
    /// default slot leads to the FallbackDefaultSlotSelection name. An empty default name returns
    /// false, so DefineProductMetaInfos then falls back to the first empty slot.
    /// </summary>
    private bool SetDefaultSlotSelection()
    {
      if (_core == null)
      {
        return false;
      }

      if (null == SingleSelectionCommand)
      {
        return false;
      }

      var defaultSlot = ServiceHelper.ProductService.GetArticlePropertyValue(_core.CurrentDevice.DeviceTypeId, "DefaultSlotSelection").AsString();
      if (string.IsNullOrEmpty(defaultSlot))
      {
        return false;
      }

      var defaultSlotArea = GetAllSlotViewModel().FirstOrDefault(area => area.Slot.Name == defaultSlot);
      if (defaultSlotArea != null)
      {
        if (defaultSlotArea.Articles.Any())
        {
          return false;
        }

        SingleSelectionCommand.Execute(defaultSlotArea).Wait();
        return true;
      }
      else
      {
        var fallBackDefault = ServiceHelper.ProductService.GetArticlePropertyValue(_core.CurrentDevice.DeviceTypeId, "FallbackDefaultSlotSelection");
        // The fallback is tested with IsNull, while the default name above is tested for an empty
        // string.
        if (fallBackDefault.IsNull)
        {
          return false;
        }

        var fallBackDefaultSlotArea = GetAllSlotViewModel().FirstOrDefault(area => area.Slot.Name == fallBackDefault.AsString());
        if (fallBackDefaultSlotArea == null)
        {
          return false;
        }

        if (fallBackDefaultSlotArea.Articles.Any())
        {
          return false;
        }

        SingleSelectionCommand.Execute(fallBackDefaultSlotArea).Wait();
        return true;
      }
    }

    /// <summary>
    ///   Sorts the slot view models.
    /// </summary>
    /// <param name="rackArea"> The <see cref="RackViewModel" /> .</param>
    private void SortSlotViewModels(RackViewModel rackArea)
    {
      // A single pass finds an out-of-order pair; only then are the slots sorted by
      // SlotPositionInRack and re-added, so an already sorted rack sees no collection change.
      // Array.Sort is not stable, so slots with equal positions may change order.
      bool needsSorting = false;

      // needsSorting becomes true when an out-of-order pair is found, and only
      // then are the slots re-sorted by SlotPositionInRack and re-added.
      List<int> slotPositions = rackArea.Slots.Select(item => item.Slot.SlotPositionInRack).ToList();
      for (int i = 0; i < slotPositions.Count - 1; i++)
      {
        if (slotPositions[i] > slotPositions[i + 1])
        {
          needsSorting = true;
          break;
        }
      }

      if (!needsSorting)
      {
        return;
      }

      var slots = rackArea.Slots.ToArray();
      Array.Sort(slots, (slotViewModel1, slotViewModel2) => slotViewModel1.Slot.SlotPositionInRack.CompareTo(slotViewModel2.Slot.SlotPositionInRack));
      rackArea.Slots.Clear();
      rackArea.Slots.AddRange(slots);
    }

    /// <summary>
    ///   Tries to remove an existing rack.
    /// </summary>
    /// <param name="parentArticle"> The <see cref="Article" /> .</param>
    private void TryRemoveRackArea(Article parentArticle)
    {
      // A rack match by Id is disposed and removed from the selection and from Racks; otherwise
      // the Id is looked up among the flattened slots and that slot is removed from its owning
      // rack.
      if (null == parentArticle)
      {
        return;
      }

      // When no RackArea was found, the article is not a Rack and therefore the SlotArea should be found in the RackArea.
      SelectableViewModelBase areaViewModelBase = Racks.FirstOrDefault(item => null != item.Rack && item.Rack.Id == parentArticle.Id);
      if (null == areaViewModelBase)
      {
        areaViewModelBase = GetAllSlotViewModel().FirstOrDefault(item => item.Slot.Id == parentArticle.Id);
        if (null == areaViewModelBase)
        {
          return;
        }

        var rackArea = GetSuitableRackViewModel((SlotViewModel)areaViewModelBase);
        if (null == rackArea)
        {
          return;
        }

        rackArea.TryRemoveSlotArea((SlotViewModel)areaViewModelBase);
        return;
      }

      areaViewModelBase.Dispose();
      _internalSelectedItems.Remove(areaViewModelBase);
      Racks.Remove((RackViewModel)areaViewModelBase);
    }

    /// <summary>
    /// A null slot is passed through; OnSingleSelectionCommandExecute returns without effect on
    /// null.
    /// </summary>
    private void TrySelectSlotArea(SlotViewModel slotArea)
    {
      SingleSelectionCommand?.Execute(slotArea).Wait();
    }

    /// <summary>
    ///   Method is used to unregist all internal commands.
    /// </summary>
    internal override void UnregistCommands()
    {
      // Handlers that check these commands for null do nothing once this has run.
      base.UnregistCommands();

      MultiCtrlSelectionCommand = null;
      MultiShiftSelectionCommand = null;
      SingleSelectionCommand = null;
      SelectBeforContextMenuCommand = null;
      OpenArticlePropertiesCommand = null;
    }

    internal override void UnregistEvents()
    {
      base.UnregistEvents();

      // UnregistEvents to UISettings
      Core.UI.UISettings.Default.ZoomFactorChanged -= OnZoomFactorChanged;

      // UnregistEvents to ContextMenuHelper
      ContextMenuHelper.CanExecuteContextAction -= OnCanExecuteContextAction;
      ContextMenuHelper.ExecuteContextAction -= OnExecuteContextAction;

      // UnregistEvents to ConfiguratorLayoutHelper
      ConfiguratorLayoutHelper.CloseInfoPopup -= OnInfoPopupClose;

      if (_core != null)
      {
        _core.MarkFromOutside -= OnMarkFromOutside;
      }
    }

    public void UpdateCurrentSelection()
    {
      // Re-pushes the current selection to the core, for example after a model change; a selection
      // containing any slot is pushed as slots, otherwise as racks. It returns without effect once
      // the commands have been unregistered.
      if (_internalSelectedItems == null || !_internalSelectedItems.Any() || _core == null)
      {
        return;
      }

      if (null == MultiCtrlSelectionCommand)
      {
        return;
      }

      var commandSelectedItems = _internalSelectedItems.ToList();
      if (commandSelectedItems.Any(item => item is SlotViewModel))
      {
        SelectSlotsInBusinessContext(commandSelectedItems.OfType<SlotViewModel>().ToArray());
      }
      else if (commandSelectedItems.Any(item => item is RackViewModel))
      {
        SelectRacksInBusinessContext(commandSelectedItems.OfType<RackViewModel>().ToArray());
      }
    }

    /// <summary>
    ///   Updates the existing or create missing <see cref="RackViewModel" /> objects.
    /// </summary>
    /// <param name="racks">The rack models for updating.</param>
    public void UpdateRacks(params Rack[] racks)
    {
      // Only racks that already have a view model are handled; unknown racks are skipped. A rack
      // gone from the graph is disposed and removed; one still present has missing slots pruned,
      // slots re-sorted and its graphics refreshed.
      if (racks == null)
      {
        return;
      }

      foreach (var rack in racks)
      {
        var viewModelBase = Racks.FirstOrDefault(item => null != item.Rack && item.Rack.Id == rack.Id);
        if (viewModelBase == null)
        {
          continue;
        }

        if (!ServiceHelper.SolutionGraph.ExistsIdentifiable(rack))
        {
          viewModelBase.Dispose();
          _internalSelectedItems?.Remove(viewModelBase);
          Racks.Remove(viewModelBase);
          continue;
        }

        RemoveNonExistenceSlotAreas(viewModelBase);
        SortSlotViewModels(viewModelBase);

        // Switch racks refresh through RefreshAfterGraphicExport, all other rack types through
        // Refresh.
        if (viewModelBase.RackType == RackTypes.Switch)
        {
          viewModelBase.RefreshAfterGraphicExport();
        }
        else
        {
          viewModelBase.Refresh();
        }
      }

      // Re-sorting and rebuilding connections happen once after the loop rather than per rack.
      ResortRacks();
      DefineActionConnections();
      // Racks is raised even when ResortRacks already announced a new collection.
      RaisePropertyChanged(() => Racks);
      RaisePropertyChanged(() => HasSwitchRacks);
      RaisePropertyChanged(() => ConfiguredHeightText);
      RaisePropertyChanged(() => ConfiguredWidthText);
    }

    /// <summary>
    ///   Updates the existing or create missing <see cref="SlotViewModel" /> objects.
    /// </summary>
    /// <param name="slots">The slot models for updating.</param>
    public bool UpdateSlots(params Slot[] slots)
    {
      // Reconciles each non-null slot with the graph: detached slots lose their view model, slots
      // under removed parents trigger rack removal, slots under racks are refreshed, removed or
      // created, and other slots refresh their images. Returns false only for null or empty input.
      if (slots == null || !slots.Any())
      {
        return false;
      }

      foreach (var slot in slots.Where(item => null != item))
      {
        var parentArticle = SlotHelper.GetParentArticle(ServiceHelper.SolutionGraph, slot);
        var slotArea      = GetAllSlotViewModel().ToList().FirstOrDefault(item => item.Slot == slot);

        // A slot with no parent that still has a view model has been detached: the view model is
        // disposed and removed from the rack that contained it.
        if (null == parentArticle && null != slotArea)
        {
          var suitableRackArea = GetSuitableRackViewModel(slotArea);
          slotArea.Dispose();
          Racks.FirstOrDefault(rackVm => rackVm == suitableRackArea)?.TryRemoveSlotArea(slotArea);
          continue;
        }

        if (null == parentArticle)
        {
          continue;
        }

        // The parent itself is gone from the graph, so its rack or slot view model is removed.
        if (!ServiceHelper.SolutionGraph.ExistsIdentifiable(parentArticle))
        {
          TryRemoveRackArea(parentArticle);
          continue;
        }

        // Non-null only when the parent is a rack already shown in Racks.
        var viewModel = Racks.FirstOrDefault(item => null != item.Rack && item.Rack.Id == parentArticle.Id);
        if (slotArea != null && viewModel != null)
        {
          // The existing slot view model stays and is refreshed only while the slot is still among
          // the rack's sub-slots.
          var subSlot = ArticleHelper.GetSubSlots(ServiceHelper.SolutionGraph, viewModel.Rack).FirstOrDefault(item => item.Id == slot.Id);
          if (null == subSlot)
          {
            viewModel.TryRemoveSlotArea(slotArea);
          }
          else
          {
            slotArea.Refresh();
          }
        }
        else if (parentArticle is Rack)
        {
          // A new rack view model is added only for a slot of the current device; it is appended
          // to Racks without re-sorting.
          if (viewModel == null)
          {
            var device = ServiceHelper.SolutionGraph.GetParent<Device>(slot);
            if (null != device && null != _core && device == _core.CurrentDevice)
            {
              Racks.Add(new RackViewModel(_core, parentArticle as Rack));
            }
          }
          else if (ServiceHelper.SolutionGraph.ExistsIdentifiableAssociation(slot))
          {
            // A known rack gets a new slot view model only when the slot's association exists in
            // the graph.
            viewModel.CreateSlotAreaAsync(slot);
          }
        }
        else
        {
          // The parent is some other article; only slots that already have a view model are
          // refreshed.
          if (slotArea != null)
          {
            slotArea.Refresh();

            var rack = ServiceHelper.SolutionGraph.GetParent<Rack>(slotArea.Slot);
            if (null != rack)
            {
              var needsSlotRefresh = false;
              var rackVm           = Racks.FirstOrDefault(item => item.Rack == rack);
              if (rackVm != null)
              {
                // Non-central racks refresh their own image and skip the parent slot; for central
                // or untracked racks the parent slot's image is refreshed instead.
                if (rackVm.RackType != RackTypes.CentralRack)
                {
                  rackVm.ArticleImage.RefreshPresenter();
                  needsSlotRefresh = true;
                }
              }

              // Refresh parent slot if slot has no icon.
              var parentSlot = SlotHelper.GetParentSlot(ServiceHelper.SolutionGraph, slotArea.Slot);
              if (!needsSlotRefresh && null != parentSlot)
              {
                var parentSlotVm = GetAllSlotViewModel().ToList().FirstOrDefault(item => item.Slot == parentSlot);
                parentSlotVm?.ArticleImage.RefreshPresenter();
              }
            }
          }
        }
      }

      RaisePropertyChanged(() => HasSwitchRacks);
      return true;
    }
    #endregion PUBLIC METHODS
  }
}

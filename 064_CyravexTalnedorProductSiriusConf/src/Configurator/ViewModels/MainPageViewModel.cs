/*
 * Drives the Sirius rack page: it tracks which rack slot is selected and which accessory groups
 * apply to the current device, and it highlights the slots where a chosen accessory group fits.
 * Slot and group selections arrive as SiriusModel events, and Core.ModelChanged triggers a rebuild
 * of the accessory groups. Each rebuild makes a separate throwaway configurator core on a new
 * device of the same type, copies the MLFBs of the real slots into accessory choosers on that
 * core, and reads the allowed groups and slots back from them. Refresh and Reset take either a
 * synchronous path or an async path chosen at construction; the async path serializes its work
 * through a one-slot semaphore.
 */
using Cyravex.Base.Prism.SelectionTool.BaseModules.Information.Helper;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.AccessoryMatrix;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ComponentModel;
using Cyravex.Graph;
using Cyravex.ServiceLocation;
using Cyravex.State;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.SiriusConfigurator.Core;
using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.ViewModels;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Cyravex.Windows.Prism;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SlotType = Cyravex.Business.ProductDefinition.Model.AccessoryMatrix.SlotType;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels
{
  /// <summary>
  /// Page view model whose slots come from the Rack property and whose accessory groups are rebuilt
  /// from the current configuration.
  /// </summary>
  public class MainPageViewModel : PageViewModel
  {
    /// <summary>
    /// Device property key that records that the first-time edit of the main module slot has
    /// already been opened.
    /// </summary>
    private static readonly string FirstTimeConfigurationDone = "FirstTimeConfigurationDone";
    /// <summary>
    /// When true, a rebuild highlights every slot and builds no accessory groups or choosers, and
    /// Reset skips resetting the choosers.
    /// </summary>
    private readonly bool _fastMode;
    /// <summary>
    /// Chooses between the synchronous and the semaphore-guarded async Refresh and Reset paths; it
    /// is fixed for the life of the instance.
    /// </summary>
    private readonly bool _refreshAsync;
    /// <summary>
    /// Accessory chooser from the latest rebuild, bound to a throwaway core; GetNewAccessoryGroups
    /// and UpdateSiblingSlots read it, so they need a rebuild to have run first.
    /// </summary>
    private ChooseAccessoryViewModel _accessoryViewModel;
    private bool _isLoadingAccessoryGroups;
    private ChooseLooseAccessoryViewModel _looseAccessoryViewModel;
    private bool _showMenuBar;
    /// <summary>
    /// Initial and maximum count of 1, so RefreshAsync, RefreshAccessoryGroupsAndSlotsAsync and
    /// ResetAsync run one at a time in the order they obtain it.
    /// </summary>
    private readonly SemaphoreSlim _refreshSemaphore = new SemaphoreSlim(1, 1);

    /// <summary>
    /// Holds selectable, plain and loose accessory group view models; it is cleared and refilled on
    /// each non-fast rebuild.
    /// </summary>
    public ObservableCollection<ViewModelBase> AccessoryGroups { get; } = new ObservableCollection<ViewModelBase>();

    public MainPageViewModel(
      IUserSelectionConfiguratorCore core,
      UserSelectionConfiguratorComposition compositionModel,
      SiriusModel siriusModel,
      bool fastMode,
      bool refreshAsync = false)
      : base(core, compositionModel, "Sirius", "/Product.SiriusConfigurator;component/Views/Icons/")
    {
      _fastMode = fastMode;
      _refreshAsync = refreshAsync;
      SiriusModel = siriusModel;
      // Only the edit command has a CanExecute; OnSlotSelected and OnAccessoryGroupSelected raise
      // CanExecuteChanged because its answer depends on the slot and group selection.
      EditSelectedSlotCommand = new DelegateCommand(OnEditSelectedSlotCommandExecute, OnEditSelectedSlotCommandCanExecute);
      ClearSelectedSlotCommand = new DelegateCommand(OnClearSelectedSlotCommandExecute);
      GoToOverviewCommand = new DelegateCommand(OnGoToOverviewCommandExecute);
      ShowInfoCommand = new DelegateCommand(OnShowInfoCommandExecute);
      DelectSlotCommand = new DelegateCommand(OnDelectSlotCommandExecute);
    }

    public DelegateCommand ClearSelectedSlotCommand { get; }

    public DelegateCommand DelectSlotCommand { get; }

    public DelegateCommand EditSelectedSlotCommand { get; }

    public DelegateCommand GoToOverviewCommand { get; }

    /// <summary>
    /// Set true only while the async rebuild computes groups in the background, and false again
    /// once the new groups are in place.
    /// </summary>
    public bool IsLoadingAccessoryGroups
    {
      get { return _isLoadingAccessoryGroups; }
      private set
      {
        if (_isLoadingAccessoryGroups == value)
          return;
        _isLoadingAccessoryGroups = value;
        RaisePropertyChanged(() => IsLoadingAccessoryGroups);
      }
    }

    [UserSelectionList("LooseAccessories")]
    public ObservableUserSelectionList LooseAccessoriesList { get; set; }

    [Rack]
    public RackViewModel Rack { get; set; }

    public DelegateCommand ShowInfoCommand { get; }

    public bool ShowMenuBar
    {
      get
      {
        return _showMenuBar;
      }
      set
      {
        if (_showMenuBar == value)
          return;
        _showMenuBar = value;
        RaisePropertyChanged(() => ShowMenuBar);
        // Setting true leaves slot selection alone; setting false deselects every slot, so closing
        // the menu bar also drops the selected slot.
        if (value)
          return;
        foreach (SlotViewModel slotViewModel in GetSlots())
          slotViewModel.IsSelected = false;
      }
    }

    public SiriusModel SiriusModel { get; }

    /// <summary>
    /// Tells the chooser that this slot holds no MLFB, by passing null with the slot's name.
    /// </summary>
    private void ClearMlfbInAccessoryViewModel(UserSelectionConfiguratorComposition slot, ChooseModuleViewModel target)
    {
      string slotName = StructureHelper.GetSlotName(Core.Model, slot);
      target.SetMlfb(null, slotName);
    }

    /// <summary>
    /// Gives the chooser only the main module's MLFB and clears every accessory slot, so choices
    /// are computed as if only the main module were fitted.
    /// </summary>
    private void CopyMainMlfbSelection(ChooseModuleViewModel chooser)
    {
      UserSelectionConfiguratorComposition mainModuleSlot = StructureHelper.GetMainModuleSlot(Core.Model);
      SetMlfbInAccessoryViewModel(mainModuleSlot, chooser);
      foreach (UserSelectionConfiguratorComposition accessorySlot in StructureHelper.GetAccessorySlots(Core.Model))
        ClearMlfbInAccessoryViewModel(accessorySlot, chooser);
    }

    /// <summary>
    /// Builds a separate configurator core on a new device of the current device's type, with local
    /// persistence and user-selection services bound to that device, so that accessory choosers can
    /// be given MLFBs without going through Core.
    /// </summary>
    private IUserSelectionConfiguratorCore CreateCoreForAccessoryGroups()
    {
      ICommercialService commercialService = ServiceLocator.Current.GetInstance<ICommercialService>();
      IInfoWaitingPopUpService infoWaitingPopUpService = ServiceLocator.Current.GetInstance<IInfoWaitingPopUpService>();
      IDialogService dialogService = ServiceLocator.Current.GetInstance<IDialogService>();
      Device device = SolutionFactory.CreateDevice("dummyName", Core.GetCurrentDevice().DeviceTypeId);
      var siriusLocalUserSelectionService = new SiriusLocalUserSelectionService(device);
      var siriusLocalPersistenceManagercs = new SiriusLocalPersistenceManagercs(device);
      // A new SiriusModel that shares the wizard, product and popup services of the page's
      // SiriusModel.
      var siriusModelInitializer = new SiriusModelInitializer(new SiriusModel(SiriusModel.ConfigurationWizardService, SiriusModel.ProductService, SiriusModel.PopupService));
      var sf = new SiriusConfiguratorFactory(SiriusModel.ConfigurationWizardService, SiriusModel.ProductService, siriusModelInitializer, Core.GetCurrentDevice());
      return new UserSelectionConfiguratorCore(siriusLocalPersistenceManagercs, null, sf, siriusModelInitializer, Core.TextAppComponent, commercialService, infoWaitingPopUpService, Core.LocaleAppComponent, dialogService, siriusLocalUserSelectionService);
    }

    /// <summary>
    /// Adds every accessory slot's MLFB to the chooser, refreshes it, then selects the group in the
    /// filter and returns the tree ids of the slots it allows. First throws if the group's id is
    /// not among the filter's option values.
    /// </summary>
    private IEnumerable<string> GetAllowedSlotsWithAccessories(
      AccessoryGroupViewModel accessoryGroup,
      ChooseAccessoryViewModel accessoryViewModel)
    {
      foreach (UserSelectionConfiguratorComposition accessorySlot in StructureHelper.GetAccessorySlots(Core.Model))
        SetMlfbInAccessoryViewModel(accessorySlot, accessoryViewModel);
      // The refresh comes before the filter selection, so the allowed slots reflect the MLFBs just
      // set.
      accessoryViewModel.Refresh();
      accessoryViewModel.AccessoryGroupFilter.OptionValues.First(v => v.OptionValue.Id == accessoryGroup.AccessoryGroupId).Selected = true;
      return accessoryViewModel.GetAllowedSlots().Select(s => s.TreeId);
    }

    /// <summary>
    /// Same query as GetAllowedSlotsWithAccessories, but the chooser is given only the main
    /// module's MLFB.
    /// </summary>
    private IEnumerable<string> GetAllowedSlotsWithOnlyMainModule(
      AccessoryGroupViewModel accessoryGroup,
      ChooseAccessoryViewModel accessoryViewModel)
    {
      UserSelectionConfiguratorComposition mainModuleSlot = StructureHelper.GetMainModuleSlot(Core.Model);
      SetMlfbInAccessoryViewModel(mainModuleSlot, accessoryViewModel);
      accessoryViewModel.Refresh();
      accessoryViewModel.AccessoryGroupFilter.OptionValues.First(v => v.OptionValue.Id == accessoryGroup.AccessoryGroupId).Selected = true;
      return accessoryViewModel.GetAllowedSlots().Select(s => s.TreeId);
    }

    /// <summary>
    /// Must run after RefreshLocalAccessory and RefreshLocalLooseAccessory, because it reads both
    /// choosers. Devices with slot selection get one selectable group per visible option value.
    /// Other devices get plain groups that are enabled only if their option value is still visible
    /// after the accessory slots' MLFBs are added and the chooser refreshed.
    /// </summary>
    private IEnumerable<ViewModelBase> GetNewAccessoryGroups()
    {
      ObservableCollection<OptionValueViewModelBase> optionValues = _accessoryViewModel.AccessoryGroupFilter.VisibleOptionValues;
      // Existing groups are reset before their replacements are built; the caller swaps them into
      // AccessoryGroups.
      foreach (ViewModelBase accessoryGroup in AccessoryGroups)
        accessoryGroup.Reset();
      var newAccessoryGroups = new List<ViewModelBase>();
      if (IsDeviceWithSlotSelection())
      {
        newAccessoryGroups.AddRange(optionValues.Select(v => new SelectableAccessoryGroupViewModel(Core, SiriusModel, v)));
      }
      else
      {
        foreach (UserSelectionConfiguratorComposition accessorySlot in StructureHelper.GetAccessorySlots(Core.Model))
          SetMlfbInAccessoryViewModel(accessorySlot, _accessoryViewModel);
        _accessoryViewModel.Refresh();
        List<OptionValue> enabledOptionValues = _accessoryViewModel.AccessoryGroupFilter.VisibleOptionValues.Select(v => v.OptionValue).ToList();
        newAccessoryGroups.AddRange(optionValues.Select(v => new AccessoryGroupViewModel(Core, SiriusModel, v, enabledOptionValues.Contains(v.OptionValue))));
      }
      // The loose accessory group is added last, and only when loose accessories exist; its flag
      // is whether the chooser has at least one article option.
      if (_looseAccessoryViewModel.HasAnyLooseAccessories())
      {
        newAccessoryGroups.Add(new LooseAccessoryGroupViewModel(Core, SiriusModel, _looseAccessoryViewModel.ArticleOption.Count > 0));
      }
      return newAccessoryGroups;
    }

    /// <summary>
    /// Returns null when no selectable group is selected, for example on devices without slot
    /// selection, where only plain groups exist.
    /// </summary>
    private SelectableAccessoryGroupViewModel GetSelectedAccessoryGroup()
    {
      return AccessoryGroups.OfType<SelectableAccessoryGroupViewModel>().FirstOrDefault(a => a.Selected);
    }

    private SlotViewModel GetSelectedSlot()
    {
      // Only the first selected slot is used; OnSlotSelected keeps at most one slot selected when
      // the slots' composition models are distinct.
      return GetSlots().FirstOrDefault(s => s.IsSelected);
    }

    private IEnumerable<SlotViewModel> GetSlots()
    {
      return Rack.SlotsList.Cast<SlotViewModel>();
    }

    /// <summary>
    /// Does nothing while a selectable group is selected, so the group-specific highlighting from
    /// OnAccessoryGroupSelected stays in place. Otherwise it marks the main module slot and every
    /// slot that holds an MLFB.
    /// </summary>
    private void HighlightAll()
    {
      if (AccessoryGroups.OfType<SelectableAccessoryGroupViewModel>().Any(a => a.Selected))
        return;
      foreach (SlotViewModel slot in GetSlots())
        slot.IsHighlighted = slot.MlfbOption.HasValue || slot.IsMainModuleSlot;
    }

    private bool IsDeviceWithSlotSelection()
    {
      return SiriusModel.IsDeviceWithSlotSelection(Core.GetCurrentDevice());
    }

    /// <summary>
    /// Selects this group alone, then computes its allowed slots twice on one chooser: first with
    /// only the main module, then after the accessory MLFBs are added. The chooser and the
    /// throwaway core are reset afterwards.
    /// </summary>
    private void OnAccessoryGroupSelected(SelectableAccessoryGroupViewModel accessoryGroup)
    {
      foreach (SelectableAccessoryGroupViewModel otherAccessoryGroup in AccessoryGroups.OfType<SelectableAccessoryGroupViewModel>())
        otherAccessoryGroup.Selected = otherAccessoryGroup == accessoryGroup;
      IUserSelectionConfiguratorCore coreForAccessoryGroups = CreateCoreForAccessoryGroups();

      var accessoryViewModel = new ChooseAccessoryViewModel(coreForAccessoryGroups, SiriusModel.ConfigurationWizardService, SiriusModel.ProductService, null, SiriusModel.PopupService)
      {
        AllowAllSlots = true
      };
      List<string> allowedWithOnlyMainModule = GetAllowedSlotsWithOnlyMainModule(accessoryGroup, accessoryViewModel).ToList();
      List<string> allowedWithAccessories = GetAllowedSlotsWithAccessories(accessoryGroup, accessoryViewModel).ToList();
      // Lists are materialized before the reset below, so the deferred Select queries do not run
      // against a chooser that has already been reset.
      SetSlotHighlighting(allowedWithAccessories, allowedWithOnlyMainModule);
      accessoryViewModel.Reset();
      coreForAccessoryGroups.Reset();
      EditSelectedSlotCommand.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Unplugs the selected slot's module through SiriusModel, then deselects it and hides the menu
    /// bar; with no selected slot it does nothing.
    /// </summary>
    private void OnClearSelectedSlotCommandExecute()
    {
      SlotViewModel selectedSlot = GetSelectedSlot();
      if (selectedSlot == null)
        return;
      SiriusModel.Unplug(Core, selectedSlot.CompositionModel);
      selectedSlot.IsSelected = false;
      ShowMenuBar = false;
    }

    private void OnDelectSlotCommandExecute()
    {
      // Passing null deselects every slot whose composition model is set and, when none stay
      // selected, hides the menu bar.
      OnSlotSelected(null);
    }

    private bool OnEditSelectedSlotCommandCanExecute()
    {
      SlotViewModel selectedSlot = GetSelectedSlot();
      // For example, a highlighted accessory slot on a device with slot selection can be edited
      // only once a selectable group is selected, while the main module slot needs only to be
      // selected and highlighted.
      return selectedSlot != null && selectedSlot.IsHighlighted && (selectedSlot == Rack.MainModuleSlot || !IsDeviceWithSlotSelection() || GetSelectedAccessoryGroup() != null);
    }

    private void OnEditSelectedSlotCommandExecute()
    {
      SlotViewModel selectedSlot = GetSelectedSlot();
      if (selectedSlot == null)
        return;
      SiriusModel.EditSlot(Core, selectedSlot.CompositionModel);
    }

    /// <summary>
    /// Sends the overview navigation as a portal message when the state machine is in
    /// ModuleInPortalSelectedState, and as a project message otherwise.
    /// </summary>
    private void OnGoToOverviewCommandExecute()
    {
      IStateMachineClientApplication stateMachine = ServiceLocator.Current.GetInstance<IStateMachineClientApplication>();
      if (stateMachine.GetCurrentState() is ModuleInPortalSelectedState)
        stateMachine.Process(new PortalModuleSelectedTechMessage(this, "SiriusOverview"));
      else
        stateMachine.Process(new ProjectModuleSelectedTechMessage(this, "SiriusOverview"));
    }

    private void OnShowInfoCommandExecute()
    {
      SlotViewModel selectedSlot = GetSelectedSlot();
      if (selectedSlot == null)
        return;
      // Shows the article popup only for a selected slot whose MLFB option has a value.
      UserSelectionConfiguratorOptionalString mlfbOption = StructureHelper.GetMlfbOption(Core.Model, selectedSlot.CompositionModel);
      if (!mlfbOption.HasValue)
        return;
      InformationHelper.ShowArticlePopup(mlfbOption.Value);
    }

    /// <summary>
    /// Selects the slot whose composition model equals the argument and deselects the rest; the
    /// menu bar shows exactly when some slot stays selected.
    /// </summary>
    private void OnSlotSelected(UserSelectionConfiguratorComposition slot)
    {
      foreach (SlotViewModel slotViewModel in GetSlots())
        slotViewModel.IsSelected = slotViewModel.CompositionModel == slot;
      ShowMenuBar = GetSlots().Any(s => s.IsSelected);
      EditSelectedSlotCommand.RaiseCanExecuteChanged();
    }

    public override void Refresh()
    {
      if (_refreshAsync)
      {
        // RefreshAsync is not awaited, so the first-time check below runs as soon as RefreshAsync
        // yields, possibly before its work is done.
        RefreshAsync();
        Device device = Core.GetCurrentDevice();
        if (null == device)
          return;
        object property = device.GetProperty(FirstTimeConfigurationDone);
        // The automatic edit is skipped if the device is already flagged or the main module slot
        // already has an MLFB.
        if ((property != null && Convert.ToBoolean(property, CultureInfo.InvariantCulture)) || Rack.MainModuleSlot.MlfbOption.HasValue)
          return;
        // The flag is stored before the edit is opened, so the automatic edit of the main module
        // happens once per device.
        device.SetProperty(FirstTimeConfigurationDone, bool.TrueString, true);
        OnSlotSelected(Rack.MainModuleSlot.CompositionModel);
        OnEditSelectedSlotCommandExecute();
      }
      else
      {
        base.Refresh();
        // Removing before adding keeps exactly one subscription when Refresh is called more than
        // once.
        SiriusModel.SlotSelected -= OnSlotSelected;
        SiriusModel.SlotSelected += OnSlotSelected;
        SiriusModel.AccessoryGroupSelected -= OnAccessoryGroupSelected;
        SiriusModel.AccessoryGroupSelected += OnAccessoryGroupSelected;
        // Accessory groups are built only once a main module is chosen; later model changes
        // rebuild them through the ModelChanged handler.
        if (Rack.MainModuleSlot.MlfbOption.HasValue)
          RefreshAccessoryGroupsAndSlots();
        Core.ModelChanged -= RefreshAccessoryGroupsAndSlots;
        Core.ModelChanged += RefreshAccessoryGroupsAndSlots;
      }
    }

    private void RefreshAccessoryGroupsAndSlots()
    {
      if (_refreshAsync)
      {
        RefreshAccessoryGroupsAndSlotsAsync();
      }
      else
      {
        RefreshAccessoryGroupsAndSlotsSync();
      }
    }

    /// <summary>
    /// Synchronous rebuild, run from Refresh and on every Core.ModelChanged when the async path is
    /// off.
    /// </summary>
    private void RefreshAccessoryGroupsAndSlotsSync()
    {
      SlotViewModel selectedSlot = GetSelectedSlot();
      // A selected slot whose MLFB was removed is deselected, which also hides the menu bar.
      if (selectedSlot != null && !selectedSlot.MlfbOption.HasValue)
        OnSlotSelected(null);
      if (_fastMode)
      {
        foreach (SlotViewModel slot in GetSlots())
          slot.IsHighlighted = true;
      }
      else
      {
        // The selected group's id is captured before the groups are replaced, so
        // SelectAccessoryGroup can reselect the matching new group.
        string selected = GetSelectedAccessoryGroup()?.AccessoryGroupId;
        IUserSelectionConfiguratorCore core = CreateCoreForAccessoryGroups();
        RefreshLocalAccessory(core);
        RefreshLocalLooseAccessory(core);
        IEnumerable<ViewModelBase> newAccessoryGroups = GetNewAccessoryGroups();
        // The throwaway core is reset only after GetNewAccessoryGroups has read the choosers built
        // on it.
        core.Reset();
        AccessoryGroups.Clear();
        AccessoryGroups.AddRange(newAccessoryGroups);
        foreach (ViewModelBase accessoryGroup in AccessoryGroups)
          accessoryGroup.Refresh();
        SelectAccessoryGroup(selected);
        HighlightAll();
        // Sibling marks are computed after highlighting, from the slots' current MLFBs and
        // _accessoryViewModel's graph.
        UpdateSiblingSlots();
      }
    }

    /// <summary>
    /// Same steps as the synchronous rebuild, but the groups are built on a worker thread and the
    /// whole run holds the semaphore.
    /// </summary>
    private async void RefreshAccessoryGroupsAndSlotsAsync()
    {
      await _refreshSemaphore.WaitAsync();
      try
      {
        SlotViewModel selectedSlot = GetSelectedSlot();
        if (selectedSlot != null && !selectedSlot.MlfbOption.HasValue)
          OnSlotSelected(null);
        if (_fastMode)
        {
          foreach (SlotViewModel slot in GetSlots())
            slot.IsHighlighted = true;
        }
        else
        {
          string selected = GetSelectedAccessoryGroup()?.AccessoryGroupId;
          IsLoadingAccessoryGroups = true;
          // The worker builds the throwaway core and both choosers and assigns them to the fields,
          // then resets the core before returning the new groups.
          IEnumerable<ViewModelBase> newAccessoryGroups = await Task.Run(delegate
          {
            IUserSelectionConfiguratorCore core = CreateCoreForAccessoryGroups();
            RefreshLocalAccessory(core);
            RefreshLocalLooseAccessory(core);
            IEnumerable<ViewModelBase> accessoryGroups = GetNewAccessoryGroups();
            core.Reset();
            return accessoryGroups;
          });
          // Back after the await, the collection swap, reselection and highlighting run in the
          // context that started the rebuild.
          AccessoryGroups.Clear();
          AccessoryGroups.AddRange(newAccessoryGroups);
          foreach (ViewModelBase accessoryGroup in AccessoryGroups)
            accessoryGroup.Refresh();
          IsLoadingAccessoryGroups = false;
          SelectAccessoryGroup(selected);
          HighlightAll();
          UpdateSiblingSlots();
        }
      }
      finally
      {
        _refreshSemaphore.Release();
      }
    }

    /// <summary>
    /// Holds the semaphore while it subscribes. The rebuild it starts is not awaited and needs the
    /// same semaphore, so it waits and runs after this method releases it.
    /// </summary>
    private async void RefreshAsync()
    {
      await _refreshSemaphore.WaitAsync();
      try
      {
        base.Refresh();
        SiriusModel.SlotSelected -= OnSlotSelected;
        SiriusModel.SlotSelected += OnSlotSelected;
        SiriusModel.AccessoryGroupSelected -= OnAccessoryGroupSelected;
        SiriusModel.AccessoryGroupSelected += OnAccessoryGroupSelected;
        if (Rack.MainModuleSlot.MlfbOption.HasValue)
          RefreshAccessoryGroupsAndSlotsAsync();
        Core.ModelChanged -= RefreshAccessoryGroupsAndSlots;
        Core.ModelChanged += RefreshAccessoryGroupsAndSlots;
      }
      finally
      {
        _refreshSemaphore.Release();
      }
    }

    private void RefreshLocalAccessory(IUserSelectionConfiguratorCore core)
    {
      // The previous chooser is reset before it is replaced.
      _accessoryViewModel?.Reset();
      // The chooser is bound to the given throwaway core, not to Core.
      _accessoryViewModel = new ChooseAccessoryViewModel(core, SiriusModel.ConfigurationWizardService, SiriusModel.ProductService, null, SiriusModel.PopupService);
      CopyMainMlfbSelection(_accessoryViewModel);
      _accessoryViewModel.Refresh();
    }

    private void RefreshLocalLooseAccessory(IUserSelectionConfiguratorCore core)
    {
      // As in RefreshLocalAccessory, the previous loose accessory chooser is reset and replaced by
      // one on the throwaway core with only the main module's MLFB.
      _looseAccessoryViewModel?.Reset();
      _looseAccessoryViewModel = new ChooseLooseAccessoryViewModel(core, SiriusModel.ConfigurationWizardService, SiriusModel.ProductService, SiriusModel.PopupService);
      CopyMainMlfbSelection(_looseAccessoryViewModel);
      _looseAccessoryViewModel.Refresh();
    }

    /// <summary>
    /// Undoes Refresh: it detaches the ModelChanged and SiriusModel handlers and resets the
    /// choosers and groups before the base reset.
    /// </summary>
    public override void Reset()
    {
      if (_refreshAsync)
      {
        ResetAsync();
      }
      else
      {
        Core.ModelChanged -= RefreshAccessoryGroupsAndSlots;
        if (!_fastMode)
        {
          _looseAccessoryViewModel?.Reset();
          _accessoryViewModel?.Reset();
        }
        SiriusModel.SlotSelected -= OnSlotSelected;
        SiriusModel.AccessoryGroupSelected -= OnAccessoryGroupSelected;
        foreach (ViewModelBase accessoryGroup in AccessoryGroups)
          accessoryGroup.Reset();
        base.Reset();
      }
    }

    /// <summary>
    /// Async counterpart of Reset; it waits for any rebuild holding the semaphore and calls the
    /// choosers' ResetAsync without awaiting them.
    /// </summary>
    private async void ResetAsync()
    {
      await _refreshSemaphore.WaitAsync();
      try
      {
        Core.ModelChanged -= RefreshAccessoryGroupsAndSlots;
        if (!_fastMode)
        {
          _looseAccessoryViewModel?.ResetAsync();
          _accessoryViewModel?.ResetAsync();
        }
        SiriusModel.SlotSelected -= OnSlotSelected;
        SiriusModel.AccessoryGroupSelected -= OnAccessoryGroupSelected;
        foreach (ViewModelBase accessoryGroup in AccessoryGroups)
          accessoryGroup.Reset();
        base.Reset();
      }
      finally
      {
        _refreshSemaphore.Release();
      }
    }

    /// <summary>
    /// Reselects the new selectable group whose id matches; with no match, every group stays
    /// unselected.
    /// </summary>
    private void SelectAccessoryGroup(string lastAccessoryGroupId)
    {
      SelectableAccessoryGroupViewModel accessoryGroup = AccessoryGroups.OfType<SelectableAccessoryGroupViewModel>().ToList().FirstOrDefault(a => a.AccessoryGroupId == lastAccessoryGroupId);
      if (accessoryGroup == null)
        return;
      accessoryGroup.Selected = true;
    }

    private void SetMlfbInAccessoryViewModel(UserSelectionConfiguratorComposition slot, ChooseModuleViewModel target)
    {
      UserSelectionConfiguratorOptionalString mlfbOption = StructureHelper.GetMlfbOption(Core.Model, slot);
      string slotName = StructureHelper.GetSlotName(Core.Model, slot);
      // A slot without an MLFB gives null, which the chooser receives as an empty slot.
      string valueOrDefault = mlfbOption.GetValueOrDefault(null);
      target.SetMlfb(valueOrDefault, slotName);
    }

    /// <summary>
    /// Leaves the main module slot as it is. For example, a slot allowed only with the main module
    /// is highlighted when it already holds an MLFB, a slot allowed with the accessories is always
    /// highlighted, and any other slot is not.
    /// </summary>
    private void SetSlotHighlighting(
      ICollection<string> allowedSlotsWithAccessories,
      ICollection<string> allowedWithOnlyMainModule)
    {
      foreach (SlotViewModel slotViewModel in GetSlots())
      {
        if (!slotViewModel.IsMainModuleSlot)
        {
          string treeId = slotViewModel.CompositionModel.TreeId;
          if (allowedSlotsWithAccessories.Contains(treeId))
            slotViewModel.IsHighlighted = true;
          else if (allowedWithOnlyMainModule.Contains(treeId))
            slotViewModel.IsHighlighted = slotViewModel.MlfbOption.HasValue;
          else
            slotViewModel.IsHighlighted = false;
        }
      }
    }

    /// <summary>
    /// Only devices with slot selection. For each slot type, if any occupied slot's name is among
    /// the names of that type's composite slot types, all of those names count as siblings. For
    /// example, with slot A occupied and a composite covering A and B, both A and B are marked.
    /// </summary>
    private void UpdateSiblingSlots()
    {
      if (!IsDeviceWithSlotSelection())
        return;
      IProductDefinitionGraph graph = _accessoryViewModel.Model.Core.Graph;
      IEnumerable<SlotType> allSlotTypes = graph.GetAllSlotTypes();
      List<string> occupiedSlotNames = GetSlots().Where(s => s.MlfbOption.HasValue).Select(s => s.SlotNameOption.SelectedValue).ToList();
      var siblingSlotNames = new List<string>();
      foreach (SlotType slotType in allSlotTypes)
      {
        List<string> compositeSlotNames = graph.GetAllSlotTypesForCompositeSlot(slotType).Select(s => s.Name).ToList();
        if (occupiedSlotNames.Intersect(compositeSlotNames).Any())
          siblingSlotNames.AddRange(compositeSlotNames);
      }
      foreach (SlotViewModel slotViewModel in GetSlots())
        slotViewModel.IsSiblingOfSlotWithModule = siblingSlotNames.Contains(slotViewModel.SlotNameOption.SelectedValue);
    }
  }
}

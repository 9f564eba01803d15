/*
 * Presents one configurator rack as a view model. The constructor first classifies the rack from
 * its group names and RackType string, then builds slot view models, because which slot-building
 * branch runs depends on that type. Central and extension racks take their slots from the solution
 * graph in position order, while switch racks match each slot to a sub-area of the rack graphic
 * that GetBaseGraphic loads. Context commands are forwarded to ContextMenuHelper with the rack as
 * source. GetBaseGraphic and AllowGraphicRefresh share the _forbidGraphicRefresh flag, and after
 * Dispose nulls Rack the other members return empty or do nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
using Cyravex.Windows;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Configurator.Details
{
    public class RackViewModel : SelectableViewModelBase
    {
        public const double DefaultScaleFactor = 1.0;
        private bool _canShowRackDimensionRulers;
        /// <summary>
        /// Set once GetBaseGraphic first creates ArticleImage, so its next call skips one refresh.
        /// That call or AllowGraphicRefresh clears the flag again.
        /// </summary>
        private bool _forbidGraphicRefresh;
        /// <summary>
        /// Stays null when the rack is null, and then DefineSlotsAsync builds nothing. Dispose
        /// resets it to null.
        /// </summary>
        private RackTypes? _rackType;
        /// <summary>
        /// Created lazily by Slots. DefineSlotsAsync may replace the instance, so bindings only see
        /// the new collection after a Slots notification such as the one raised in Refresh.
        /// </summary>
        private ObservableCollection<SlotViewModel> _slots;
        internal Rack Rack { get; private set; }

        public RackViewModel(ConfiguratorCore core, Rack rack) : base(core)
        {
            Rack = rack;
            DefineRackMetaInfos();
            DefineSlotsAsync();
        }

        public IGraphicPresenterArea ArticleImage { get; set; }

        /// <summary>
        /// Raises a change only when the value differs. Switch racks never set it, so for them it
        /// keeps its default of false.
        /// </summary>
        public bool CanShowRackDimensionRulers
        {
            get { return _canShowRackDimensionRulers; }
            private set
            {
                if (value == _canShowRackDimensionRulers)
                {
                    return;
                }

                _canShowRackDimensionRulers = value;
                RaisePropertyChanged(() => CanShowRackDimensionRulers);
            }
        }

        public string ConfiguredHeightText
        {
            get { return DeviceDimensionHelper.GetHeightText("Limits.DeviceDimension.Height", Rack); }
        }

        public string ConfiguredWidthText
        {
            get { return DeviceDimensionHelper.GetWidthText("Limits.DeviceDimensionModules.Width", Rack); }
        }

        public DelegateCommand ExportGraphicCommand { get; set; }

        /// <summary>
        /// True when at least one slot reports slaves, IO-Link or ident status. With no slots, Any
        /// yields false.
        /// </summary>
        public bool HasEditorText
        {
            get
            {
                if (Slots == null)
                {
                    return false;
                }
                return Slots.Any(slot => slot.SlavesStatus || slot.IoLinkStatus || slot.IdentStatus);
            }
        }

        /// <summary>
        /// Asks ContextMenuHelper without any article, unlike OnlineSupportCommand, whose
        /// can-execute only checks that Rack is set.
        /// </summary>
        public bool IsSupportPossible
        {
            get
            {
                return ContextMenuHelper.RaiseCanExecuteContextAction(ContextMenuAction.OpenOnlineSupport, ActionSource.Rack, null);
            }
        }

        public DelegateCommand OnlineSupportCommand { get; set; }

        public string RackName
        {
            get
            {
                if (null == Rack)
                {
                    return string.Empty;
                }
                return Rack.Name;
            }
        }

        public RackTypes? RackType
        {
            get { return _rackType; }
            set
            {
                _rackType = value;
                RaisePropertyChanged(() => RackType);
            }
        }

        /// <summary>
        /// Gets or sets the command to show the rack properties.
        /// </summary>
        /// <value>
        /// The show properties command.
        /// </value>
        public DelegateCommand ShowPropertiesCommand { get; set; }

        public double SlotDistance
        {
            get
            {
                // A missing or unparsable "SlotDistance" property yields 0.0, as does a null Rack;
                // for example "12.5" parses with the invariant culture to 12.5.
                var slotDistanceString = Rack?.GetProperty("SlotDistance");
                if (slotDistanceString == null)
                    return 0.0;

                double slotDistance;
                // Converting with the invariant culture keeps a numeric property in the form
                // TryParse expects: a stored 12.5 becomes "12.5", not the "12,5" a comma-decimal
                // culture would give.
                if (double.TryParse(Convert.ToString(slotDistanceString, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out slotDistance))
                    return slotDistance;

                return 0.0;
            }
        }

        public ObservableCollection<SlotViewModel> Slots
        {
            // Never returns null; after Dispose clears the field, the next read creates a fresh
            // empty collection.
            get { return _slots ?? (_slots = new ObservableCollection<SlotViewModel>()); }
        }

        /// <summary>
        /// Lets the next GetBaseGraphic call refresh the existing image instead of skipping it
        /// once.
        /// </summary>
        public void AllowGraphicRefresh()
        {
            _forbidGraphicRefresh = false;
        }

        private SlotViewModel CreateSlotArea(Slot slot)
        {
            if (null == slot)
            {
                return null;
            }
            return new SlotViewModel(Core, slot, false);
        }

        /// <summary>
        /// Builds the slot view model on a thread-pool task. It is added in a continuation
        /// scheduled on Core.CurrentScheduler, so the collection changes on that scheduler rather
        /// than on the worker thread.
        /// </summary>
        public void CreateSlotAreaAsync(Slot slot)
        {
            if (null == slot)
            {
                return;
            }

            if (RackType == RackTypes.Switch) // rack type is not supported for slot creation
            {
                return;
            }

            Task.Factory.StartNew(() => CreateSlotArea(slot))
            .ContinueWith(taskResult =>
            {
                if (taskResult == null)
                {
                    return;
                }
                // If the SlotViewModel constructor threw, reading Result rethrows the exception
                // here wrapped in an AggregateException.
                Slots.Add(taskResult.Result);

                //order slots
                var sortedSlots = Slots.ToArray();
                // The new slot was appended at the end, so the slots are re-sorted: positions 1
                // and 3 plus a new 2 give 1, 3, 2 and then 1, 2, 3. Array.Sort is not stable, so
                // slots with equal positions may swap.
                Array.Sort(sortedSlots, (slotViewModel1, slotViewModel2) => slotViewModel1.Slot.SlotPositionInRack.CompareTo(slotViewModel2.Slot.SlotPositionInRack));

                // Refills the same collection instance in sorted order, so bound views keep the
                // object they already hold.
                Slots.Clear();
                Slots.AddRange(sortedSlots);
            }, Core.CurrentScheduler);
        }

        /// <summary>
        /// A group name ExtenderModule or Switch takes precedence over the RackType string.
        /// Otherwise "Central" maps to CentralRack, "Extension" to ExtensionRack, and any other
        /// value, null included, to CentralRack.
        /// </summary>
        private void DefineRackMetaInfos()
        {
            if (null == Rack)
            {
                return;
            }

            // Commands exist only when a rack is present; RefreshCommand's null-conditional calls
            // cover the other case.
            RegistCommands();

            var groupNames = ServiceHelper.GroupService.GetGroupNames(Rack.Mlfb).ToList();

            if (groupNames.Contains("ExtenderModule") || groupNames.Contains("Switch"))
            {
                RackType = RackTypes.Switch;
            }
            else
            {
                switch (Rack.RackType)
                {
                    case "Central":
                        RackType = RackTypes.CentralRack;
                        break;
                    case "Extension":
                        RackType = RackTypes.ExtensionRack;
                        break;
                    default:
                        RackType = RackTypes.CentralRack;
                        break;

                }
                CanShowRackDimensionRulers = Rack.Mlfb != "ET-200AL-Rack";
            }
        }

        /// <summary>
        /// Any type other than central, extension or switch, PanelControlRack included, yields an
        /// empty list.
        /// </summary>
        private IEnumerable<SlotViewModel> DefineSlots()
        {
            if (null == Rack)
            {
                return new List<SlotViewModel>();
            }
            var slots = new List<SlotViewModel>();
            if (RackType == RackTypes.ExtensionRack || RackType == RackTypes.CentralRack)
            {
                slots.AddRange(GetSimpleRackSlots(Rack));
            }
            else if (RackType == RackTypes.Switch)
            {
                slots.AddRange(GetSwitchRackSlots(Rack));
            }
            return slots;
        }

        /// <summary>
        /// Runs synchronously on the calling thread, with IsDefineSlotsRunning set for the
        /// duration.
        /// </summary>
        private void DefineSlotsAsync()
        {
            if (!RackType.HasValue)
                return;

            IsDefineSlotsRunning = true;
            // New slots are built before the old ones are disposed. For switch racks, this is
            // where GetBaseGraphic loads or refreshes ArticleImage.
            var newSlots = new ObservableCollection<SlotViewModel>(DefineSlots().ToList());

            if (Slots != null)
            {
                // Old slots are disposed and cleared even when no new ones follow, in which case
                // the emptied collection stays in place.
                Slots.ForEach(item => item.Dispose());
                Slots.Clear();
            }

            if (!newSlots.Any())
            {
                IsDefineSlotsRunning = false;
                return;
            }

            // Replaces the field without a change notification; RefreshAfterGraphicExport raises
            // one afterwards through Refresh.
            _slots = newSlots;
            IsDefineSlotsRunning = false;
        }

        public override void Dispose()
        {
            base.Dispose();

            Rack = null;
            _rackType = null;
            Slots?.ForEach(item => item.Dispose());
            _slots = null;
            ArticleImage?.Dispose();
        }

        public override Article GetArticle()
        {
            return Rack;
        }

        /// <summary>
        /// For a switch rack, the constructor's call creates the presenter and sets the flag. The
        /// next call, for example from RefreshAfterGraphicExport, only clears the flag, and the
        /// call after that refreshes the presenter, unless AllowGraphicRefresh cleared the flag in
        /// between.
        /// </summary>
        private void GetBaseGraphic()
        {
            if (null == Rack)
            {
                return;
            }

            if (_forbidGraphicRefresh)
            {
                _forbidGraphicRefresh = false;
                return;
            }

            if (ArticleImage == null)
            {
                var graphicInfos = new GraphicMetaInfos(ServiceHelper.SolutionGraph, ServiceHelper.ProductService, ServiceHelper.Logger, ImageTypes.Image);
                ArticleImage = GraphicPresenterFactory.GetGraphicPresenter(Rack, graphicInfos);

                RaisePropertyChanged(() => ArticleImage);
                _forbidGraphicRefresh = true;
            }
            else
            {
                ArticleImage.RefreshPresenter();
                RaisePropertyChanged(() => ArticleImage);
            }
        }

        /// <summary>
        /// Reads the slots of the Rack property, not the parameter, and returns an empty list once
        /// Dispose has cleared Core. The sequence is lazy; DefineSlots materialises it with
        /// AddRange.
        /// </summary>
        private IEnumerable<SlotViewModel> GetSimpleRackSlots(Rack rack)
        {
            if (null == rack || Core == null)
            {
                return new List<SlotViewModel>();
            }
            return ServiceHelper.SolutionGraph.GetSlots(Rack).OrderBy(s => s.SlotPositionInRack)
                .Select(slot => new SlotViewModel(Core, slot, false));
        }

        /// <summary>
        /// Slots keep the solution graph's order here, with no sort by position.
        /// </summary>
        private IEnumerable<SlotViewModel> GetSwitchRackSlots(Rack rack)
        {
            if (null == rack)
            {
                return new List<SlotViewModel>();
            }

            GetBaseGraphic();
            if (ArticleImage == null)
            {
                return new List<SlotViewModel>();
            }
            // Each slot gets the image sub-area that GetSuitableGraphicArea finds for it. A slot
            // without one uses the overload that takes true instead.
            return ServiceHelper.SolutionGraph.GetSlots(Rack).Select(slot =>
                new
                {
                    slot,
                    foundGraphicArea =
                        GraphicPresenterFactory.GetSuitableGraphicArea(slot, ArticleImage.SubImageAreas)
                }).Select(a => 
				(a.foundGraphicArea != null ? 
					new SlotViewModel(Core, a.slot, a.foundGraphicArea) : 
					new SlotViewModel(Core, a.slot, true))).ToList();
        }

        /// <summary>
        /// Passes Rack even when it is null; only the execute handlers return early on a null rack.
        /// </summary>
        private bool OnExportGraphicCommandCanExecute()
        {
            return ContextMenuHelper.RaiseCanExecuteContextAction(
                ContextMenuAction.ExportGraphic,
                ActionSource.Rack, Rack);
        }

        private void OnExportGraphicCommandExecute()
        {
            if (null == Rack)
            {
                return;
            }

            ContextMenuHelper.RaiseExecuteContextAction(ContextMenuAction.ExportGraphic,
                ActionSource.Rack, Rack);
        }

        /// <summary>
        /// Forwards the rack's Mlfb rather than the rack itself.
        /// </summary>
        private void OnOnlineSupportCommandExecute()
        {
            if (null == Rack)
            {
                return;
            }

            ContextMenuHelper.RaiseExecuteContextAction(
                ContextMenuAction.OpenOnlineSupport, ActionSource.Rack, Rack.Mlfb);
        }

        private bool OnShowPropertiesCommandCanExecute()
        {
            if (null == Rack)
            {
                return false;
            }

            return ContextMenuHelper.RaiseCanExecuteContextAction(
                    ContextMenuAction.ShowProperties,
                    ActionSource.Rack, Rack);
        }

        private void OnShowPropertiesCommandExecute()
        {
            if (null == Rack)
            {
                return;
            }

            ContextMenuHelper.RaiseExecuteContextAction(ContextMenuAction.ShowProperties,
                ActionSource.Rack, Rack);
        }

        /// <summary>
        /// The Slots notification also makes bindings pick up a collection that DefineSlotsAsync
        /// replaced.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            RaisePropertyChanged(() => RackName);
            RaisePropertyChanged(() => Slots);
            RaisePropertyChanged(() => HasEditorText);
            RaisePropertyChanged(() => ConfiguredWidthText);
            RaisePropertyChanged(() => ConfiguredHeightText);
        }

        public void RefreshAfterGraphicExport()
        {
            // Order matters: the old slots are disposed and rebuilt before the views are told
            // to refresh.
            DefineSlotsAsync();
            Refresh();
        }

        /// <summary>
        /// Commands are null before registration and after UnregistCommands, hence the
        /// null-conditional calls.
        /// </summary>
        internal override void RefreshCommand()
        {
            base.RefreshCommand();
            ExportGraphicCommand?.RaiseCanExecuteChanged();
            ShowPropertiesCommand?.RaiseCanExecuteChanged();
            OnlineSupportCommand?.RaiseCanExecuteChanged();
            RaisePropertyChanged(() => IsSupportPossible);
        }

        internal override void RegistCommands()
        {
            base.RegistCommands();
            ExportGraphicCommand = new DelegateCommand(OnExportGraphicCommandExecute,
                OnExportGraphicCommandCanExecute);
            ShowPropertiesCommand = new DelegateCommand(OnShowPropertiesCommandExecute,
                    OnShowPropertiesCommandCanExecute);
            OnlineSupportCommand = new DelegateCommand(OnOnlineSupportCommandExecute,
                () => (null != Rack));
        }

        /// <summary>
        /// Only an area found in Slots is removed and disposed; a null or unknown area is left
        /// untouched.
        /// </summary>
        public void TryRemoveSlotArea(SlotViewModel slotArea)
        {
            if (slotArea == null)
            {
                return;
            }

            var foundSlotArea = Slots.FirstOrDefault(item => item == slotArea);
            if (foundSlotArea == null)
            {
                return;
            }

            Slots.Remove(foundSlotArea);
            foundSlotArea.Dispose();
        }

        internal override void UnregistCommands()
        {
            base.UnregistCommands();
            ExportGraphicCommand = null;
            ShowPropertiesCommand = null;
            OnlineSupportCommand = null;
        }
    }
}

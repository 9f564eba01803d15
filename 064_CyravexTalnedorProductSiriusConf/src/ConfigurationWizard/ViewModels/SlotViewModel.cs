/*
 * Represents one slot of the Sirius layout as a list element whose name, position, size, line
 * geometry, graph path and plugged Mlfb are option view models, each tied by an attribute to a
 * named option. Its boolean flags hold UI state (highlighted, selected, selected for edit,
 * connection selected, sibling of a slot with a module), and each raises PropertyChanged only when
 * its value really changes. Its commands pass this slot's composition model on to the SiriusModel
 * to select, edit or unplug it.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.SiriusConfigurator.Core;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.ViewModels
{
    /// <summary>
    /// The debugger view shows the selected name, position and size values, so a slot can be told
    /// apart while stepping.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("Name={SlotNameOption.SelectedValue}, X={SlotXOption.SelectedValue}, Y={SlotYOption.SelectedValue}, Width={SlotWidthOption.SelectedValue}, Height={SlotHeightOption.SelectedValue}")]
    public class SlotViewModel : SiriusListElementViewModelBase
    {
        /// <summary>
        /// Model handed in by the creator and used for select and edit; unplugging reaches the
        /// model through the core's initializer instead.
        /// </summary>
        private readonly SiriusModel _siriusModel;
        private bool _isConnectionSelected;
        private bool _isHighlighted;
        private bool _isSelected;
        private bool _isSelectedForEdit;
        private bool _isSiblingOfSlotWithModule;

        public SlotViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement compositionModel, SiriusModel siriusModel, bool isMainModuleSlot)
            : base(core, compositionModel)
        {
            _siriusModel = siriusModel;
            IsMainModuleSlot = isMainModuleSlot;

            // Main module slots start highlighted, so EditSlotCommand acts on them straight away;
            // other slots start unhighlighted and the edit command does nothing until
            // IsHighlighted is set.
            IsHighlighted = isMainModuleSlot;

            // Both commands are created once without a CanExecute check, so the edit guard lives
            // inside its handler.
            EditSlotCommand = new DelegateCommand(OnEditSlotCommandExecute);
            SelectSlotCommand = new DelegateCommand(OnSelectSlotCommandExecute);
        }

        public DelegateCommand EditSlotCommand { get; }

        [UserSelectionTextOption("GraphPathValues")]
        public TextOptionViewModel GraphPathValuesOption { get; set; }

        public bool IsConnectionSelected
        {
            get { return _isConnectionSelected; }
            set
            {
                // Writing the current value returns early and raises no event; the other flag
                // setters follow the same rule.
                if (value == _isConnectionSelected)
                {
                    return;
                }
                _isConnectionSelected = value;
                RaisePropertyChanged(() => IsConnectionSelected);
            }
        }

        public bool IsHighlighted
        {
            get { return _isHighlighted; }
            set
            {
                if (_isHighlighted == value)
                {
                    return;
                }
                _isHighlighted = value;
                RaisePropertyChanged(() => IsHighlighted);
            }
        }

        public bool IsMainModuleSlot { get; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value)
                {
                    return;
                }
                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }

        public bool IsSelectedForEdit
        {
            get { return _isSelectedForEdit; }
            set
            {
                if (value == _isSelectedForEdit)
                {
                    return;
                }
                _isSelectedForEdit = value;
                RaisePropertyChanged(() => IsSelectedForEdit);
            }
        }

        public bool IsSiblingOfSlotWithModule
        {
            get { return _isSiblingOfSlotWithModule; }
            set
            {
                if (value == _isSiblingOfSlotWithModule)
                {
                    return;
                }
                _isSiblingOfSlotWithModule = value;
                RaisePropertyChanged(() => IsSiblingOfSlotWithModule);
            }
        }

        /// <summary>
        /// Overrides the base option and ties it to the "PluggedMlfb" option, the slot's plugged
        /// Mlfb.
        /// </summary>
        [UserSelectionTextOption("PluggedMlfb")]
        public override TextOptionViewModel MlfbOption { get; set; }

        public DelegateCommand SelectSlotCommand { get; }

        [UserSelectionDoubleOption("SlotHeight")]
        public DoubleOptionViewModel SlotHeightOption { get; set; }

        [UserSelectionTextOption("SlotLine")]
        public TextOptionViewModel SlotLineGeometryOption { get; set; }

        [UserSelectionTextOption("SlotName", OptionStringDisplayTypes.Label, false)]
        public TextOptionViewModel SlotNameOption { get; set; }

        [UserSelectionDoubleOption("SlotWidth")]
        public DoubleOptionViewModel SlotWidthOption { get; set; }
        [UserSelectionDoubleOption("SlotX")]
        public DoubleOptionViewModel SlotXOption { get; set; }
        [UserSelectionDoubleOption("SlotY")]
        public DoubleOptionViewModel SlotYOption { get; set; }

        /// <summary>
        /// Builds a new command on every call, so callers get a different instance each time.
        /// </summary>
        public override DelegateCommand GetClearSelectedSlotCommand()
        {
            return new DelegateCommand(OnClearSelectedSlotCommandExecute);
        }

        private void OnClearSelectedSlotCommandExecute()
        {
            // The cast requires the core's ModelInitializer to be a SiriusModelInitializer and
            // throws InvalidCastException otherwise.
            var modelInitializer = (SiriusModelInitializer)Core.ModelInitializer;
            modelInitializer.SiriusModel.Unplug(Core, CompositionModel);
        }

        private void OnEditSlotCommandExecute()
        {
            // Editing goes ahead only for a highlighted slot; otherwise the command silently does
            // nothing.
            if (IsHighlighted)
            {
                _siriusModel.EditSlot(Core, CompositionModel);
            }
        }

        private void OnSelectSlotCommandExecute()
        {
            // The local flag is set first, raising PropertyChanged, and then the model is told
            // which composition model was picked.
            IsSelected = true;

            _siriusModel.SelectSlot(CompositionModel);
        }
    }
}

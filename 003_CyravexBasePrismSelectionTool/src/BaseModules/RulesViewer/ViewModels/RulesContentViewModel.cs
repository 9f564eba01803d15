/*
 * Builds the rule-violation view for one object: violations are sorted into error, warning, info
 * and acknowledged lists of RuleViewModel, and one of those lists is copied into DisplayedRules
 * for the view. Selecting a violation controls the context menu, the hide/acknowledge caption and
 * the enabled state of six commands, all of which act on the selected entry. The constructor
 * resolves services, creates the commands and then fills the lists; the solution graph must
 * already be resolved, because it decides which violations count as acknowledged. Hiding a
 * violation rebuilds all lists and picks which one to show; navigation and auto-correction end by
 * invoking CloseAction, and go-to raises GoToFired.
 */
using Cyravex.Base.AppComponents.Rules;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.RulesViewer.ViewModels
{
    public partial class RulesContentViewModel : ViewModelBase
    {
        private readonly ITextProvider<string> _textProvider;

        private Identifiable _identifiable;
        private bool _acknowledgmentSelected;

        private ObservableCollection<RuleViewModel> _acknowledgRules;
        /// <summary>
        /// Violation source for all four lists; copied from the constructor argument when one is
        /// given, otherwise left to InitConstraintViolations.
        /// </summary>
        private List<RuleConstraintViolation> _constraintViolations;
        private ObservableCollection<RuleViewModel> _displayedRules;
        private ObservableCollection<RuleViewModel> _errorRules;
        private bool _errorsSelected;
        private string _hideRuleText;
        private ObservableCollection<RuleViewModel> _infoRules;
        private bool _infoSelected;
        private RuleViewModel _selectedViolation;
        private bool _showContextMenu;
        private ISolutionGraph _solutionGraph;
        private IViolationReceiver _violationReceiver;
        private ObservableCollection<RuleViewModel> _warningRules;
        private bool _warningsSelected;
        /// <summary>
        /// Invoked, when assigned, after navigation or auto-correction so the hosting window can
        /// close.
        /// </summary>
        public Action CloseAction;

        /// <summary>
        /// Services are resolved before InitContent runs, because sorting violations into the
        /// acknowledged list needs the solution graph.
        /// </summary>
        public RulesContentViewModel(Identifiable identifiable, IEnumerable<RuleConstraintViolation> ruleConstraintViolations)
        {
            _identifiable = identifiable;
            // True only when the caller supplied violations; ToList keeps a snapshot of the
            // sequence at construction time.
            ShowRuleFromOutside = ruleConstraintViolations != null;
            if (ShowRuleFromOutside)
            {
                _constraintViolations = ruleConstraintViolations?.ToList();
            }
            // TryGetInstance can yield null; IsRuleAcknowledged then treats every violation as not
            // acknowledged.
            _solutionGraph = ServiceLocator.Current.TryGetInstance<ISolutionGraph>();
            _violationReceiver = ServiceLocator.Current.GetInstance<IViolationReceiver>();
            _textProvider = ServiceLocator.Current.GetInstance<ITextProvider<string>>();
            CreateCommands();
            InitContent();
        }

        #region Events

        /// <summary>
        /// Raised by the go-to command with the objects returned by the selected violation's
        /// GetGoToObjects.
        /// </summary>
        public event Action<IEnumerable<IIdentifiable<string>>> GoToFired;

        #endregion Events

        #region Properties

        public bool AcknowledgmentSelected
        {
            get => _acknowledgmentSelected;
            set
            {
                _acknowledgmentSelected = value;
                RaisePropertyChanged(() => AcknowledgmentSelected);
            }
        }

        /// <summary>
        /// The four category lists and DisplayedRules are created lazily on first access, so they
        /// are never null.
        /// </summary>
        public ObservableCollection<RuleViewModel> AcknowledgRules => _acknowledgRules ?? (_acknowledgRules = new ObservableCollection<RuleViewModel>());

        public DelegateCommand AutoCorrectionCommand { get; set; }
        public bool CanPublishGoTo { get; set; }
        public DelegateCommand CopyCommand { get; set; }
        public ObservableCollection<RuleViewModel> DisplayedRules => _displayedRules ?? (_displayedRules = new ObservableCollection<RuleViewModel>());
        public ObservableCollection<RuleViewModel> ErrorRules => _errorRules ?? (_errorRules = new ObservableCollection<RuleViewModel>());

        public bool ErrorsSelected
        {
            get => _errorsSelected;
            set
            {
                _errorsSelected = value;
                RaisePropertyChanged(() => ErrorsSelected);
            }
        }

        public DelegateCommand GoToCommand { get; set; }
        /// <summary>
        /// Computed on each read; no change notification is raised for it.
        /// </summary>
        public bool HasViolations => AcknowledgRules.Any() || ErrorRules.Any() || InfoRules.Any() || WarningRules.Any();
        public DelegateCommand HideCommand { get; set; }

        public string HideRuleText
        {
            get => _hideRuleText;
            set
            {
                _hideRuleText = value;
                RaisePropertyChanged(() => HideRuleText);
            }
        }

        public ObservableCollection<RuleViewModel> InfoRules => _infoRules ?? (_infoRules = new ObservableCollection<RuleViewModel>());

        public bool InfoSelected
        {
            get => _infoSelected;
            set
            {
                _infoSelected = value;
                RaisePropertyChanged(() => InfoSelected);
            }
        }

        public DelegateCommand NavigateCommand { get; set; }
        public string NavigationTextId => SelectedViolation?.NavigationTextId;

        public RuleViewModel SelectedViolation
        {
            get => _selectedViolation;
            set
            {
                // The equality guard also ends the loop between this setter and ShowContextMenu:
                // clearing the selection sets ShowContextMenu to false, which assigns null again
                // and returns here.
                if (_selectedViolation == value)
                {
                    return;
                }
                _selectedViolation = value;

                if (_selectedViolation != null)
                {
                    // The caption offers to undo the acknowledgment when the violation is hidden,
                    // otherwise to acknowledge it; it is left unchanged when the selection is
                    // cleared.
                    HideRuleText = _selectedViolation.IsHidden ? _textProvider.GetText("RVV.View.DiableAcknowledged") : _textProvider.GetText("RVV.Acknowledge");
                }

                ShowContextMenu = value != null;

                RaisePropertyChanged(() => NavigationTextId);
                RaisePropertyChanged(() => SelectedViolation);

                // Every command's CanExecute depends on the selection, so all six are
                // re-evaluated.
                RefreshCommands();
            }
        }

        public DelegateCommand<ObservableCollection<RuleViewModel>> SetDisplayedRulesCommand { get; set; }

        public bool ShowContextMenu
        {
            get => _showContextMenu;
            set
            {
                _showContextMenu = value;
                // Closing the context menu also drops the selected violation.
                if (!_showContextMenu)
                {
                    SelectedViolation = null;
                }
                RaisePropertyChanged(() => ShowContextMenu);
            }
        }

        public bool ShowRuleFromOutside { get; set; }

        public ObservableCollection<RuleViewModel> WarningRules => _warningRules ?? (_warningRules = new ObservableCollection<RuleViewModel>());

        public bool WarningsSelected
        {
            get => _warningsSelected;
            set
            {
                _warningsSelected = value;
                RaisePropertyChanged(() => WarningsSelected);
            }
        }

        #endregion Properties

        #region Methods

        private void CreateCommands()
        {
            SetDisplayedRulesCommand = new DelegateCommand<ObservableCollection<RuleViewModel>>(OnSetDisplayedRulesExecute, OnSetDisplayedRulesCanExecute);
            NavigateCommand = new DelegateCommand(OnNavigateExecute, OnNavigateCanExecute);
            GoToCommand = new DelegateCommand(OnGoToExecute, OnGoToCanExecute);
            AutoCorrectionCommand = new DelegateCommand(OnAutoCorrectionExecute, OnAutoCorrectionCanExecute);
            HideCommand = new DelegateCommand(OnHideExecute, OnHideCanExecute);
            CopyCommand = new DelegateCommand(OnCopyExecute, OnCopyCanExecute);
        }

        /// <summary>
        /// Keeps the selected violation's category on screen if that list still has entries; for
        /// example, if it was a Warning and WarningRules is now empty, SelectViolationType chooses
        /// by priority instead. A RuleType other than Error, Warning or Info changes nothing.
        /// </summary>
        private void DetermineAndSetViolationType()
        {
            var violationType = SelectedViolation?.RuleType;
            if (violationType == null)
            {
                SelectViolationType();
                return;
            }

            if(violationType == "Error")
            {
                if (!ErrorRules.Any())
                {
                    SelectViolationType();
                    return;
                }
                ErrorsSelected = true;
                OnSetDisplayedRulesExecute(ErrorRules);
                return;
            }

            if (violationType == "Warning")
            {
                if (!WarningRules.Any())
                {
                    SelectViolationType();
                    return;
                }
                WarningsSelected = true;
                OnSetDisplayedRulesExecute(WarningRules);
                return;
            }

            if (violationType == "Info")
            {
                if (!InfoRules.Any())
                {
                    SelectViolationType();
                    return;
                }
                InfoSelected = true;
                OnSetDisplayedRulesExecute(InfoRules);
                return;
            }
        }

        /// <summary>
        /// DisplayedRules holds the same RuleViewModel instances as the category lists, so it is
        /// not disposed separately.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            InfoRules.ForEach(item => item.Dispose());
            WarningRules.ForEach(item => item.Dispose());
            ErrorRules.ForEach(item => item.Dispose());
            AcknowledgRules.ForEach(item => item.Dispose());
        }

        /// <summary>
        /// True if any error entry's violation has UnHandled set to false.
        /// </summary>
        public bool ErrorExists()
        {
            return ErrorRules.Any(errorRule => !errorRule.Violation.UnHandled);
        }

        /// <summary>
        /// Lays out key/value lines with aligned values: padding is the longest key plus two, so
        /// with keys of 7 and 4 characters every key is padded to 9 before its value. The only
        /// caller passes four entries, so Max never runs on an empty set.
        /// </summary>
        private string GetFormatText(Dictionary<string, string> textParts)
        {
            var stringBuilder = new StringBuilder();
            var paddingValue = textParts.Keys.Max(item => item.Length) + 2;
            foreach (var entry in textParts)
            {
                stringBuilder.AppendLine(string.Format("{0}{1}", entry.Key.PadRight(paddingValue), entry.Value));
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Fills the lists and then shows the first non-empty category by priority.
        /// </summary>
        private void InitContent()
        {
            InitConstraintViolations();
            InitViolationViewModels();

            SelectViolationType();
        }

        /// <summary>
        /// Each call rebuilds all four lists from _constraintViolations. Acknowledged violations go
        /// only to AcknowledgRules, whatever their type, and any other unacknowledged violation
        /// lands in the list matching its RuleType exactly; a type other than Info, Warning or
        /// Error appears in no list.
        /// </summary>
        private void InitViolationViewModels()
        {
            InfoRules.Clear();
            WarningRules.Clear();
            ErrorRules.Clear();
            AcknowledgRules.Clear();

            // Each RuleViewModel gets the current CanPublishGoTo value; during construction that
            // is still false, because the property cannot have been set yet.
            InfoRules.AddRange(_constraintViolations.Where(item => item.Rule.RuleType == "Info" && !IsRuleAcknowledged(item)).Select(item => new RuleViewModel(item, CanPublishGoTo)));
            WarningRules.AddRange(_constraintViolations.Where(item => item.Rule.RuleType == "Warning" && !IsRuleAcknowledged(item)).Select(item => new RuleViewModel(item, CanPublishGoTo)));
            ErrorRules.AddRange(_constraintViolations.Where(item => item.Rule.RuleType == "Error" && !IsRuleAcknowledged(item)).Select(item => new RuleViewModel(item, CanPublishGoTo)));
            AcknowledgRules.AddRange(_constraintViolations.Where(IsRuleAcknowledged).Select(item => new RuleViewModel(item, CanPublishGoTo)));
        }

        private bool IsRuleAcknowledged(RuleConstraintViolation item)
        {
            if (_solutionGraph == null)
            {
                return false;
            }
            // The violation's object is passed as a GraphElement, or as null if it is of another
            // type.
            return RuleHelper.IsRuleAcknowledged(item.Object as GraphElement, item.Rule, _solutionGraph);
        }

        private bool OnAutoCorrectionCanExecute()
        {
            return SelectedViolation != null && SelectedViolation.CanAutoCorrect;
        }

        /// <summary>
        /// Triggers the correction on the selected entry and then closes the host through
        /// CloseAction.
        /// </summary>
        private void OnAutoCorrectionExecute()
        {
            SelectedViolation.TriggerAutoCorrection();
            CloseAction?.Invoke();
        }

        private bool OnCopyCanExecute()
        {
            return SelectedViolation != null;
        }

        private void OnCopyExecute()
        {
            // Keys are localized captions; if two of the text ids resolved to the same text, the
            // collection initializer would throw ArgumentException.
            var copyTextEntries = new Dictionary<string, string>
            {
                {_textProvider.GetText("RVV.V.1"), SelectedViolation.Details},
                {_textProvider.GetText("RVV.V.6"), SelectedViolation.Solution},
                {_textProvider.GetText("RVV.V.3"), SelectedViolation.SourceObjectTree},
                {_textProvider.GetText("RVV.V.5"), SelectedViolation.Type}
            };
            var textToCopy = GetFormatText(copyTextEntries);
            // The result starts with a "=== type ===" line and a "header - 'source object'" line,
            // followed by the aligned detail lines.
            textToCopy = string.Format("=== {0} ==={1}", SelectedViolation.RuleType, Environment.NewLine) +
                         string.Format("{0} - '{1}'{2}", SelectedViolation.Header, SelectedViolation.SourceObject, Environment.NewLine) +
                         textToCopy;
            System.Windows.Clipboard.SetText(textToCopy);
        }

        private bool OnGoToCanExecute()
        {
            // Go-to is offered only when publishing is enabled through ShowGoToCommand and the
            // selection has at least one target.
            return SelectedViolation != null && CanPublishGoTo && SelectedViolation.GetGoToObjects().Any();
        }

        private void OnGoToExecute()
        {
            GoToFired?.Invoke(SelectedViolation.GetGoToObjects());
        }

        private bool OnHideCanExecute()
        {
            return SelectedViolation != null && SelectedViolation.CanHide;
        }

        /// <summary>
        /// After toggling, the violation lists are reloaded and rebuilt so the entry moves between
        /// the acknowledged list and its category list. The selected entry is still the one that
        /// was toggled and decides what is shown next.
        /// </summary>
        private void OnHideExecute()
        {
            SelectedViolation.ToggleHideViolation();
            InitConstraintViolations();
            InitViolationViewModels();

            // No longer hidden: show the acknowledged list if it still has entries, otherwise
            // return to the entry's own category through DetermineAndSetViolationType.
            if (!SelectedViolation.IsHidden)
            {
                if (!AcknowledgRules.Any())
                {
                    DetermineAndSetViolationType();
                    return;
                }
                OnSetDisplayedRulesExecute(AcknowledgRules);
                return;
            }
            // Now hidden: show the info list if it has entries, otherwise the acknowledged list.
            if (InfoRules.Any())
            {
                OnSetDisplayedRulesExecute(InfoRules);
                InfoSelected = true;
                return;
            }
            OnSetDisplayedRulesExecute(AcknowledgRules);
            AcknowledgmentSelected = true;
        }

        private bool OnNavigateCanExecute()
        {
            return SelectedViolation != null && SelectedViolation.CanNavigate;
        }

        private void OnNavigateExecute()
        {
            SelectedViolation.Navigate();
            CloseAction?.Invoke();
        }

        private bool OnSetDisplayedRulesCanExecute(ObservableCollection<RuleViewModel> rulesToDisplay)
        {
            return rulesToDisplay != null && rulesToDisplay.Any();
        }

        /// <summary>
        /// Clearing the selection first also closes the context menu and re-evaluates the commands
        /// for the new list.
        /// </summary>
        private void OnSetDisplayedRulesExecute(ObservableCollection<RuleViewModel> rulesToDisplay)
        {
            SelectedViolation = null;
            DisplayedRules.Clear();
            if (rulesToDisplay != null && rulesToDisplay.Any())
            {
                DisplayedRules.AddRange(rulesToDisplay);
            }
            // Raised explicitly in addition to the collection's own change events.
            RaisePropertyChanged(() => DisplayedRules);
        }

        public void RefreshCommands()
        {
            SetDisplayedRulesCommand.RaiseCanExecuteChanged();
            NavigateCommand.RaiseCanExecuteChanged();
            GoToCommand.RaiseCanExecuteChanged();
            AutoCorrectionCommand.RaiseCanExecuteChanged();
            HideCommand.RaiseCanExecuteChanged();
            CopyCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Picks what to show by priority: errors, then warnings, then info, then acknowledged
        /// entries. If all four lists are empty, nothing is selected and DisplayedRules keeps its
        /// contents.
        /// </summary>
        private void SelectViolationType()
        {
            if (ErrorRules.Any())
            {
                ErrorsSelected = true;
                OnSetDisplayedRulesExecute(ErrorRules);
                return;
            }
            if (WarningRules.Any())
            {
                WarningsSelected = true;
                OnSetDisplayedRulesExecute(WarningRules);
                return;
            }
            if (InfoRules.Any())
            {
                InfoSelected = true;
                OnSetDisplayedRulesExecute(InfoRules);
                return;
            }
            if (AcknowledgRules.Any())
            {
                AcknowledgmentSelected = true;
                OnSetDisplayedRulesExecute(AcknowledgRules);
            }
        }

        /// <summary>
        /// Shows or hides the go-to-button in the rule window and the context menu
        /// </summary>
        public void ShowGoToCommand(bool show)
        {
            // Existing RuleViewModels keep the flag value they were built with; the commands are
            // re-evaluated at once.
            CanPublishGoTo = show;
            RefreshCommands();
        }

        #endregion Methods
    }
}

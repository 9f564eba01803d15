/*
 * Coordinates the assistant module: a result list, a technical compare area, a properties area and
 * a decision-graph editor, all sharing one model. The child view models are created in Refresh
 * rather than in the constructor, so the show commands and RefreshBySelectNewDeviceFamily depend
 * on Refresh having run. At most one additional info area is shown at a time through
 * SelectedAdditionalInfoArea, and the two commands toggle it. Reset and Refresh undo and redo each
 * other's steps: child view models, the model handler and the commands.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Product.Assistent.Model;
using Cyravex.SelectionTool.Product.Assistent.ViewModel.Compare;
using Cyravex.SelectionTool.Program.DecsionGraphEditor.ViewModel;
using Microsoft.Practices.Prism.Commands;
using Cyravex.Base.Windows.Prism;

namespace Cyravex.SelectionTool.Product.Assistent.ViewModel.Assistent
{
    public class AssistentViewModel : ModuleViewModelBase
    {
        private const string ApplikationModuleName = "Assistent";
        public const string AutoConfigChanged = "AutoConfig";
        /// <summary>
        /// Raised as a property name through OnPropertyChanged whenever the editor reports a graph
        /// change.
        /// </summary>
        public const string DecisionGraphChanged = "DecisionGraphChanged";
        private readonly AssistentModel _assistentModel;
        private bool _autoConfig;
        private DecisionGraphEditorViewModel _decisionGrapgEditor;
        private AssistentResultViewModel _deviceResult;
        private PropertiesViewModel _propertiesArea;
        private object _selectedAdditionalInfoArea;
        private CompareChooserViewModel _technicalCompareArea;

        public AssistentViewModel(AssistentModel assistentModel) : base(ApplikationModuleName)
        {
            _assistentModel = assistentModel;
            _assistentModel.PropertyChanged += OnModelChanged;
            RegisterCommands();
        }

        private void OnModelChanged(object sender, PropertyChangedEventArgs e)
        {
            // Both values derive from the model's selected device type, so any model property
            // change re-raises them.
            RaisePropertyChanged(() => CanAutoConfig);
            RaisePropertyChanged(() => AutoConfig);
        }

        public bool AutoConfig
        {
            // The stored flag survives while the type can't auto-configure: set it true, switch to
            // another type and it reads false, switch back and it reads true again.
            get { return CanAutoConfig && _autoConfig; }
            set
            {
                _autoConfig = value;
                RaisePropertyChanged(() => AutoConfig);
            }
        }

        public bool CanAutoConfig
        {
            get
            {
                // True only when the model's selected device type is a result item whose
                // Identifiable equals one of the two literals compared here; any other object or
                // null gives false.
                return _assistentModel?.SelectedDeviceType is AssistentResultItemViewModel 
                    && (((AssistentResultItemViewModel) _assistentModel.SelectedDeviceType)?.Identifiable
                        == "S7_1200" || ((AssistentResultItemViewModel) _assistentModel.SelectedDeviceType)?.Identifiable == "S7_1500");
            }
        }

        public Project CurrentProject { get; set; }


        public DecisionGraphEditorViewModel DecisionGraphEditor
        {
            get { return _decisionGrapgEditor; }
            set
            {
                _decisionGrapgEditor = value;
                RaisePropertyChanged(() => DecisionGraphEditor);
            }
        }

        public AssistentResultViewModel DeviceResult
        {
            get { return _deviceResult; }
            set
            {
                _deviceResult = value;
                RaisePropertyChanged(() => DeviceResult);
            }
        }

        public PropertiesViewModel PropertiesArea
        {
            get { return _propertiesArea; }
            private set
            {
                _propertiesArea = value;
                RaisePropertyChanged(() => PropertiesArea);
            }
        }

        public object SelectedAdditionalInfoArea
        {
            get { return _selectedAdditionalInfoArea; }
            set
            {
                _selectedAdditionalInfoArea = value;
                RaisePropertyChanged(() => SelectedAdditionalInfoArea);
            }
        }

        public DelegateCommand ShowPropertiesCommand { get; private set; }
        public DelegateCommand ShowTechnicalCompareCommand { get; private set; }

        public CompareChooserViewModel TechnicalCompareArea
        {
            get { return _technicalCompareArea; }
            set
            {
                _technicalCompareArea = value;
                RaisePropertyChanged(() => TechnicalCompareArea);
            }
        }

        private void CloseAdditionalInfo()
        {
            SelectedAdditionalInfoArea = null;
            TechnicalCompareArea.IsAdditionalInfoOpen = false;
            PropertiesArea.IsAdditionalInfoOpen = false;
        }

        /// <summary>
        /// Every child gets the same model, and both info areas report each property change to
        /// OnAdditionalInfoClosed.
        /// </summary>
        private void CreateAssistentModules()
        {
            DeviceResult = new AssistentResultViewModel(_assistentModel);
            TechnicalCompareArea = new CompareChooserViewModel(_assistentModel);
            TechnicalCompareArea.PropertyChanged += OnAdditionalInfoClosed;
            PropertiesArea = new PropertiesViewModel(_assistentModel);
            PropertiesArea.PropertyChanged += OnAdditionalInfoClosed;
            DecisionGraphEditor = new DecisionGraphEditorViewModel(_assistentModel.DecisionGraph, "Filter");
            DecisionGraphEditor.DecisionGraphChanged += OnDecisionGraphChanged;
        }

        public override void Dispose()
        {
            Reset();
        }

        private void OnAdditionalInfoClosed(object sender, PropertyChangedEventArgs e)
        {
            // Closes everything only when the area being shown reports it is no longer open, for
            // example after being closed from inside; changes on the area not shown are ignored.
            if (SelectedAdditionalInfoArea is CompareChooserViewModel && !TechnicalCompareArea.IsAdditionalInfoOpen ||
                SelectedAdditionalInfoArea is PropertiesViewModel && !PropertiesArea.IsAdditionalInfoOpen)
            {
                CloseAdditionalInfo();
            }
        }

        private void OnDecisionGraphChanged(IDecisionGraph decisiongraph)
        {
            // DeviceResult is null between Reset and Refresh; when present, the result list is
            // rebuilt before DecisionGraphChanged is raised.
            DeviceResult?.ResultView();
            OnPropertyChanged(DecisionGraphChanged);
        }

        private void OnPropertiesCommandExecute()
        {
            // The state is read before CloseAdditionalInfo resets it, making the command a toggle:
            // with properties open it just closes, with the compare area open it switches to
            // properties.
            var wasOpen = PropertiesArea.IsAdditionalInfoOpen;
            CloseAdditionalInfo();
            if (wasOpen)
            {
                return;
            }

            PropertiesArea.IsAdditionalInfoOpen = true;
            SelectedAdditionalInfoArea = PropertiesArea;
        }

        private static bool OnShowAdditionalInfoCanExecute()
        {
            // Both show commands share this and can always execute.
            return true;
        }

        private void OnTechnicalCompareCommandExecute()
        {
            var wasOpen = TechnicalCompareArea.IsAdditionalInfoOpen;
            CloseAdditionalInfo();
            if (wasOpen)
            {
                return;
            }

            TechnicalCompareArea.IsAdditionalInfoOpen = true;
            // The compare area is refreshed each time before it is shown.
            TechnicalCompareArea.Refresh();
            SelectedAdditionalInfoArea = TechnicalCompareArea;
            // The result view model only selects a non-empty ItemSelectedInTechnicalCompare when
            // the comparer closes, so clearing it here carries back only an item picked during
            // this opening.
            _assistentModel.ItemSelectedInTechnicalCompare = string.Empty;
        }

        public override void Refresh()
        {
            // Removing before adding keeps a single subscription whether or not Reset ran since
            // the constructor.
            _assistentModel.PropertyChanged -= OnModelChanged;
            _assistentModel.PropertyChanged += OnModelChanged;
            CreateAssistentModules();
            RefreshBySelectNewDeviceFamily();
            // Reset sets the commands to null, so they are created again here.
            RegisterCommands();
        }

        public void RefreshBySelectNewDeviceFamily()
        {
            DecisionGraphEditor.RefreshDecsionGraphEditor(_assistentModel.DecisionGraph);
            RaisePropertyChanged(() => CanAutoConfig);
        }

        private void RegisterCommands()
        {
            ShowPropertiesCommand = new DelegateCommand(OnPropertiesCommandExecute, OnShowAdditionalInfoCanExecute);
            ShowTechnicalCompareCommand = new DelegateCommand(OnTechnicalCompareCommandExecute,
                OnShowAdditionalInfoCanExecute);
        }

        /// <summary>
        /// Dispose also ends here; the model is cleaned only after the child view models have been
        /// reset.
        /// </summary>
        public override void Reset()
        {
            ResetViewModels();
            // The model handler is removed here and hooked again by Refresh.
            _assistentModel.PropertyChanged -= OnModelChanged;
            _assistentModel.Clean();
            UnregisterCommands();
        }

        private void ResetViewModels()
        {
            // The null checks let Reset run before any Refresh, or twice in a row.
            if (_deviceResult != null)
            {
                DeviceResult.Reset();
            }
            DeviceResult = null;
            if (TechnicalCompareArea != null)
            {
                // Handlers are detached before each info area resets, so OnAdditionalInfoClosed
                // does not react to changes raised by that reset.
                TechnicalCompareArea.PropertyChanged -= OnAdditionalInfoClosed;
                TechnicalCompareArea.Reset();
                TechnicalCompareArea = null;
            }
            if (PropertiesArea != null)
            {
                PropertiesArea.PropertyChanged -= OnAdditionalInfoClosed;
                PropertiesArea.Reset();
                PropertiesArea = null;
            }
            if (DecisionGraphEditor != null)
            {
                DecisionGraphEditor.Reset();
                DecisionGraphEditor.DecisionGraphChanged -= OnDecisionGraphChanged;
            }
            DecisionGraphEditor = null;
        }

        private void UnregisterCommands()
        {
            ShowPropertiesCommand = null;
            ShowTechnicalCompareCommand = null;
        }
    }
}

/*
 * Drives the migration wizard popup: Refresh builds a rules engine, then a start page, one area
 * per device type marked for migration and a summary, and subscribes to model and device events,
 * while Reset removes those subscriptions and disposes the areas. The area list is rebuilt
 * whenever a device's MigrateDevice flag changes, and the start page stays at index 0. OK is
 * allowed only while a summary area is listed and enabled; executing it turns the summary's
 * results into one CreateMigratedDevicesCommand, then writes a protocol file and shows it in a log
 * popup. Technical-compare requests open a modal popup and preselect the returned item in the
 * option that asked for it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects;
using Cyravex.Business.SelectionTool.Migration.Helper;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Migration.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.Rule;
using Cyravex.SelectionTool.Product.MigrationWizard.Core;
using Cyravex.SelectionTool.Product.MigrationWizard.Helper;
using Cyravex.SelectionTool.Product.MigrationWizard.ViewModels.Popups;
using Cyravex.SelectionTool.Product.MigrationWizard.Views.Popups;
using Cyravex.Text;
using Cyravex.Windows.Prism.Popup;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Product.MigrationWizard.ViewModels
{
    public class MasterViewModel : BasePopupViewModel
    {
        public const string ApplikationModuleName = "MigrationWizard";
        private readonly MigrationWizardModel _model;
        /// <summary>
        /// Fetched in the constructor and cleared by Reset; InitializeMigrationRulesEngine fetches
        /// it again when null, so a Refresh after a Reset still has one.
        /// </summary>
        private ICalculationServiceLocator _calculationServiceLocator;
        private InfoManager _infoManager;
        private ObservableCollection<MigrationAreaViewModelBase> _migrationAreas;
        /// <summary>
        /// Built anew on each Refresh and handed to the summary and every device type area, so it
        /// must exist before DefineMigrationAreas runs.
        /// </summary>
        private RulesEngine _migrationRulesEngine;
        private MigrationAreaViewModelBase _selectedMigrationArea;
        private bool _showTechnicalCompare;
        private StartPageViewModel _startPageArea;
        /// <summary>
        /// Created on every DefineMigrationAreas but only listed in MigrationAreas when at least
        /// one device group exists; OnOkCommandExecute and AddSourceNetworkMappings read it
        /// directly.
        /// </summary>
        private SummaryViewModel _summaryArea;
        private bool _targetCpuUpdatedFromTechCompare;

        /// <summary>
        /// Builds no areas; Refresh must be called before the wizard is usable.
        /// </summary>
        public MasterViewModel(MigrationWizardModel model)
        {
            _calculationServiceLocator = Cyravex.ServiceLocation.ServiceLocator.Current.GetInstance<ICalculationServiceLocator>();
            _model = model;
        }

        /// <summary>
        /// Attached to every migratable device; only a change of MigrateDevice rebuilds the device
        /// type areas.
        /// </summary>
        private void OnDeviceChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MigrateDevice")
            {
                UpdateDeviceTypeAreas();
            }
        }

        public IEnumerable<Device> Devices
        {
            get { return _model.Devices; }
        }

        public ObservableCollection<MigrationAreaViewModelBase> MigrationAreas
        {
            // Created on first access; Reset sets the field to null, so the next access yields a
            // new empty collection.
            get { return _migrationAreas ?? (_migrationAreas = new ObservableCollection<MigrationAreaViewModelBase>()); }
        }

        /// <summary>
        /// Set by OnTechnicalCompareRequested after the popup closes and read right after by
        /// PreSelectTechnicalCompareMlfb.
        /// </summary>
        private Option OptionRequestingTechnicalCompare { get; set; }

        public MigrationAreaViewModelBase SelectedMigrationArea
        {
            get { return _selectedMigrationArea; }
            set
            {
                // The outgoing area is reset before the new one is refreshed; assigning the same
                // area again resets and then refreshes it.
                if (_selectedMigrationArea != null)
                {
                    _selectedMigrationArea.Reset();
                }
                _selectedMigrationArea = value;
                if (_selectedMigrationArea != null)
                {
                    _selectedMigrationArea.Refresh();
                }
                RaisePropertyChanged(() => SelectedMigrationArea);
                //force commands to refresh as execution could now be permissible due to new number of parameters in command's parent
                RefreshCommands();
            }
        }

        public bool ShowTechnicalCompare
        {
            get { return _showTechnicalCompare; }
            set
            {
                if (_showTechnicalCompare.Equals(value)) return;
                _showTechnicalCompare = value;
                RaisePropertyChanged(() => ShowTechnicalCompare);
            }
        }

        public bool TargetCpuUpdatedFromTechCompare
        {
            get { return _targetCpuUpdatedFromTechCompare; }
            set
            {
                if (value.Equals(_targetCpuUpdatedFromTechCompare)) return;
                _targetCpuUpdatedFromTechCompare = value;
                RaisePropertyChanged(() => TargetCpuUpdatedFromTechCompare);
            }
        }

        /// <summary>
        /// Collects every device graph of every candidate into one command; each graph targets the
        /// source's parent Project, or has no target when a new project is requested, in which case
        /// the new project's parent is computed below.
        /// </summary>
        private void AddCandidatesToSolution(IEnumerable<MigrationCandidate> migrationCandidates, bool createNewProject, string newProjectName)
        {
            List<MigrationCandidate> migrationCandidateList = migrationCandidates.ToList();

            // An empty list returns here, which also keeps the First call below from throwing.
            if (migrationCandidateList.Count == 0) return;

            MigrationStatusHelper.MigrationInfosToProperties(_infoManager);

            var command = new CreateMigratedDevicesCommand();

            foreach (MigrationCandidate migrationCandidate in migrationCandidateList)
            {
                var existingProject = _model.SolutionGraph.GetParent<Project>(migrationCandidate.Source);

                foreach (var deviceGraph in MigrationRuleHelper.GetDeviceGraphs(migrationCandidate.SolutionGraph))
                {
                    SubGraphMetaInfo metaInfo = new SubGraphMetaInfo(){
                        SubGraph = deviceGraph,
                        Target = createNewProject ? null : existingProject
                    };

                    command.SubGraphMetaInfos.Add(metaInfo);
                }
            }

            // The new project's parent is the closest common parent of all source devices.
            var migratedDevices = migrationCandidateList.Select(c => c.Source).ToList();
            var firstMigratedDevice = migratedDevices.First();
            var parentSolution =
                        MigrationRuleHelper.GetClosestCommonParent(_model.SolutionGraph,
                            migratedDevices, firstMigratedDevice);

            // When that parent directly holds one of the migrated devices, its enclosing Project
            // is used instead, so the new project is not placed beside the devices it replaces.
            if (parentSolution != null &&
                _model.SolutionGraph.GetDirectChildren<Identifiable>(parentSolution)
                    .Intersect(migratedDevices)
                    .Any())
            {
                parentSolution = _model.SolutionGraph.GetParent<Project>(parentSolution);
            }

            command.DeviceToNetworkMap = AddSourceNetworkMappings();
            command.DoNotAdjustProjectName = true;
            command.KeepProfibus = _model.KeepProfibus;
            // Name and parent are set only for a new project; otherwise both stay null and the
            // per-graph targets apply.
            command.NewProjectNameId = createNewProject ? newProjectName : null;
            command.NewProjectParent = createNewProject ? parentSolution : null;

            command.Execute(null);
        }

        /// <summary>
        /// Yields an empty map when network migration is off; otherwise maps existing Profinet
        /// networks using the summary's results, so the summary area must already exist.
        /// </summary>
        private Dictionary<string, IEnumerable<LogicalConnection>> AddSourceNetworkMappings()
        {
            if (!_model.MigrateNetworks)
                return new Dictionary<string, IEnumerable<LogicalConnection>>();

            return NetworkMigrationHelper.MigrateExistingProfinetNetworks(_model.SolutionGraph, _summaryArea.MigrationResults);
        }

        /// <summary>
        /// The start page is added first so it sits at index 0, which UpdateDeviceTypeAreas relies
        /// on when clearing the list.
        /// </summary>
        private void DefineMigrationAreas()
        {
            _startPageArea = new StartPageViewModel(_model);
            MigrationAreas.Add(_startPageArea);

            // The summary must be created before the device areas  
            // (see UpdateDeviceTypeAreas).  
            _summaryArea = new SummaryViewModel(_migrationRulesEngine, _model);
            _summaryArea.MigrationCandidatesChanged += OnMigrationCandidatesChanged;

            // With no devices only the start page is listed, and SelectedMigrationArea stays
            // unset.
            if (Devices == null || !Devices.Any())
            {
                return;
            }

            UpdateDeviceTypeAreas();
            SelectedMigrationArea = _startPageArea;
        }

        private void UpdateDeviceTypeAreas()
        {
            // Only devices with MigrateDevice set are grouped by type id, and groups are ordered
            // by descending key, which sets the order of the device type areas.
            var groupedDevices = _model.MigratableDevices
                .Where(m => m.MigrateDevice)
                .Select(m => m.Device)
                .GroupBy(device => device.DeviceTypeId)
                .OrderByDescending(s => s.Key)
                .ToList();

            // Removes from the end down to index 1, so the start page survives while old device
            // areas and the summary go.
            for (int i = MigrationAreas.Count - 1; i > 0; i--)
            {
                MigrationAreas.RemoveAt(i);
            }

            foreach (var deviceGroup in groupedDevices)
            {
                var deviceArea = new DeviceTypeViewModel(deviceGroup.Key, deviceGroup, _migrationRulesEngine, _model);
                MigrationAreas.Add(deviceArea);
            }
            // The summary is appended last only when a group exists; without it
            // OnOkCommandCanExecute finds no summary and OK stays disabled.
            if (groupedDevices.Any())
            {
                MigrationAreas.Add(_summaryArea);
            }
        }

        private void DefineMigrationWizardHelper()
        {
            // Installs a static callback on MigrationWizardHelper that Reset sets back to null.
            MigrationWizardHelper.GetNextLocalizedMigrationAreaName = GetNextLocalizedMigrationAreaName;
        }
        /// <summary>
        /// Returns the display name of the area after basisObject: the product text of the device
        /// type id for a device type area or the summary title for the summary; for example, with
        /// start page, type A and summary listed, type A yields the summary title. It returns null
        /// when basisObject is not listed, is last, or is followed by another kind of area.
        /// </summary>
        private string GetNextLocalizedMigrationAreaName(object basisObject)
        {
            if (!MigrationAreas.Contains<object>(basisObject)) { return null; }

            int basisIndex = MigrationAreas.IndexOf(basisObject as MigrationAreaViewModelBase);
            bool isLastElement = (basisIndex + 1) >= MigrationAreas.Count;
            if (isLastElement) { return null; }

            MigrationAreaViewModelBase nextArea = MigrationAreas[basisIndex + 1];
            DeviceTypeViewModel nextAreaDeviceType = nextArea as DeviceTypeViewModel;
            if (nextAreaDeviceType != null) { return _model.ProductService.GetIdText(nextAreaDeviceType.DeviceTypeId, _model.LocaleAppComponent.CurrentCulture, false); }

            if (nextArea is SummaryViewModel) { return _model.TextAppComponent.GetText("Migration.Summary.Title"); }
            return null;
        }

        private void InitializeMigrationRulesEngine()
        {
            _infoManager = new InfoManager();
            // Covers a Refresh after Reset, which cleared the locator.
            _calculationServiceLocator = _calculationServiceLocator ?? Cyravex.ServiceLocation.ServiceLocator.Current.GetInstance<ICalculationServiceLocator>();
            _migrationRulesEngine = MigrationWizardHelper.GetRulesEngine(_model.ProductService, _model.SolutionGraph, _model.LocaleAppComponent, _calculationServiceLocator, _model.TextAppComponent, _model.Logger, _infoManager, _model.ProductApplicationService, _model.DeviceFactoryService);
            // Rules are added for every device in Devices, not only those marked for migration.
            MigrationRuleHelper.AddRulesForDevices(Devices, _migrationRulesEngine);
        }

        private void OnActiveMigrationPageChanged(object newMigrationPage)
        {
            RefreshCommands();
        }

        /// <summary>
        /// Acts only when the requesting option is a single-selection list and an MLFB came back;
        /// with no matching value the flags stay as the compare request left them.
        /// </summary>
        private void PreSelectTechnicalCompareMlfb(string selectedItemMlfb)
        {
            var selectOption = OptionRequestingTechnicalCompare as SingleSelectionListOption;
            if (selectOption == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(selectedItemMlfb))
            {
                return;
            }
            // Substring match on TextId: the first listed value whose TextId contains the MLFB
            // wins.
            ISelectionOption selectedOption = selectOption.Values.FirstOrDefault(val => val.TextId.Contains(selectedItemMlfb));
            if (selectedOption == null) return;

            // After selecting, the compare flag is cleared and the target-updated flag is set.
            selectOption.SelectedOption = selectedOption;
            ShowTechnicalCompare = false;
            TargetCpuUpdatedFromTechCompare = true;

        }

        private void OnMigrationCandidatesChanged()
        {
            RefreshCommands();
        }

        /// <summary>
        /// OK depends on the summary being listed, which happens only when at least one device is
        /// marked for migration.
        /// </summary>
        protected override bool OnOkCommandCanExecute()
        {
            SummaryViewModel summariseViewModel = MigrationAreas.OfType<SummaryViewModel>().FirstOrDefault();
            return summariseViewModel != null && summariseViewModel.IsEnabled;
        }

        /// <summary>
        /// Candidates are added before the log is written, so the protocol is built from the info
        /// manager and solution graph after the migration; the base call comes last.
        /// </summary>
        protected override void OnOkCommandExecute()
        {
            AddCandidatesToSolution(_summaryArea.MigrationResults, _summaryArea.CreateNewProject, _summaryArea.NewProjectName);
            WriteMigrationLog();
            base.OnOkCommandExecute();
        }

        /// <summary>
        /// Jumps to the area whose DeviceTypeId matches the candidate's source device; nothing
        /// happens when the source is not a Device or no such area is listed.
        /// </summary>
        private void OnSwitchToDeviceType(MigrationCandidate migrationCandidate)
        {
            var device = migrationCandidate.Source as Device;
            if (device == null) return;
            var sourceDeviceTypeId = device.DeviceTypeId;

            var availableDeviceTypeArea = MigrationAreas.OfType<DeviceTypeViewModel>()
                .FirstOrDefault(dtvm => dtvm.DeviceTypeId == sourceDeviceTypeId);

            if (availableDeviceTypeArea != null) SelectedMigrationArea = availableDeviceTypeArea;
        }

        /// <summary>
        /// The modal call blocks until the popup closes; its ResultInfos is taken as the chosen
        /// MLFB, and is null when it is not a string.
        /// </summary>
        private void OnTechnicalCompareRequested(IEnumerable<string> mlfbsToCompare, Option selectedList)
        {
            var technicalCompare = new TechnicalCompareWrapperViewModel();
            technicalCompare.Refresh(mlfbsToCompare, true);
            // Reset before showing so the target-updated flag only turns true when a preselection
            // succeeds afterwards.
            TargetCpuUpdatedFromTechCompare = false;
            ShowTechnicalCompare = true;
            PopupResult args = _model.PopupService.ShowModal<TechnicalComparePopup>(technicalCompare);
            string itemMlfb = args.ResultInfos as string;
            technicalCompare.Reset();
            OptionRequestingTechnicalCompare = selectedList;
            PreSelectTechnicalCompareMlfb(itemMlfb);
        }

        /// <summary>
        /// Order matters: the helper callback and rules engine are set up before the areas, which
        /// take the engine, and events are hooked after the areas exist.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            DefineMigrationWizardHelper();
            InitializeMigrationRulesEngine();
            DefineMigrationAreas();
            _model.ActiveMigrationPageChanged += OnActiveMigrationPageChanged;
            _model.TechnicalCompareRequested += OnTechnicalCompareRequested;
            _model.SwitchToDeviceType += OnSwitchToDeviceType;
            // Removing the handler before adding it leaves one handler per device even when
            // Refresh runs again.
            _model.MigratableDevices.ForEach(m => m.PropertyChanged -= OnDeviceChanged);
            _model.MigratableDevices.ForEach(m => m.PropertyChanged += OnDeviceChanged);
        }

        /// <summary>
        /// Undoes what Refresh set up, disposes every listed area and drops the collection so a
        /// later Refresh starts from an empty list.
        /// </summary>
        public override void Reset()
        {
            _model.MigratableDevices.ForEach(m => m.PropertyChanged -= OnDeviceChanged);
            _calculationServiceLocator = null;
            _migrationRulesEngine = null;
            _infoManager = null;
            _model.TechnicalCompareRequested -= OnTechnicalCompareRequested;
            _model.ActiveMigrationPageChanged -= OnActiveMigrationPageChanged;
            _model.SwitchToDeviceType -= OnSwitchToDeviceType;

            if (_summaryArea != null)
            {
                _summaryArea.MigrationCandidatesChanged -= OnMigrationCandidatesChanged;
            }

            foreach (var migrationArea in MigrationAreas)
            {
                migrationArea.Dispose();
            }

            _migrationAreas = null;
            _selectedMigrationArea = null;
            MigrationWizardHelper.GetNextLocalizedMigrationAreaName = null;
            _model.ResetEvents();
            base.Reset();
        }

        /// <summary>
        /// The sortable "s" pattern yyyy-MM-ddTHH:mm:ss becomes yyyy-MM-dd-HH-mm-ss, which has no
        /// colons and can be used in a file name.
        /// </summary>
        private void WriteMigrationLog()
        {
            string timestamp = DateTime.Now.ToString("s", DateTimeFormatInfo.InvariantInfo)
                                        .Replace(":", "-")
                                        .Replace("T", "-");
            // The log goes to a Logging folder next to the entry assembly.
            string migrationProtocolPath =
                System.IO.Path.GetDirectoryName(Cyravex.Reflection.AssemblyHelper.GetEntryAssembly().Location) + string.Format("\\Logging\\Migration_{0}.log", timestamp);
            // Without a text component no protocol is written and no popup shown, though the path
            // is already computed.
            if (_model.TextAppComponent == null) { return; }
            var protocol = new MigrationProtocol(_infoManager, _model.SolutionGraph, _model.TextAppComponent);
            protocol.WriteFile(migrationProtocolPath);
            var vm = new MigrationLogViewModel(migrationProtocolPath, _model.Logger);
            vm.Refresh();
            _model.PopupService.ShowModal<MigrationLogPopup>(vm);
            // The log view model is reset once the modal popup has closed.
            vm.Reset();
        }
    }
}

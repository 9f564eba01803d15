/*
 * Final wizard page that lists the migration results and decides whether the wizard may finish.
 * MigrationFinished from the wizard model adds the reported identifiables to a finished list, and
 * ClearMigrationResults empties that list. Both then rebuild MigrationResults from the engine's
 * candidates, keeping only those whose source has finished. The page is enabled once every device
 * marked for migration has a result and either a project name is set or no new project is created.
 * Dispose unsubscribes from the model's events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.Base.Text;
using Cyravex.Business.SelectionTool;
using Cyravex.Business.SelectionTool.Migration.Helper;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Logging;
using Cyravex.Rule;
using Cyravex.SelectionTool.Product.MigrationWizard.Core;
using Cyravex.SelectionTool.Product.MigrationWizard.Helper;
using Cyravex.SelectionTool.Product.MigrationWizard.ViewModels.Details;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Product.MigrationWizard.ViewModels
{
    public class SummaryViewModel : MigrationAreaViewModelBase
    {
        #region Fields
        private readonly MigrationWizardModel _migrationWizardModel;
        private bool _createNewProject = true;
        private string _newProjectName;
        private RulesEngine _migrationEngine;
        private ObservableCollection<MigrationCandidate> _migrationResults;
        private IList<Identifiable> _finishedIdentifiableMigrations = new List<Identifiable>();
        #endregion

        #region Properties


        /// <summary>
        /// Read from the engine on every access, not cached here.
        /// </summary>
        public IEnumerable<RuleConstraintViolation> ConstraintViolations => _migrationEngine.ConstraintViolations;

        public bool CreateNewProject
        {
            get
            {
                return _createNewProject;
            }
            set
            {
                _createNewProject = value;
                RaisePropertyChanged(() => CreateNewProject);
                RefreshIsEnabled();
            }
        }

        /// <summary>
        /// Uses the first device only, and First throws InvalidOperationException when Devices is
        /// empty.
        /// </summary>
        protected string DeviceTypeId => _migrationWizardModel.Devices.First().DeviceTypeId;

        public ILogger Logger => _migrationWizardModel.Logger;

        public ObservableCollection<MigrationCandidate> MigrationResults => _migrationResults ?? (_migrationResults = new ObservableCollection<MigrationCandidate>());

        public string NewProjectName
        {
            get
            {
                return _newProjectName;
            }
            set
            {
                if (value == _newProjectName)
                {
                    return;
                }
                // Null, empty and all-whitespace values are ignored, so once set the name can't be
                // cleared. Other values are stored trimmed, so "  Plant A " becomes "Plant A".
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }

                string newValue = value.Trim();

                if (string.IsNullOrEmpty(newValue))
                {
                    return;
                }

                _newProjectName = newValue;
                RaisePropertyChanged(() => NewProjectName);
                RefreshIsEnabled();
            }
        }

        /// <summary>Gets or sets the result double clicked command.</summary>
        public DelegateCommand ResultDoubleClicked { get; set; }

        /// <summary>Gets or sets the selected migration result.</summary>
        public MigrationCandidate SelectedMigrationResult { get; set; }

        protected ITextAppComponent TextAppComponent => _migrationWizardModel.TextAppComponent;
        #endregion

        #region Methods

        /// <summary>Initializes a new instance of the <see cref="SummaryViewModel" /> class.</summary>
        /// <param name="migrationRulesEngine">The migration rules engine.</param>
        /// <param name="migrationWizardModel">The migration wizard model.</param>
        public SummaryViewModel(RulesEngine migrationRulesEngine, MigrationWizardModel migrationWizardModel)
        {
            _migrationEngine = migrationRulesEngine;
            _migrationWizardModel = migrationWizardModel;
            // The page stays disabled until at least one migration has finished.
            IsEnabled = false;

            _migrationWizardModel.MigrationFinished += OnMigrationFinished;
            _migrationWizardModel.ClearMigrationResults += OnClearMigrationResults;

            _createNewProject = true;
            // Goes through the setter, so the default name is trimmed. RefreshIsEnabled returns
            // early here because nothing has finished yet.
            NewProjectName = MigrationHelper.GetDefaultMigratedProjectName(_migrationWizardModel.SolutionGraph, _migrationWizardModel.TextAppComponent, _migrationWizardModel.Devices);

            RegistCommands();

            Label = _migrationWizardModel.TextAppComponent.GetText("Migration.Summary.Title");
            Icon = "Result.png";
        }

        /// <summary>Occurs when the list of migration candidates has changed.</summary>
        public event Action MigrationCandidatesChanged;

        private bool AllMigratableDevicesMigrated()
        {
            // Only devices with MigrateDevice set are checked, and each needs a candidate whose
            // Source is == that device. With no device marked, All returns true.
            return _migrationWizardModel.MigratableDevices.Where(md => md.MigrateDevice).All(migratableDevice => MigrationResults.Any(cand => cand.Source == migratableDevice.Device));
        }

        /// <inheritdoc />
        public override void Dispose()
        {
            base.Dispose();
            ResultDoubleClicked = null;
            _migrationEngine = null;
            if (_migrationResults != null)
            {
                _migrationResults.Clear();
            }
            _migrationResults = null;
            _finishedIdentifiableMigrations = null;
            MigrationCandidatesChanged = null;
            // Unsubscribing stops the wizard model from calling handlers on this page, whose
            // fields are null after Dispose.
            _migrationWizardModel.MigrationFinished -= OnMigrationFinished;
            _migrationWizardModel.ClearMigrationResults -= OnClearMigrationResults;
        }

        private void OnClearMigrationResults()
        {
            if (_migrationResults != null)
            {
                _migrationResults.Clear();
            }
            _finishedIdentifiableMigrations?.Clear();
            // With the finished list empty, MigrationResults stays empty. If the engine returns
            // candidates, IsEnabled drops to false while any device is marked.
            RefreshMigrationResults();
        }

        /// <summary>Called when [migration finished].</summary>
        /// <param name="devices">The devices.</param>
        private void OnMigrationFinished(Identifiable[] devices)
        {
            // A null or empty report is ignored and triggers no refresh.
            if (devices == null || !devices.Any())
            {
                return;
            }

            // Already recorded identifiables are skipped, so each appears once even when several
            // events report it.
            foreach (var device in devices.Where(device => !_finishedIdentifiableMigrations.Contains(device)))
            {
                _finishedIdentifiableMigrations.Add(device);
            }
            RefreshMigrationResults();
        }

        /// <summary>Called when [result double clicked].</summary>
        private void OnResultDoubleClicked()
        {
            // Passes the currently selected result, which is null until one has been selected.
            _migrationWizardModel.PublishSwitchToDeviceType(SelectedMigrationResult);
        }

        /// <summary>Refreshes the migration results.</summary>
        private void RefreshMigrationResults()
        {
            MigrationResults.Clear();
            // A null candidate list returns right after the clear, leaving the list empty and
            // IsEnabled unchanged.
            var res = MigrationRuleHelper.GetMigrationCandidates(_migrationEngine);
            if (res == null)
            {
                return;
            }

            // Candidates already held by the engine appear only after a MigrationFinished event
            // has reported their source.
            var filteredResults = res.Where(cand => _finishedIdentifiableMigrations.Contains(cand.Source));
            foreach (var deviceResult in filteredResults)
            {
                MigrationResults.Add(deviceResult);
            }

            // Raised after the list is filled, so listeners see the new results.
            MigrationCandidatesChanged?.Invoke();

            // Example: two marked devices both with results, CreateNewProject true and name "Plant
            // A" gives enabled. With CreateNewProject false, the name doesn't matter.
            IsEnabled = AllMigratableDevicesMigrated() && 
                        (!string.IsNullOrEmpty(NewProjectName) || !CreateNewProject);
        }

        /// <summary>Recalculates IsEnabled once a migration has finished.</summary>
        private void RefreshIsEnabled()
        {
            // Before any migration has finished, IsEnabled is left unchanged, so edits to the name
            // or the checkbox can't enable the page early.
            if (_finishedIdentifiableMigrations == null || _finishedIdentifiableMigrations.Count == 0)
            {
                return;
            }
            IsEnabled = AllMigratableDevicesMigrated() &&
                        (!string.IsNullOrEmpty(NewProjectName) || !CreateNewProject);
        }

        /// <summary>Registers the commands.</summary>
        public void RegistCommands()
        {
            ResultDoubleClicked = new DelegateCommand(OnResultDoubleClicked);
        }
        #endregion
    }
}

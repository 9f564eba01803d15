/*
 * A view model that drives the migration wizard for one device type: it pushes that type's
 * selected devices and option groups into a shared rules engine and exposes the resulting
 * option-group pages plus one result page as tabs. Refresh seeds the engine on first use, builds
 * the page list and opens the first page. Later option edits, and each visit to the result page,
 * retract the derived facts and re-fire the rules. The active page's ObjectChanged subscription is
 * dropped before each rule run and restored afterwards, and per-device PropertyChanged
 * subscriptions on the wizard model keep IsEnabled in step with each device's MigrateDevice flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Information.Helper;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Business.SelectionTool.Migration;
using Cyravex.Business.SelectionTool.Migration.Facts;
using Cyravex.Business.SelectionTool.Migration.Helper;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.ComponentModel;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Product.MigrationWizard.Core;
using Cyravex.SelectionTool.Product.MigrationWizard.Helper;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Product.MigrationWizard.ViewModels
{
    public class DeviceTypeViewModel : MigrationAreaViewModelBase
    {
        #region Fields

        /// <summary>
        /// Holds either an OptionGroup or the MigrationResultViewModel; only an OptionGroup gets
        /// the ObjectChanged handler attached.
        /// </summary>
        private object _activeMigrationPage;

        private IEnumerable<Device> _devices;

        private RulesEngine _migrationEngine;

        /// <summary>
        /// Ordered page list: the option groups in the order the fact lists them, then the result
        /// view model as the last entry.
        /// </summary>
        private IList<object> _migrationPages;

        private IList<MigrationPageTabViewModel> _migrationPageTabs;

        /// <summary>
        /// Set by RefreshMigrationEngine and cleared by Reset; Reset passes it to MigrationHelper
        /// to remove the devices again.
        /// </summary>
        private MigrationSourceFact _migrationSourceFact;
        private MigrationWizardModel _migrationWizardModel;

        /// <summary>
        /// Stays null until the first Refresh with a non-null engine, which RefreshMigrationEngine
        /// uses to tell a first run from a later one.
        /// </summary>
        private OptionGroupsFact _optionGroupFact;

        /// <summary>
        /// Created once per call of CreateMigrationPages and reused as the last page when the
        /// option-group pages are rebuilt.
        /// </summary>
        private MigrationResultViewModel _resultViewModel;

        private MigrationPageTabViewModel _selectedPageTab;

        #endregion

        #region CTOR

        public DeviceTypeViewModel(String deviceTypeId, IEnumerable<Device> devices, RulesEngine migrationRulesEngine,
            MigrationWizardModel migrationWizardModel)
        {
            DeviceTypeId = deviceTypeId;
            _devices = devices;
            _migrationEngine = migrationRulesEngine;
            _migrationWizardModel = migrationWizardModel;

            // Commands exist before the first binding, and the status subscriptions come before
            // RefreshEnabledFlag so later MigrateDevice changes keep IsEnabled in step; each
            // device must have an entry in MigratableDevices, since First throws otherwise.
            RegistCommands();
            RegisterMigratableStatusChanged();

            RefreshEnabledFlag();

            Label = MigrationWizardModel.ProductService.GetIdText(DeviceTypeId,
                MigrationWizardModel.LocaleAppComponent.CurrentCulture);

            // Devices of the "Controller" family get the central module icon; every other family
            // gets the decentral one.
            var isController = MigrationWizardModel.ProductService.GetDeviceFamily(DeviceTypeId).Name =="Controller";

            Icon = isController ? "CentralModules.png" : "DecentralModules.png";
        }

        #endregion

        #region Properties

        public Object ActiveMigrationPage
        {
            get { return _activeMigrationPage; }
            // Refreshing happens before change notification and publishing, so moving to the
            // result page runs the full rule pass while the waiting popup is shown, before
            // listeners see the new page.
            set
            {
                _activeMigrationPage = value;
                RefreshActiveMigrationPage();
                RaisePropertyChanged(() => ActiveMigrationPage);
                MigrationWizardModel.PublishActiveMigrationPageChanged(_activeMigrationPage);
            }
        }

        public IEnumerable<String> CpuMlfbsForComparison { get; set; }

        public String DeviceTypeId { get; }

        public ILogger Logger
        {
            get { return _migrationWizardModel.Logger; }
        }

        public IList<MigrationPageTabViewModel> MigrationPageTabs
        {
            get { return _migrationPageTabs; }
            set
            {
                if (Equals(value, _migrationPageTabs))
                    return;

                _migrationPageTabs = value;
                RaisePropertyChanged(() => MigrationPageTabs);
            }
        }

        private MigrationWizardModel MigrationWizardModel
        {
            get { return _migrationWizardModel; }
        }

        /// <summary>
        /// Always returns an empty string.
        /// </summary>
        public String PagePositionLabel
        {
            get { return ""; }
        }

        public MigrationPageTabViewModel SelectedPageTab
        {
            get { return _selectedPageTab; }
            // Setting null only clears the selection; a non-null tab goes through
            // SwitchMigrationPage, which returns early when its area is already active.
            set
            {
                if (Equals(value, _selectedPageTab))
                    return;

                _selectedPageTab = value;
                if (_selectedPageTab != null)
                    SwitchMigrationPage(_selectedPageTab);

                RaisePropertyChanged(() => SelectedPageTab);
            }
        }

        public DelegateCommand<String> ShowInfoCommand { get; set; }
        public DelegateCommand<Option> ShowTechnicalCompareCommand { get; private set; }

        public DelegateCommand<MigrationPageTabViewModel> SwitchMigrationPageCommand { get; set; }

        public ITextAppComponent TextAppComponent
        {
            get { return _migrationWizardModel.TextAppComponent; }
        }

        public String TitleString
        {
            get
            {
                // The culture comes from the service locator at each read rather than from the
                // wizard model, so the title follows the current locale whenever it is re-read.
                var currentCulture = ServiceLocator.Current.GetInstance<ILocaleAppComponent>().CurrentCulture;

                return (IsOnSummaryPage()
                    ? TextAppComponent.GetText("Migration.Summary.MigrationCandidates")
                    : TextAppComponent.GetText("Migration.DeviceType.MigrationOptions")) + " " +
                       MigrationWizardModel.ProductService.GetIdText(DeviceTypeId, currentCulture);
            }
        }

        #endregion

        #region Methods

        private void CreateMigrationPages()
        {
            // Rebuilt from scratch: option groups first, then a new result view model, so any
            // earlier result view model is replaced.
            _migrationPages = new List<object>();

            _optionGroupFact.OptionGroups.ForEach(_migrationPages.Add);

            _resultViewModel = new MigrationResultViewModel(_migrationEngine, _migrationWizardModel,
                _devices.OfType<Identifiable>().ToArray());
            _migrationPages.Add(_resultViewModel);

            RefreshMigrationPageTabs();
        }

        public override void Dispose()
        {
            // Unsubscribing must happen before _devices and _migrationWizardModel are nulled,
            // because it walks both to find each device's entry.
            UnregisterMigratableStatusChanged();

            _devices = null;
            _migrationEngine = null;

            _migrationSourceFact = null;
            _migrationPages = null;
            _optionGroupFact = null;
            _activeMigrationPage = null;

            _migrationWizardModel = null;

            base.Dispose();
        }

        private Boolean ExistsMigrationCandidateForDeviceType()
        {
            return MigrationCandidatesForDeviceType().Any();
        }

        /// <summary>
        /// Ordering matters: the ObjectChanged handler is detached before rules change the option
        /// groups, so rule-driven edits do not call back into
        /// OnActiveMigrationPagePropertiesChanged and start another run; it is reattached before
        /// the pages are refreshed.
        /// </summary>
        private void FireAllRulesForDeviceType(FireRulesTypes rulesType)
        {
            UnregisterObjectChangedEvent();
            var startTime = DateTime.Now;

            ResetRulesEngineForDeviceType();

            MigrationRuleHelper.FireAllRules(_migrationEngine, rulesType);
            // Elapsed time is measured from before the reset, so the logged figure covers both the
            // fact retraction and the rule firing.
            Logger.Info("Migration performed in " + DateTime.Now.Subtract(startTime).TotalMilliseconds + "ms", this);

            RegisterObjectChangedEvent();
            // refresh gui relevant items
            RefreshMigrationPages();
            RefreshCommands();
            RaisePropertyChanged(() => ActiveMigrationPage);

            MigrationRuleHelper.DumpFactsAndGlobals(_migrationEngine, Logger);
        }

        private void HandleMigrateStatusChanged(Object sender, PropertyChangedEventArgs e)
        {
            // Other property changes on a migratable device are ignored; only the MigrateDevice
            // flag affects whether this device type is enabled.
            if (e.PropertyName == "MigrateDevice")
                RefreshEnabledFlag();
        }

        public Boolean IsOnSummaryPage()
        {
            return ActiveMigrationPage is MigrationResultViewModel;
        }

        private IEnumerable<MigrationCandidate> MigrationCandidatesForDeviceType()
        {
            // Candidates are kept only when their Source is one of this device type's devices, so
            // candidates of other device types in the shared engine are left out; the filter is
            // evaluated lazily over the materialised list.
            var migrationCandidates = MigrationRuleHelper.GetMigrationCandidates(_migrationEngine).ToList();
            if (!migrationCandidates.Any())
                return Enumerable.Empty<MigrationCandidate>();

            return migrationCandidates.Where(candidate => _devices.Contains((Device) candidate.Source));
        }

        /// <summary>
        /// Every ObjectChanged event of the active option group leads to a full retract-and-fire
        /// cycle without the result rules; the result page is only computed when it is opened.
        /// </summary>
        private void OnActiveMigrationPagePropertiesChanged(Object sender, ObjectChangedEventArgs e)
        {
            // recalculate page when property rules.ui has changed 
            FireAllRulesForDeviceType(FireRulesTypes.AllRulesWithoutResult);
        }

        private static void OnShowInfoCommandExecute(String deviceTypeId)
        {
            if (String.IsNullOrEmpty(deviceTypeId))
                return;

            InformationHelper.ShowDeviceTypePopup(deviceTypeId);
        }

        private Boolean OnSwitchMigrationPageCommandCanExecute(
            MigrationPageTabViewModel migrationPageTabViewModel)
        {
            return true;
        }

        /// <summary>
        /// Unlike SwitchMigrationPage, this path changes the active page without updating the
        /// IsSelected flags of the tabs.
        /// </summary>
        private void OnSwitchMigrationPageCommandExecute(
            MigrationPageTabViewModel migrationPageTabViewModel)
        {
            if (ActiveMigrationPage == migrationPageTabViewModel.MigrationArea)
                return;

            SwitchToMigrationPage(migrationPageTabViewModel.MigrationArea);
        }

        public override void Refresh()
        {
            base.Refresh();

            // Without an engine there is nothing to seed or fire, so the CPU list and page setup
            // are skipped and only a warning is logged.
            if (_migrationEngine == null)
            {
                Logger?.Warning(new MigrationWizardException( "A device can not be migrated. The migration engine is null." ),
                    this );
                return;
            }

            RefreshListOfCpusForTechnicalCompare();

            RefreshMigrationEngine();

            RefreshCommands();
        }

        private void RefreshActiveMigrationPage()
        {
            // Opening the result page triggers the full rule run (including result rules) before
            // the page itself is refreshed.
            if (_activeMigrationPage is MigrationResultViewModel)
                RefreshResultViewPage();

            (_activeMigrationPage as ViewModelBase)?.Refresh();
        }

        private void RefreshCommands()
        {
        }

        private void RefreshEnabledFlag()
        {
            // True when at least one of this type's devices is marked MigrateDevice in the wizard
            // model; with no devices the type is disabled.
            var anyDeviceMigrated =
                _devices.Any(localDevice => MigrationWizardModel.MigratableDevices.Any(
                    dev => dev.Device == localDevice && dev.MigrateDevice));

            IsEnabled = anyDeviceMigrated;
        }

        private void RefreshListOfCpusForTechnicalCompare()
        {
            // CPU order numbers already used by this type's devices in the solution graph come
            // first, in device and article order, and are materialised now.
            var usedCpus =
                _devices.SelectMany(dev => MigrationWizardModel.SolutionGraph.GetArticles(dev))
                    .Where(art => MigrationWizardModel.ProductService.IsMemberOfArticleGroup(art.Mlfb, "Cpu"))
                    .Select(art => art.Mlfb)
                    .ToList();

            // Appends every S7_1500 CPU article outside the "Siplus" group, sorted by order
            // number; this part stays a deferred query, so it is evaluated each time
            // CpuMlfbsForComparison is enumerated.
            var allCpus = MigrationWizardModel.ProductService.GetArticlesForDeviceType("S7_1500")
                .Where(mlfb => MigrationWizardModel.ProductService.IsMemberOfArticleGroup(mlfb, "Cpu"))
                .Where(mlfb => !MigrationWizardModel.ProductService.IsMemberOfArticleGroup(mlfb, "Siplus"))
                .OrderBy(mlfb => mlfb);


            // No duplicates are removed, so a used CPU that is also in the catalogue list appears
            // in both parts.
            CpuMlfbsForComparison = usedCpus.Concat(allCpus);
        }

        private void RefreshMigrationEngine()
        {
            // First run: the option-group fact is created, the pages are built and the first page
            // opened; later runs only re-insert the existing fact into the engine.
            if (_optionGroupFact == null)
            {
                _optionGroupFact = MigrationRuleHelper.CreateOptionGroupsFact(_migrationEngine);
                RefreshMigrationPages();
                // With no active page the current index is -1, so the target page index is -1 plus
                // the numeric value of Next.
                SwitchActiveMigrationPage(MigrationWizardConstants.PageDirection.Next);
                RefreshMigrationPageTabs();
            }
            else
                MigrationRuleHelper.InsertFactIntoRulesEngine(_migrationEngine, _optionGroupFact);

            // The fact carries the negation of KeepProfibus, so keeping PROFIBUS yields false.
            MigrationRuleHelper.InsertFactIntoRulesEngine(_migrationEngine,
                new ProfibusToProfinetFact(!_migrationWizardModel.KeepProfibus));

            // Only devices whose MigrateDevice flag is set are added to the engine; a device
            // without an entry in MigratableDevices makes First throw.
            var migratableDevices =
                _devices.Where(
                    dev =>
                        this._migrationWizardModel.MigratableDevices.First(device => device.Device == dev).MigrateDevice)
                    .ToList();

            // push migration source into migration engine - add already existent devices to this context
            _migrationSourceFact = MigrationRuleHelper.AddDevicesToMigrationEngine(_migrationEngine,
                migratableDevices);

            // handling of migration solutions with no CPU (cpu reserve)
            if (!ExistsMigrationCandidateForDeviceType())
            {
                // fire rules to generate forward/back migration candidates
                // generation was already completed, when rules for device family are fired
                FireAllRulesForDeviceType(FireRulesTypes.AllRulesWithoutResult);
            }
        }

        private void RefreshMigrationPages()
        {
            // A null or empty list means no pages were built yet, so everything including the
            // result view model and tabs is created.
            if (_migrationPages == null || !_migrationPages.Any())
            {
                CreateMigrationPages();
            }
            else
            {
                // The candidate list reuses the existing result view model, so only option-group
                // changes can make the lists differ.
                var pagesFromCurrentOptionGroups = new List<Object>();

                _optionGroupFact.OptionGroups.ForEach(pagesFromCurrentOptionGroups.Add);
                pagesFromCurrentOptionGroups.Add(_resultViewModel);

                // Comparison is by reference and position: for example, the same two groups in
                // swapped order count as a change and rebuild the tabs.
                if (_migrationPages.Count == pagesFromCurrentOptionGroups.Count &&
                    !_migrationPages.Where((t, i) => t != pagesFromCurrentOptionGroups[i]).Any())
                    // nothing to do if pages are the same
                    return;

                // replace option groups with new option groups
                _migrationPages = pagesFromCurrentOptionGroups;
                RefreshMigrationPageTabs();
            }
        }

        private void RefreshMigrationPageTabs()
        {
            // Tab captions append the group's Sort plus one, so a group with Sort 0 gets the
            // options text followed by "1".
            var optionsText = TextAppComponent.GetText("Migration.DeviceSelector.Options");
            var optionPages =
                _migrationPages.OfType<OptionGroup>()
                    .Select(og => new MigrationPageTabViewModel(String.Format("{0} {1}", optionsText, og.Sort + 1), og))
                    .ToList();

            var resultText = TextAppComponent.GetText("Migration.DeviceSelector.Results");

            // The result tab is always added last, after all option-group tabs.
            MigrationPageTabs = optionPages.Concat(new MigrationPageTabViewModel(resultText, _resultViewModel))
                .ToList();

            if (ActiveMigrationPage != null)
            {
                // Marks every tab whose area is the current page as selected; earlier tab objects
                // were discarded, so no deselection is needed.
                MigrationPageTabs.Where(pg => pg.MigrationArea == ActiveMigrationPage).ForEach(pg => pg.IsSelected = true);
            }

            // Assigning the matching tab passes it to the setter, which finds the page already
            // active and does not switch again.
            SelectedPageTab = MigrationPageTabs.FirstOrDefault(mpt => mpt.MigrationArea == ActiveMigrationPage);


        }

        private void RefreshResultViewPage()
        {
            // The popup service is required; without it the result run is not started and a
            // NullReferenceException is thrown.
            var infoWaitingProvider = ServiceLocator.Current.GetInstance<IInfoWaitingPopUpService>();
            if (infoWaitingProvider == null)
            {
                throw new NullReferenceException("No IInfoWaitingPopUpService");
            }

            infoWaitingProvider.StartWaitingPopUp(TextAppComponent.GetText("Migration.MigrationStart.Title"),
                TextAppComponent.GetText("Migration.MigrationStart.Text"), null, null);
            try
            {
                // perform migration only when device is accessed for the first time
                FireAllRulesForDeviceType(FireRulesTypes.AllRules);
            }
            finally
            {
                // The popup is closed even if the rule run throws.
                infoWaitingProvider.StopWaitingPopUp();
            }
        }

        public void RegistCommands()
        {
            SwitchMigrationPageCommand = new DelegateCommand<MigrationPageTabViewModel>
                (OnSwitchMigrationPageCommandExecute, OnSwitchMigrationPageCommandCanExecute);

            // The handler passes the current CpuMlfbsForComparison at execution time, so the list
            // from the last Refresh is used.
            ShowTechnicalCompareCommand = new DelegateCommand<Option>(param =>
            {
                _migrationWizardModel.RequestTechnicalCompare(CpuMlfbsForComparison, param);
            });

            // Commands are always executable; an empty or null device type id makes the info
            // command do nothing.
            ShowInfoCommand = new DelegateCommand<String>(OnShowInfoCommandExecute, (param) => true);
        }

        private void RegisterMigratableStatusChanged()
        {
            // Each subscription must be matched by the removal in
            // UnregisterMigratableStatusChanged, which Dispose calls.
            _devices.ForEach(localDevice =>
                _migrationWizardModel.MigratableDevices.First(mg => mg.Device == localDevice).PropertyChanged +=
                    this.HandleMigrateStatusChanged);
        }

        private void RegisterObjectChangedEvent()
        {
            var optionGroup = ActiveMigrationPage as OptionGroup;
            // Only option-group pages raise ObjectChanged; the result page gets no handler.
            if (optionGroup != null) optionGroup.ObjectChanged += OnActiveMigrationPagePropertiesChanged;
        }

        public override void Reset()
        {
            // Only the devices and the migration source fact are removed; _optionGroupFact is
            // kept, so the next Refresh re-inserts it instead of rebuilding the pages.
            base.Reset();
            // remove state specific facts
            MigrationHelper.RemoveDevicesFromMigration(_migrationEngine, _migrationSourceFact, _optionGroupFact);
            _migrationSourceFact = null;
        }

        private void ResetRulesEngineForDeviceType()
        {
            // remove all migration rules - migration will be restarted with current option group definition
            MigrationRuleHelper.ResetMigrationStatusConstraintViolations(_migrationEngine);
            // Info entries are reset only for devices in the solution graphs of this type's
            // current candidates, computed before any facts are retracted.
            var infoManager = MigrationWizardHelper.GetInfoManager(_migrationEngine);
            var devicesOfCurDeviceType =
                MigrationCandidatesForDeviceType()
                    .SelectMany(mc => mc.SolutionGraph.GetIdentifiables<Device>());
            infoManager?.ResetForDevices(devicesOfCurDeviceType);

            // Keeps the initial inputs (option groups, migration source, PROFIBUS flag, migrated
            // solution graphs and every closed OptionRulePassedFact<> type) and collects all other
            // facts for retraction; the list is materialised so retracting does not change the
            // sequence being read.
            var allFactsExceptMigrationEngineInitialFacts = _migrationEngine.Facts.Where(
                    fact =>
                        !(fact is OptionGroupsFact) &&
                        !(fact is MigrationSourceFact) &&
                        !(fact is ProfibusToProfinetFact) &&
                        !(fact is MigratedSolutionGraphFact) &&
                        !
                            (fact.GetType().IsGenericType &&
                             fact.GetType().GetGenericTypeDefinition() == typeof (OptionRulePassedFact<>)))
                .ToList();

            // Counts are taken before retraction: for example, 12 facts in the engine with 9
            // collected logs 9 removed and 3 retained.
            Logger.Info(
                $"Preparing MigrationRulesEngine run: {allFactsExceptMigrationEngineInitialFacts.Count} facts removed, {_migrationEngine.Facts.Count() - allFactsExceptMigrationEngineInitialFacts.Count} retained.",
                this);
            allFactsExceptMigrationEngineInitialFacts.ForEach(x => _migrationEngine.Retract(x));

            MigrationRuleHelper.DumpFactsAndGlobals(_migrationEngine, Logger);
        }

        private void SwitchActiveMigrationPage(MigrationWizardConstants.PageDirection pageDirection)
        {
            // An index of -1 also results when the active page is not in _migrationPages.
            var indexOfCurrentPage = -1;
            if (ActiveMigrationPage != null)
            {
                // unregister event handlers from old page
                UnregisterObjectChangedEvent();
                indexOfCurrentPage = _migrationPages.IndexOf(ActiveMigrationPage);
            }

            // Going back from no page has no target, so a warning is logged and the active page
            // stays unchanged.
            if (indexOfCurrentPage == -1 && pageDirection == MigrationWizardConstants.PageDirection.Back)
            {
                Logger.Warning(
                    new MigrationWizardException( "Invalid combination of indexOfCurrentPage = -1 and PageDirection.Back" ),
                    this );
                return;
            }

            // switch page
            ActiveMigrationPage = _migrationPages.ElementAt(indexOfCurrentPage + (int) pageDirection);

            // register event handlers of new page
            RegisterObjectChangedEvent();
        }

        private void SwitchMigrationPage(MigrationPageTabViewModel migrationPageTabViewModel)
        {
            if (ActiveMigrationPage == migrationPageTabViewModel.MigrationArea)
                return;

            // Clears every tab's selection before marking the chosen one, keeping at most one tab
            // selected.
            MigrationPageTabs.ForEach(pt => pt.IsSelected = false);
            migrationPageTabViewModel.IsSelected = true;

            SwitchToMigrationPage(migrationPageTabViewModel.MigrationArea);
        }

        private void SwitchToMigrationPage(Object newPage)
        {
            // The handler must leave the old page before ActiveMigrationPage changes, since
            // UnregisterObjectChangedEvent reads the current page.
            if (ActiveMigrationPage != null)
            {
                UnregisterObjectChangedEvent();
            }

            // The setter refreshes and possibly fires the result rules before the new page's
            // handler is attached.
            ActiveMigrationPage = newPage;
            RegisterObjectChangedEvent();
        }

        private void UnregisterMigratableStatusChanged()
        {
            _devices.ForEach(localDevice =>
                _migrationWizardModel.MigratableDevices.First(mg => mg.Device == localDevice).PropertyChanged -=
                    this.HandleMigrateStatusChanged);
        }

        private void UnregisterObjectChangedEvent()
        {
            // Pages that are not option groups have nothing to detach.
            var optionGroup = ActiveMigrationPage as OptionGroup;
            if (optionGroup != null) optionGroup.ObjectChanged -= OnActiveMigrationPagePropertiesChanged;
        }

        #endregion
    }
}

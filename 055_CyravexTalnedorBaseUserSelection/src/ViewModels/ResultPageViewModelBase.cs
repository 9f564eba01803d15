/*
 * Drives a result page of the user-selection configurator. Selecting the page starts a calculation
 * and deselecting it cancels one; a model change while the page is selected cancels and restarts
 * it, and subclasses do the calculating. Once a subclass has put the outcome in Result, it calls
 * RefreshAfterCalculation. That method turns the preview devices into article rows, requests their
 * prices and sets the error, warning and finished flags. The create-devices command reads
 * NewProjectName and SelectedProject to send the result either into an existing project or into a
 * new one through the abstract CreateDevices, and SetStatistics reports device and article counts
 * for a result.
 */
namespace Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels
{
    using Core;
    using Cyravex.Base.Services;
    using Cyravex.Base.Text;
    using Cyravex.Business;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects;
    using ServiceLocation;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using GlobalConstants = Cyravex.Business.GlobalConstants;

    public abstract class ResultPageViewModelBase : PageViewModel
    {
        #region Fields

        /// <summary>
        /// Prefix for every localized text id this page reads; for a prefix "P" the in-progress
        /// text is looked up as "P.Result.CalculationInProgress".
        /// </summary>
        private readonly string _textIdPrefix;

        private IAdditionalResultPage _additionalResultPage;

        private bool _calculationFinished;

        private IEnumerable<string> _errorMessages;

        private string _newProjectName;

        private ObservableCollection<PriceViewModel> _previewArticles;

        private ProjectViewModel _selectedProject;

        private bool _showErrorMessages;

        private bool _showQuantityColumn;

        private bool _showWarningMeesages;

        /// <summary>
        /// Starts empty rather than null, so WarningMessages can be enumerated before the first
        /// calculation; _errorMessages has no such default and stays null until
        /// RefreshAfterCalculation runs.
        /// </summary>
        private IEnumerable<string> _warningMessages = Enumerable.Empty<string>();

        #endregion Fields

        #region Constructors

        public ResultPageViewModelBase(IUserSelectionConfiguratorCore core, Model.UserSelectionConfiguratorComposition compositionModel, string textIdPrefix, string iconPath)
            : base(core, compositionModel, textIdPrefix, iconPath)
        {
            _textIdPrefix = textIdPrefix;
        }

        #endregion Constructors

        #region Properties

        public IAdditionalResultPage AdditionalResultPage
        {
            get
            {
                return _additionalResultPage;
            }
            set
            {
                if (Equals(_additionalResultPage, value))
                {
                    return;
                }

                _additionalResultPage = value;
                RaisePropertyChanged(() => AdditionalResultPage);
            }
        }

        public bool CalculationFinished
        {
            get
            {
                return _calculationFinished;
            }
            protected set
            {
                if (value.Equals(_calculationFinished))
                {
                    return;
                }

                _calculationFinished = value;
                RaisePropertyChanged(() => CalculationFinished);
            }
        }

        /// <summary>
        /// Each text property builds its id from the prefix and looks the text up on every read
        /// instead of caching it.
        /// </summary>
        public string CalculationInProgressText
        {
            get
            {
                return Core.TextAppComponent.GetText(_textIdPrefix + ".Result.CalculationInProgress");
            }
        }

        public string CannotCalculateResultText
        {
            get
            {
                return Core.TextAppComponent.GetText(_textIdPrefix + ".ErrorMessage.CannotCalculateResult");
            }
        }

        /// <summary>
        /// Assigned by the subclass, not here; NewProjectName, SelectedProject and
        /// RefreshAfterCalculation re-query its can-execute state.
        /// </summary>
        public Microsoft.Practices.Prism.Commands.DelegateCommand CreateDevicesCommand { get; protected set; }

        public string CreateDevicesText
        {
            get
            {
                return Core.TextAppComponent.GetText(_textIdPrefix + ".Result.CreateDevices");
            }
        }

        public string CreateInExistingProjectText
        {
            get
            {
                return Core.TextAppComponent.GetText(_textIdPrefix + ".Result.CreateInExistingProject");
            }
        }

        public string CreateInNewProjectText
        {
            get
            {
                return Core.TextAppComponent.GetText(_textIdPrefix + ".Result.CreateInNewProject");
            }
        }

        public IEnumerable<string> ErrorMessages
        {
            get
            {
                return _errorMessages;
            }
            protected set
            {
                if (Equals(value, _errorMessages))
                {
                    return;
                }

                _errorMessages = value;
                RaisePropertyChanged(() => ErrorMessages);
            }
        }

        /// <summary>
        /// Always false for this page: calculation failures are reported through ErrorMessages and
        /// ShowErrorMessages instead.
        /// </summary>
        public override bool HasErrors
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The setter re-queries the create command's can-execute state, because the target of
        /// OnCreateDevicesExecute depends on this name.
        /// </summary>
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

                _newProjectName = value;
                CreateDevicesCommand.RaiseCanExecuteChanged();
            }
        }

        public virtual ObservableCollection<PriceViewModel> PreviewArticles
        {
            get
            {
                return _previewArticles;
            }
            protected set
            {
                if (Equals(value, _previewArticles))
                {
                    return;
                }

                _previewArticles = value;
                RaisePropertyChanged(() => PreviewArticles);
            }
        }

        public ObservableCollection<ProjectViewModel> ProjectRoots { get; set; }

        public ConfiguratorResultBase Result { get; set; }

        public ProjectViewModel SelectedProject
        {
            get
            {
                return _selectedProject;
            }
            set
            {
                if (value == _selectedProject)
                {
                    return;
                }

                _selectedProject = value;
                CreateDevicesCommand.RaiseCanExecuteChanged();
                // Each change puts the selection into a new one-item collection, so after any
                // change SelectedProjects holds exactly the current project, including a null
                // entry when the selection is cleared.
                SelectedProjects = new ObservableCollection<ProjectViewModel>() { SelectedProject };

                RaisePropertyChanged(() => SelectedProject);
                RaisePropertyChanged(() => SelectedProjects);
            }
        }

        public ObservableCollection<ProjectViewModel> SelectedProjects { get; private set; }

        public bool ShowErrorMessages
        {
            get
            {
                return _showErrorMessages;
            }
            protected set
            {
                if (value.Equals(_showErrorMessages))
                {
                    return;
                }

                _showErrorMessages = value;
                RaisePropertyChanged(() => ShowErrorMessages);
            }
        }

        public bool ShowPrices
        {
            get
            {
                return Core.CanGetPrices;
            }
        }

        public bool ShowQuantityColumn
        {
            get { return _showQuantityColumn; }
            set
            {
                _showQuantityColumn = value;
                RaisePropertyChanged(() => ShowQuantityColumn);
            }
        }

        public bool ShowWarningMessages
        {
            get
            {
                return _showWarningMeesages;
            }
            protected set
            {
                if (value.Equals(_showWarningMeesages))
                {
                    return;
                }

                _showWarningMeesages = value;
                RaisePropertyChanged(() => ShowWarningMessages);
            }
        }

        public IEnumerable<string> WarningMessages
        {
            get
            {
                return _warningMessages;
            }
            protected set
            {
                if (Equals(value, _warningMessages))
                {
                    return;
                }

                _warningMessages = value;
                RaisePropertyChanged(() => WarningMessages);
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Both public entry points lead into the abstract CreateDevices and pass null for the
        /// target they don't use: the new name here, the project in CreateDevicesInNewProject.
        /// </summary>
        public void AddDevicesToProject(Project project, ConfiguratorResultBase result)
        {
            CreateDevices(project, null, result);
        }

        public void CreateDevicesInNewProject(string newProjectName, ConfiguratorResultBase result)
        {
            CreateDevices(null, newProjectName, result);
        }

        /// <summary>
        /// Wraps the graph's solution as the root node of the project tree.
        /// </summary>
        protected static ProjectViewModel GetRootProjectViewModel(ISolutionGraph globalSolutionGraph)
        {
            return new ProjectViewModel(globalSolutionGraph, globalSolutionGraph.GetSolution());
        }

        /// <summary>
        /// Devices can be created only when the last calculation gave at least one preview article;
        /// a null collection, as before any calculation, also gives false. Subclasses may override
        /// this to add conditions.
        /// </summary>
        protected virtual bool OnCanCreateDevicesExecute()
        {
            return PreviewArticles?.Any() == true;
        }

        protected void OnCreateDevicesExecute()
        {
            // Repeats the can-execute check and also requires Result, because both branches pass
            // it to CreateDevices.
            if (!OnCanCreateDevicesExecute() || Result == null)
            {
                return;
            }

            // An empty name puts the devices into the selected existing project; any other name
            // creates a new project.
            if (string.IsNullOrWhiteSpace(NewProjectName))
            {
                // With no project selected, this passes a null project on to CreateDevices.
                AddDevicesToProject(SelectedProject?.Project, Result);
            }
            else
            {
                CreateDevicesInNewProject(NewProjectName.Trim(), Result);
            }
        }

        protected override void OnIsSelectedChanged()
        {
            base.OnIsSelectedChanged();

            // Selecting the page starts a calculation and leaving it cancels one, so the work runs
            // only while this page is selected.
            if (IsSelected)
            {
                StartCalculation();
            }
            else
            {
                CancelCalculation();
            }
        }

        /// <summary>
        /// Ignored while the page is not selected, because the next selection starts a calculation
        /// anyway; otherwise the running calculation is cancelled before the new one starts.
        /// </summary>
        protected void OnModelChanged()
        {
            if (!IsSelected)
            {
                return;
            }

            CancelCalculation();
            StartCalculation();
        }

        /// <summary>
        /// Expects Result to be set, since it is read without a null check; rebuilds every property
        /// that depends on the result of a finished calculation.
        /// </summary>
        public void RefreshAfterCalculation()
        {
            // Resets the rows of the previous calculation before the new collection replaces them.
            ResetPreviewArticles();

            var previewArticles = new List<PriceViewModel>();
            // Makes one row per article of each preview device and doesn't merge rows. For
            // example, device D1 with articles A and B and device D2 with A give three rows, with
            // A appearing twice.
            foreach (var previewDevice in Result.PreviewDevices)
            {
                var previewArticlesForDevice = previewDevice.Articles.Select(article => new PriceViewModel(Core, article.Mlfb, article.Count, previewDevice));
                previewArticles.AddRange(previewArticlesForDevice);
            }

            PreviewArticles = new ObservableCollection<PriceViewModel>(previewArticles);

            // Prices are requested once per distinct Mlfb, so in the example above only A and B
            // are requested.
            Core.RequestPrices(PreviewArticles.Select(article => article.Mlfb).Distinct());

            ErrorMessages = Result.ErrorMessages;
            // Errors are shown whenever the calculation failed, and warnings only when it
            // succeeded with at least one warning, so after this method the two panels are not
            // both shown.
            ShowErrorMessages = !Result.Successful;

            WarningMessages = Result.WarningMessages;
            ShowWarningMessages = Result.Successful && WarningMessages != null && WarningMessages.Any();

            CalculationFinished = true;

            // The quantity column appears if any row has a non-empty ExportQuantityText.
            ShowQuantityColumn = previewArticles.Any(x => !string.IsNullOrEmpty(x.ExportQuantityText));

            // The command can still be null here, hence the null-conditional call; its can-execute
            // state depends on the new PreviewArticles.
            CreateDevicesCommand?.RaiseCanExecuteChanged();
        }

        protected void ResetPreviewArticles()
        {
            if (PreviewArticles == null)
            {
                return;
            }

            foreach (var p in PreviewArticles)
            {
                p.Reset();
            }
        }

        /// <summary>
        /// Does nothing for a null result. Otherwise it records two statistics events, each with
        /// the current culture's two-letter language code: device counts keyed by DeviceTypeId and
        /// article counts keyed by Mlfb, with the counts as strings.
        /// </summary>
        protected void SetStatistics(ConfiguratorResultBase result, IStatisticsService statisticsService, GlobalConstants.StatisticsEventIds plantconfigurationCreateDevices, GlobalConstants.StatisticsEventIds plantconfigurationCreateArticles)
        {
            if (result == null)
            {
                return;
            }

            // Example: devices of types T1, T1 and T2 give {T1: "2", T2: "1"}.
            var deviceCount = result.ResultGraph.GetIdentifiables<Device>()
                .GroupBy(device => device.DeviceTypeId)
                .ToDictionary(
                    grouping => grouping.Key,
                    grouping => grouping.Count().ToString());
            statisticsService.RecordAsync(plantconfigurationCreateDevices, deviceCount, Core.LocaleAppComponent.CurrentCulture.TwoLetterISOLanguageName);

            var articleCount = result.ResultGraph.GetIdentifiables<Article>()
                .GroupBy(article => article.Mlfb)
                .ToDictionary(
                    grouping => grouping.Key,
                    grouping => grouping.Count().ToString());
            statisticsService.RecordAsync(plantconfigurationCreateArticles, articleCount, Core.LocaleAppComponent.CurrentCulture.TwoLetterISOLanguageName);
        }

        /// <summary>
        /// Subclass hooks: page selection and model changes drive StartCalculation and
        /// CancelCalculation, and CreateDevices receives either a project or a new name, with the
        /// other null.
        /// </summary>
        protected abstract void CancelCalculation();

        protected abstract void CreateDevices(Project project, string newProjectNameId, ConfiguratorResultBase result);

        protected abstract string GetDefaultProjectName(Project parent, string defaultProjectNameId);

        protected abstract void StartCalculation();

        #endregion Methods
    }
}

/*
 * The result page of the import configurator. It starts a ResultCalculator on the core model,
 * stores the calculated result when the calculator reports completion, and lets devices be
 * created. Creating devices imports the local solution graph through an import command in the
 * result's import mode. Cancelling restores the local graph from a clone of the backup graph
 * whenever a backup exists. Refresh and Reset manage the page's subscription to the core's
 * ModelChanged event.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Program.TiaPortalOpenness.Core;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.ImportConfigurator.ViewModels
{
    public class ResultPageViewModel : ResultPageViewModelBase
    {
        private readonly IUserSelectionConfiguratorCore _core;
        private readonly ServiceWrapper _serviceWrapper;
        /// <summary>
        /// Replaced by a new calculator at every start. Earlier calculators are not kept.
        /// </summary>
        private ResultCalculator _calculator;

        public ResultPageViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition compositionModel,
                                   ServiceWrapper serviceWrapper)
            : base(core, compositionModel, "TiaPortal.ImportConfigurator", "/Program.TiaPortalOpenness;component/Views/Icons/")
        {
            _core = core;
            _serviceWrapper = serviceWrapper;

            CreateDevicesCommand = new DelegateCommand(OnCreateDevicesExecute, OnCanCreateDevicesExecute);
        }

        /// <summary>
        /// Restores from a clone, so the backup graph stays unchanged for later cancels.
        /// </summary>
        protected override void CancelCalculation()
        {
            CalculationFinished = false;
            if(_serviceWrapper.BackUpGraph != null)
            {
                _serviceWrapper.LocalSolutionGraph = SolutionGraphHelper.CloneGraph(_serviceWrapper.BackUpGraph);
            }
        }

        private void OnCalculationCompleted(object sender, ResultCalculatedEventArgsBase e)
        {
            ((ResultCalculator)sender).Completed -= OnCalculationCompleted;
            Result = e.Result;
            RefreshAfterCalculation();
        }

        /// <summary>
        /// Calculates the result of the current model in the background with a new calculator.
        /// </summary>
        protected override void StartCalculation()
        {
            CalculationFinished = false;
            _calculator = new ResultCalculator(_serviceWrapper, _core.Model);
            // The handler is subscribed before Start, so a completion that is reported immediately
            // is not missed.
            _calculator.Completed += OnCalculationCompleted;
            _calculator.Start();
        }

        protected override void CreateDevices(Project project, string newProjectNameId, ConfiguratorResultBase result)
        {
            // Nothing is imported unless the result is successful and is an
            // ImportConfiguratorResult.
            if(!result.Successful)
            {
                return;
            }

            var importConfiguratorResult = result as ImportConfiguratorResult;
            if(importConfiguratorResult == null)
            {
                return;
            }

            // The wrapper is told that device creation succeeded before the import command runs.
            _serviceWrapper.DevicesSuccessfullyCreated();

            var command = new Cyravex.Base.Prism.SelectionTool.Commands.Business.ImportEngineeringProjectCommand();

            // A single entry carries the local graph with no target.
            command.SubGraphMetaInfos.Add(new Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects.SubGraphMetaInfo
                                          {
                                              SubGraph = _serviceWrapper.LocalSolutionGraph, Target = null
                                          });

            command.Execute(importConfiguratorResult.ImportMode);
        }

        protected override string GetDefaultProjectName(Project parent, string defaultProjectNameId)
        {
            // The default project name is always empty here. Refresh sets NewProjectName
            // separately.
            return string.Empty;
        }

        protected override bool OnCanCreateDevicesExecute()
        {
            // Device creation is allowed as soon as the local graph holds any device. Otherwise
            // the base class decides.
            if(_serviceWrapper.LocalSolutionGraph.GetDevices().Any())
            {
                return true;
            }

            return base.OnCanCreateDevicesExecute();
        }

        public void PrepareBusinessStructure()
        {
            // Only cancels, which restores the local graph from the backup when one exists.
            CancelCalculation();
        }

        public override void Refresh()
        {
            base.Refresh();

            // Unsubscribing before subscribing keeps exactly one handler attached, however often
            // Refresh runs.
            _core.ModelChanged -= OnModelChanged;
            NewProjectName = "NewProject";
            _core.ModelChanged += OnModelChanged;
        }

        public override void Reset()
        {
            // Detaching the handler first stops model changes from reaching the page while it is
            // being reset.
            _core.ModelChanged -= OnModelChanged;
            CancelCalculation();
            ResetPreviewArticles();

            base.Reset();
        }
    }
}

/*
 * Opens the "MigrationWizard" dialog with every migratable device of the solution. CanExecute
 * narrows the check to the whole solution, one project or one device, depending on Identifiable.
 * Execute always collects the devices from the whole graph. The wizard is shown only in a project
 * or portal module state.
 */
namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications
{
    using System.Collections.Generic;
    using System.Linq;

    using Cyravex.Base.SelectionTool.Message;
    using Cyravex.Base.SelectionTool.States;
    using Cyravex.Business.SelectionTool.Migration.Helper;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.State;

    public class ShowMigrationWizardCommand : ApplicationCommand
    {
        #region Properties

        /// <summary>
        /// Scope for CanExecute: null means the whole solution, a Project means its devices, and a
        /// Device means that device alone.
        /// </summary>
        public Identifiable Identifiable { get; set; }

        #endregion

        #region Public Methods

        public override bool CanExecute(object parameter)
        {
            if (null == Identifiable)
            {
                return this.SolutionGraph.GetMigratableDevices().Any();
            }
            if (Identifiable is Project project)
            {
                return this.SolutionGraph.GetDevices(project).GetMigratableDevices().Any();
            }
            if (Identifiable is Device currentDevice)
            {
                // The single device is wrapped in a list so the same migratable filter can be
                // applied, and its id is matched to confirm it passed.
                return new List<Device> { currentDevice }.GetMigratableDevices().Any(d => d.Id == currentDevice.Id);
            }

            // Any other Identifiable type never enables the command.
            return false;
        }

        public override void Dispose()
        {
            Identifiable = null;

            base.Dispose();
        }

        public override void Execute(object parameter)
        {
            // Execute ignores Identifiable and the parameter and sends every migratable device in
            // the solution.
            var devices = this.SolutionGraph.GetMigratableDevices();

            if (!devices.Any())
            {
                return;
            }

            var currentState = StateMachineClientApplication.GetCurrentState();
            var currentView = GetCurrentView(currentState);

            // An empty view means neither a project nor a portal module is selected, and then no
            // dialog is shown.
            if (!string.IsNullOrEmpty(currentView))
            {
                this.StateMachineClientApplication.Process(
                    new DialogModuleSelectedTechMessage(
                        this,
                        "MigrationWizard",
                        (currentState as ApplicationModuleSelectedState)?.AppModule,
                        currentView)
                    {
                        AdditionalInformation = devices
                    });
            }
        }

        /// <summary>
        /// Maps the state to "Project" or "Portal", and to an empty string for any other state.
        /// </summary>
        private static string GetCurrentView(IState currentStateApp)
        {
            string view = string.Empty;

            if (currentStateApp is ModuleInProjectSelectedState)
            {
                view = "Project";
            }

            if (currentStateApp is ModuleInPortalSelectedState)
            {
                view = "Portal";
            }

            return view;
        }

        #endregion
    }
}

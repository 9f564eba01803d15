namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications
{
    using System.Linq;
    using Cyravex.Base.Prism.SelectionTool.Commands.Applications.ValueObjects;
    using Cyravex.Base.SelectionTool.Message;
    using Cyravex.Base.SelectionTool.States;
    using Cyravex.Business.SelectionTool.Model;

    /// <summary>
    /// Opens the TIA Portal Openness dialog that exports the solution's devices. It is available
    /// while the solution holds a device and opens from the project view only.
    /// </summary>
    public class TiaPortalOpennessExportCommand : ApplicationCommand
    {
        public override bool CanExecute(object parameter)
        {
            return this.SolutionGraph.GetIdentifiables<Device>().Any();
        }

        public override void Execute(object parameter)
        {
            if (!CanExecute(parameter))
            {
                return;
            }

            var currentState = StateMachineClientApplication.GetCurrentState();
            if (!(currentState is ModuleInProjectSelectedState))
            {
                return;
            }

            this.StateMachineClientApplication.Process(
                new DialogModuleSelectedTechMessage(
                    this,
                    "TiaPortalOpenness",
                    (currentState as ApplicationModuleSelectedState)?.AppModule,
                    "Project")
                {
                    AdditionalInformation = OperationModes.Export
                });
        }
    }
}

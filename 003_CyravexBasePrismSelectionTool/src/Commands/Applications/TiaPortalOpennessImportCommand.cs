namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications
{
    using Cyravex.Base.Prism.SelectionTool.Commands.Applications.ValueObjects;
    using Cyravex.Base.SelectionTool.Message;
    using Cyravex.Base.SelectionTool.States;

    /// <summary>
    /// Opens the TIA Portal Openness dialog that imports the AML file written by TIA Portal into the
    /// open project. It opens from the project view only.
    /// </summary>
    public class TiaPortalOpennessImportCommand : ApplicationCommand
    {
        public override bool CanExecute(object parameter)
        {
            return StateMachineClientApplication.GetCurrentState() is ModuleInProjectSelectedState;
        }

        public override void Execute(object parameter)
        {
            var currentState = StateMachineClientApplication.GetCurrentState() as ModuleInProjectSelectedState;
            if (currentState == null)
            {
                return;
            }

            this.StateMachineClientApplication.Process(
                new DialogModuleSelectedTechMessage(this, "TiaPortalOpenness", currentState.AppModule, "Project")
                {
                    AdditionalInformation = OperationModes.Import
                });
        }
    }
}

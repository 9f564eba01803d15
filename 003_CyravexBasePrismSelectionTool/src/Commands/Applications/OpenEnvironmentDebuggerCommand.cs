/*
 * Opens the "Environment-Debugger" dialog in the "Project" view from any application state.
 */
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.States;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications
{
    public class OpenEnvironmentDebuggerCommand : ApplicationCommand
    {
        public override bool CanExecute(object parameter) => true;

        public override void Execute(object parameter)
        {
            // Outside an ApplicationModuleSelectedState, appState is null, so the dialog opens
            // with a null module.
            var appState = StateMachineClientApplication.GetCurrentState() as ApplicationModuleSelectedState;
            StateMachineClientApplication.Process(
              new DialogModuleSelectedTechMessage(
                this,
                "Environment-Debugger",
                appState?.AppModule,
                "Project"));
        }
    }
}

using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.States;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications
{
    public class ShowOptionsCommand : ApplicationCommand
    {
        public override bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Opens the options dialog over the current module; the parameter is the header of the
        /// tab to show, e.g. "Settings.Headers.Update".
        /// </summary>
        public override void Execute(object parameter)
        {
            var appState = StateMachineClientApplication.GetCurrentState() as ApplicationModuleSelectedState;
            var currentModule = appState?.AppModule;

            StateMachineClientApplication.Process(
              new DialogModuleSelectedTechMessage(
                this,
                "Options",
                currentModule,
                "Project",
                null,
                parameter as string));
        }
    }
}

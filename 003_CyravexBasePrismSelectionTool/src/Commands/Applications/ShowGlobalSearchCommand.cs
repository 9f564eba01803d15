using Cyravex.Base.SelectionTool;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.States;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications
{
    /// <summary>
    /// Opens the product search, starting with the text typed into a search box.
    /// </summary>
    public class ShowGlobalSearchCommand : ApplicationCommand
    {
        /// <summary>
        /// The text the search starts with.
        /// </summary>
        public string PreSearchInput { get; set; }

        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            var currentState = StateMachineClientApplication.GetCurrentState();

            // In the portal the search is a portal module; elsewhere it opens as a dialog over
            // the current project module.
            if (currentState is ModuleInPortalSelectedState)
            {
                StateMachineClientApplication.Process(new PortalModuleSelectedTechMessage(this, ModuleNames.ProductSearch)
                {
                    AdditionalInformation = PreSearchInput
                });
                return;
            }

            StateMachineClientApplication.Process(
              new DialogModuleSelectedTechMessage(
                this,
                ModuleNames.ProductSearch,
                (currentState as ApplicationModuleSelectedState)?.AppModule,
                "Project")
              {
                  AdditionalInformation = PreSearchInput
              });
        }
    }
}

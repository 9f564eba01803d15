using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.States;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications
{
    /// <summary>
    /// Shows the network configurator module named by the parameter (the logical network configurator when
    /// none is named), in the portal when the portal is current, otherwise in the project.
    /// </summary>
    public class ShowNetworkConfiguratorCommand : ApplicationCommand
    {
        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            var moduleName = parameter as string;
            if (string.IsNullOrEmpty(moduleName))
            {
                moduleName = "LogicalNetworkConfigurator";
            }

            if (StateMachineClientApplication.GetCurrentState() is ModuleInPortalSelectedState)
            {
                StateMachineClientApplication.Process(new PortalModuleSelectedTechMessage(this, moduleName));
            }
            else
            {
                StateMachineClientApplication.Process(new ProjectModuleSelectedTechMessage(this, moduleName));
            }
        }
    }
}

using Cyravex.Base.Prism.SelectionTool.Commands.Helpers;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications
{
    /// <summary>
    /// Shows the order list module, in the portal when the portal is current, otherwise in the project.
    /// </summary>
    public class ShowOrderListCommand : ApplicationCommand
    {
        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            GoToAppModuleHelper.GoToOrderList(SolutionGraph, ProductApplicationService, StateMachineClientBusiness, StateMachineClientApplication, this);
        }
    }
}

using Cyravex.Base.Prism.SelectionTool.Messages;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications
{
    /// <summary>
    /// Switches between the portal view and the project view; the navigation decides which one is next.
    /// </summary>
    public class SwitchApplicationViewCommand : ApplicationCommand
    {
        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            Messenger.Publish(new SwitchViewTechMessage(this));
        }
    }
}

/*
 * A command that is permanently disabled: CanExecute returns false and Execute does nothing.
 */
namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications
{
    public class MlfbStatisticCommand : ApplicationCommand
    {
        public override bool CanExecute(object parameter)
        {
            return false;
        }

        public override void Execute(object parameter)
        {

        }
    }
}

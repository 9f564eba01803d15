/*
 * Forwards both the can-execute check and the execution of file close to the shared command
 * context.
 */
namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications
{
    public class FileCloseCommand : ApplicationCommand
    {
        public override bool CanExecute(object parameter)
        {
            return CommandContext.OnFileCloseCanExecute();
        }

        public override void Execute(object parameter)
        {
            CommandContext.OnFileCloseExecute();
        }
    }
}

/*
 * Forwards Save As to the command context, with the parameter converted to a string, or null when
 * absent.
 */
namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications
{
    public class FileSaveAsCommand : ApplicationCommand
    {
        public override bool CanExecute(object parameter)
        {
            return CommandContext.OnFileSaveAsCanExecute();
        }

        public override void Execute(object parameter)
        {
            CommandContext.OnFileSaveAsExecute(parameter?.ToString());
        }
    }
}

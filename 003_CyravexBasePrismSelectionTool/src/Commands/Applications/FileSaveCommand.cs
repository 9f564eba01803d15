/*
 * Saves the solution through a command context, using the GraphToSave and SolutionStream values
 * set on the command.
 */
using System.IO;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications
{
    public class FileSaveCommand : ApplicationCommand
    {
        public ISolutionGraph GraphToSave { get; set; }
        public Stream SolutionStream { get; set; }
        
        public override bool CanExecute(object parameter)
        {
            return CommandContext.OnFileSaveCanExecute();
        }

        public override void Execute(object parameter)
        {
            // A parameter that is itself an ICommandContext replaces the default context for this
            // save, while CanExecute still asks the default one.
            var actualCommandContext = parameter as ICommandContext ?? CommandContext;
            actualCommandContext.OnFileSaveExecute(SolutionStream, GraphToSave);
        }
    }
}

namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications
{
    /// <summary>
    /// Opens the url given as parameter in the default browser.
    /// </summary>
    public class OpenUrlCommand : ApplicationCommand
    {
        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            ApplicationCommandHelper.StartUrl(Logger, (string)parameter);
        }
    }
}

namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications
{
    public class FileOpenCommand : ApplicationCommand
    {
        public FileOpenCommand()
        {
            AddInRecentFiles = true;
            ApplyAsCurrentFile = true;
        }

        /// <summary>
        /// Absolute file name; when null or empty the command context lets the user browse for the file.
        /// </summary>
        public string FilePath { get; set; }

        public bool AddInRecentFiles { get; set; }

        public bool ApplyAsCurrentFile { get; set; }

        public override bool CanExecute(object parameter)
        {
            return CommandContext.OnFileOpenCanExecute();
        }

        public override void Execute(object parameter)
        {
            CommandContext.OnFileOpenExecute(FilePath, false, AddInRecentFiles, ApplyAsCurrentFile);
        }
    }
}

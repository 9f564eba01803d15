namespace Cyravex.Base.Windows.Prism.Dialogs
{
    /// <summary>
    /// Nutzlasttype für SaveFileDialog/ OpenFileDialog
    /// </summary>
    public class FileDialogFilterTuple 
    {
        /// <summary>
        /// Holds one filter entry for a file dialog; both values are stored as given, without
        /// validation.
        /// </summary>
        public FileDialogFilterTuple(string fileType, string fileExtension)
        {
            FileType = fileType;
            FileExtension = fileExtension;
        }

        /// <summary>
        /// Extension belonging to FileType; its exact format is left to the code that builds the
        /// filter string.
        /// </summary>
        public string FileExtension 
        {
            get;
            private set;
        }

        /// <summary>
        /// Der sichtbare Name des Filetypes z.B. "Word Dokumente"
        /// </summary>
        public string FileType 
        {
            get;
            private set;
        }
    }
}

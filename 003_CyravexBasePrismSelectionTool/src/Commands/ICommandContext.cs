using System.IO;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.MailInfo;

namespace Cyravex.Base.Prism.SelectionTool.Commands
{
    /// <summary>
    /// Application command handlers for the project file: open, new, save, save as, close and mail.
    /// Each CanExecute method guards the Execute method of the same name. OnFileOpenExecute shows a
    /// browse dialog when filePath is null or empty. OnFileSaveAsExecute defaults filePath to null,
    /// and OnFileSaveExecute defaults graphToSave to null. OnFileNewExecute with
    /// inclusiveNewProject set to false expects that the project already exists. OnFileCloseExecute
    /// restarts the application. OnShowSendMailViewerExecute accepts a null mailContext because the
    /// parameter is nullable.
    /// </summary>
    public interface ICommandContext
    {
        #region public methods

        /// <summary>
        /// Starts MlfbConver of vwp graph in project
        /// </summary>
        /// <param name="graph"></param>
        void ConvertMlfbs(ISolutionGraph graph);

        /// <summary>
        /// Checks if a file is opened.
        /// </summary>
        /// <returns>True if opened.</returns>
        bool IsFileOpened();

        /// <summary>
        /// Checks if opening of a file is possible.
        /// </summary>
        /// <returns>True if opening of a file is possible</returns>
        bool OnFileOpenCanExecute();

        /// <summary>
        /// Opens a file. 
        /// If filepath is empty or null, a browse file dialog will be showed.
        /// </summary>
        /// <param name="filePath">Absolute filename. If null a browse dialog is showed.</param>
        /// <param name="withoutMlfbConverter">if set to <c>true</c> [without MLFB converter of project files].</param>
        /// <param name="addInRecentFiles">if set to <c>true</c> [add in the recent files].</param>
        /// <param name="applyAsCurrentFile"></param>
        void OnFileOpenExecute(string filePath, bool withoutMlfbConverter, bool addInRecentFiles,
            bool applyAsCurrentFile);

        /// <summary>
        /// Checks if a new file can be created.
        /// </summary>
        /// <returns>True if creating a new file is possible.</returns>
        bool OnFileNewCanExecute();

        /// <summary>
        /// Execution for new file. Creates a new session to save calculations and input values into it.
        /// Should only be visible for "S&P" - user
        /// </summary>
        /// <param name="fileName">The name of the solution/session.</param>
        /// <param name="inclusiveNewProject">
        /// Determines if a new calculation project will be created
        /// true: Will create a new project together with a named solution
        /// false: Project has been created before solution creation (e. g. for multi sessions purpose)
        /// </param>
        void OnFileNewExecute(string fileName, bool inclusiveNewProject);

        /// <summary>
        ///		Checks if file can be send via mail.
        /// </summary>
        /// <returns>True if a file can be send via mail.</returns>
        bool OnShowSendMailViewerCanExecute();

        /// <summary>
        /// Execution for close application.
        /// </summary>
        void OnApplicationCloseExecute();

        /// <summary>
        /// Checks if it is possible to close the file.
        /// </summary>
        /// <returns>True if possible.</returns>
        bool OnFileCloseCanExecute();

        /// <summary>
        /// Execution for close file. Will restart application.
        /// </summary>
        void OnFileCloseExecute();

        /// <summary>
        /// Checks if save project under a new file name is possible.
        /// </summary>
        /// <returns>True if able to save projects as new file name.</returns>
        bool OnFileSaveAsCanExecute();

        /// <summary>
        /// Executes a project/solution save as command and gives the user the opportunity to save with another filename.
        /// </summary>
        /// <param name="filePath">Where should the file saved.</param>
        void OnFileSaveAsExecute(string filePath = null);

        /// <summary>
        /// Check if saving of a solution or project is possible.
        /// </summary>
        /// <returns>True if it is possible.</returns>
        bool OnFileSaveCanExecute();

        /// <summary>
        /// Executes the save project command and replaces the existing project file.
        /// </summary>
        /// <param name="solutionStream">Outputstream where the solution will be saved.</param>
        /// <param name="graphToSave">The graph which will be saved.</param>
        void OnFileSaveExecute(Stream solutionStream, ISolutionGraph graphToSave = null);

        /// <summary>
        ///		Executes the mail viewer command args: context
        /// </summary>
        /// <param name="mailContext">The mail context.</param>
        /// <param name="viaMailClient">Should to send to be used the local mail client</param>
        /// <param name="additionalInformations">Additional informations.</param>
        /// <param name="sendMailInfo">The mail information.</param>
        void OnShowSendMailViewerExecute(MailContexts? mailContext, bool viaMailClient, object additionalInformations,
            SendMailInfo sendMailInfo);

        #endregion
    }
}

namespace Cyravex.TstCloud.Base.Managers
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.TstCloud.Base.Managers.ValueObjects;
    using Cyravex.TstCloud.Business;
    using Cyravex.TstCloud.Business.ProjectionEntities;
    using System.Xml.Linq;
    using Project = Cyravex.TstCloud.Business.Project;

    #endregion

    /// <summary>
    /// Contract for sharing, locking, cloning and loading customer projects; implementations own
    /// resources released through Dispose.
    /// </summary>
    public interface IProjectManager : IDisposable
    {
        /// <summary>
        /// Creates the share record for a solution; collaborativeWorking decides whether other
        /// accounts may become collaborators on it.
        /// </summary>
        ShareInformation ActivateSharing(Account account, Solution solution, bool collaborativeWorking);
        bool DeactivateSharing(Account account, ShareInformation shareInformation);
        IEnumerable<ProjectOverviewItem> GetSharedProjects(Account account);
        IQueryable<ShareInformation> GetAllShareInformation();
        bool IsCollaborativeAccount(ShareInformation shareInformation, Account account);
        void UpdateSharingOptions(Account account, ShareInformation shareInfo);
        void UpdateSharingContent(Account account, ShareInformation shareInfo);
        /// <summary>
        /// Looks up a share by its id and password, returning the ShareInformation that matches.
        /// </summary>
        ShareInformation CheckSharePassword(string shareId, string password);
        ShareInformation GetShareInformation(Account account, Solution solution);
        ShareInformation GetShareInformation(Account account, Project project);
        ShareInformation GetShareInformation(string shareId);

        /// <summary>
        /// Copies a project under a new name into the target folder; the session id ties the copy
        /// to the caller's session.
        /// </summary>
        Project CloneProject(Account account, Project projektToClone, string newProjectName, string targetFolderId,
            string sessionId);

        /// <summary>
        /// Returns project contents that fall within the given start and end dates.
        /// </summary>
        IEnumerable<Business.ProjectionEntities.ProjectContent> GetAllProjectContents(DateTime startDate, DateTime endDate);
        Project SaveSolutionGraph(SaveProjectInformations informations);
        bool RemoveSolution(Account account, string businessObjectId);
        /// <summary>
        /// Locking is per session, so IsProjectLocked takes the caller's session id to decide
        /// whether another session holds the lock.
        /// </summary>
        void LockProject(Account account, string projectId, string sessionId);
        bool IsProjectLocked(Account account, string projectId, string sessionId);
        /// <summary>
        /// Releases the lock on behalf of an account.
        /// </summary>
        void UnlockProject(Account account, string projectId);
        /// <summary>
        /// Releases the lock by project id alone, with no account to check against.
        /// </summary>
        void UnlockProject(string projectId);

        /// <summary>
        ///     This method will remove the current AccountId from the Project and add the new AccountId to the our Project.
        /// </summary>
        /// <param name="account">The account Id</param>
        /// <param name="mergedKey">The merged Key</param>
        /// <returns>Returns a new project</returns>
        /// <exception cref="ApplicationException">Raises exception when the access to the database is failed.</exception>
        Project AddAccountAsCollaborative(Account account, string mergedKey);

        /// <summary>
        /// Checks whether the account already has a project with this name in the given folder.
        /// </summary>
        bool ProjectExists(Account account, string projectName, string folderId);
        void PutProjectIntoFolder(Account account, string projectId, string folderId);

        /// <summary>
        ///     Get a cached project, this method only returns cached projects that was cached with "GetProject".
        /// </summary>
        /// <param name="account">The account object which requests this data.</param>
        /// <param name="projectId">The id of the project to get.</param>
        /// <param name="withAccount">Get the account with the project.</param>
        /// <param name="withShareInformation">Get the share information with the project.</param>
        /// <returns>
        ///     Returns the complete project object.
        /// </returns>
        /// <exception cref="ApplicationException">Is raised when the access to the database is failed.</exception>
        Project GetProject(Account account, string projectId, bool withAccount = true,
            bool withShareInformation = true);

        /// <summary>
        ///     Get all cached projects that will be found in a subfolder. All projects with there objects will be loaded from
        ///     the database. If a project is already in the cache the BusinessObject that is in the cache will be returned.
        /// </summary>
        /// <param name="account">The account object which requests this data.</param>
        /// <param name="toList">
        ///     Only build a new list when it is required. If we want to store the list
        ///     in a cache list we must lazy create it.
        /// </param>
        /// <returns>
        ///     Returns a list of cached projects.
        /// </returns>
        /// <exception cref="ApplicationException">Is raised when the access to the database is failed.</exception>
        IEnumerable<Project> GetProjects(Account account, bool toList = true, bool withAccount = true,
            bool withShareInformation = true);

        /// <summary>
        ///     Get all projects.
        /// </summary>
        /// <returns>
        ///     Returns a list of projects.
        /// </returns>
        IEnumerable<Project> GetAllProjects();

        IEnumerable<string> GetDistinctProjectNames(Account account);
        /// <summary>
        /// Counts the projects held in the given folders.
        /// </summary>
        int GetProjectsCount(List<string> folderIds);
        /// <summary>
        /// Returns several counts packed into one array; callers must rely on position to tell them
        /// apart.
        /// </summary>
        int[] GetProjectsAndDevicesCountAndAccountsWithProjects();

        /// <summary>
        ///     Load a Solution XML.
        /// </summary>
        /// <param name="account">The account object which requests this data.</param>
        /// <param name="project">The project to look for.</param>
        /// <param name="sessionId"></param>
        /// <returns>
        ///     Returns a XML structure that described the complete Solution with all objects in it. Null is returned
        ///     when no Solution found in the database.
        /// </returns>
        XElement LoadSolutionContent(Account account, Project project, string sessionId);
    }
}

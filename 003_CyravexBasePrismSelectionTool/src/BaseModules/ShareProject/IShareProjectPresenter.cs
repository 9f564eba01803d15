using System;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ShareProject
{
    public interface IShareProjectPresenter : IDisposable
    {
        #region events

        /// <summary>
        /// Occurs when the <see cref="ShareProjectView"/> indicates the observer the start process or stops it.
        /// </summary>
        event Action ShareStatusChanged;

        /// <summary>
        /// Occurs when the <see cref="ShareProjectView"/> has created a new link.
        /// </summary>
        event Action ShareLinkApplied;

        #endregion

        #region public methods

        /// <summary>
        /// Refreshes this instance.
        /// </summary>
        void Refresh();

        /// <summary>
        /// Share that project id of the current project if there is one defined. Will be removed with the next exportof a solution.
        /// </summary>
        void SetOptionalSolutionToShare(string projectId);

        #endregion
    }
}

using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Program.Navigation.PortalView.ViewModels.Details.BreadCrumbs;

namespace Cyravex.SelectionTool.Program.Navigation.PortalView.ViewModels.Details
{
    /// <summary>
    /// View model for project front end.
    /// </summary>
    internal class ProjectsViewModel : AppItemViewModel
    {
        #region Fields

        /// <summary>
        /// This is a text id resolved by the breadcrumb, not literal display text.
        /// </summary>
        private const string LastProjects = "Business.Projects.LastUsed";

        #endregion

        #region Construction and Finalization

        /// <summary>
        /// Constructor.
        /// </summary>
        public ProjectsViewModel() : base("Projects")
        {
            ShowSave = true;
            ShowNew = true;
            ShowOpen = true;
        }

        #endregion

        private void DefineBreadcrumb()
        {
            // The breadcrumb is chosen by whether a solution is loaded, and it is replaced on each
            // refresh.
            if (SolutionGraphHelper.IsEmpty(SolutionGraph))
            {
                BreadCrumb = new SimpleTextViewModel(LastProjects, TextProvider);
                return;
            }

            BreadCrumb = new ProjectNavigationViewModel();
        }

        /// <summary>
        ///   Refreshes last opened projects.
        ///   Needs to be implemented because SolutionGraph is not yet set in Constructor.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            DefineBreadcrumb();
        }
    }
}

/*
 * Hidden portal item for product search that shows the New, Open and Save buttons and keeps its
 * selection flag local. Its breadcrumb is rebuilt from the solution graph on each Refresh: a
 * simple text breadcrumb while the graph is empty, otherwise a project navigation breadcrumb.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Program.Navigation.PortalView.ViewModels.Details.BreadCrumbs;

namespace Cyravex.SelectionTool.Program.Navigation.PortalView.ViewModels.Details
{
    /// <summary>
    /// View model for search front end.
    /// </summary>
    internal class GlobalSearchViewModel : AppItemViewModel
    {
        private const string LastProjects = "Business.Projects.LastUsed";

        public GlobalSearchViewModel()
            : base("ProductSearch")
        {
            ShowSave = true;
            ShowNew = true;
            ShowOpen = true;
            IsVisible = false;
        }

        public override bool IsSelected
        {
            get { return IsSelectedInternal; }
            set
            {
                // Unlike the base setter, this sends no state message, refreshes nothing and
                // leaves the breadcrumb's active flag alone. It only stores the flag and notifies.
                IsSelectedInternal = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }

        private void DefineBreadcrumb()
        {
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
            // The base refresh runs first, and a new breadcrumb instance replaces the old one
            // every time.
            base.Refresh();
            DefineBreadcrumb();
        }
    }
}

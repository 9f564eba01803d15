/*
 * Gives callers a new ProjectRestorerViewModel as an IProjectRestorerPresenter, so they depend
 * only on the presenter interface.
 */
using Cyravex.Base.Prism.SelectionTool.BaseModules.ProjectRestorer.ViewModel;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ProjectRestorer
{
    public class ProjectRestorerFactory
    {
        public static IProjectRestorerPresenter GetProjectRestorerPresenter()
        {
            return new ProjectRestorerViewModel();
        }
    }
}

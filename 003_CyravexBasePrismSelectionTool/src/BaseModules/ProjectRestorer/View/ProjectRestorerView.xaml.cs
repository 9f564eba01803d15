/*
 * Code-behind for the project restorer view, whose constructor only builds the component tree
 * declared in XAML.
 */
using System.Windows.Controls;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ProjectRestorer.ViewModel;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ProjectRestorer.View
{
    public partial class ProjectRestorerView
    {
        public ProjectRestorerView()
        {
            InitializeComponent();
        }
    }
}

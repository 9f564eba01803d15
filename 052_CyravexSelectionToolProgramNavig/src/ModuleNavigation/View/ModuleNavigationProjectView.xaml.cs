/*
 * Code-behind for the project module navigation view. The constructor only loads the XAML-defined
 * content through InitializeComponent.
 */
using System.Windows.Controls;

namespace Cyravex.SelectionTool.Program.Navigation.ModuleNavigation.View
{
    /// <summary>
    /// ModuleNavigationProjectView.xaml.cs
    /// </summary>
    public partial class ModuleNavigationProjectView : UserControl
    {
        #region Constructors

        public ModuleNavigationProjectView()
        {
            InitializeComponent();
        }

        #endregion
    }
}

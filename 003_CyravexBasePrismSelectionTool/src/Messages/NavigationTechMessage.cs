using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.Messages
{
    /// <summary>
    /// Announces a navigation view model under the name its receivers know it by
    /// (e.g. "SolutionNavigationViewModel", "ModuleNavigationViewModel", "PortalView").
    /// </summary>
    public class NavigationTechMessage : SelectedViewModelTechMessage
    {
        public NavigationTechMessage(object sender, ViewModelBase viewModel, string navigationType) : base(sender, viewModel)
        {
            NavigationType = navigationType;
        }

        public string NavigationType { get; private set; }
    }
}

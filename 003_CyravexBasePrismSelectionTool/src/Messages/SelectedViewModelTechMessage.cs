using Cyravex.Messaging;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.Messages
{
    /// <summary>
    /// Carries a view model to the components that show it.
    /// </summary>
    public class SelectedViewModelTechMessage : Message
    {
        public SelectedViewModelTechMessage(object sender, ViewModelBase viewModel) : base(sender)
        {
            ViewModel = viewModel;
        }

        public ViewModelBase ViewModel { get; private set; }
    }
}

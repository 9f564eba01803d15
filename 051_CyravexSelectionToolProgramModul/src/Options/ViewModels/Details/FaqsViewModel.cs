/*
 * Tab view model with no behaviour of its own; it only passes its header to the base.
 */
namespace Cyravex.SelectionTool.Program.Modules.Options.ViewModels.Details
{
    internal class FaqsViewModel : OptionsTabItemViewModel
    {
        public FaqsViewModel(string header) : base(header)
        {
        }
    }
}

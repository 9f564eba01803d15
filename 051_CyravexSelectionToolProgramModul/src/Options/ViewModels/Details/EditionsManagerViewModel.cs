/*
 * Tab view model that adds nothing to its base; it only passes the header through.
 */
namespace Cyravex.SelectionTool.Program.Modules.Options.ViewModels.Details
{
    class EditionsManagerViewModel : OptionsTabItemViewModel
    {
        public EditionsManagerViewModel(string header) : base(header)
        {
        }
    }
}

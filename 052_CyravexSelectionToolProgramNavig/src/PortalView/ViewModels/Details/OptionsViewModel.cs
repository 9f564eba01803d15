namespace Cyravex.SelectionTool.Program.Navigation.PortalView.ViewModels.Details
{
    /// <summary>
    /// View model for options
    /// </summary>
    internal class OptionsViewModel : AppItemViewModel
    {
        public OptionsViewModel() : base("Options")
        {
            IsBottomAppItem = true;
        }
    }
}

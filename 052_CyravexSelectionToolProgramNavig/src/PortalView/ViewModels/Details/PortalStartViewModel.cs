namespace Cyravex.SelectionTool.Program.Navigation.PortalView.ViewModels.Details
{
    /// <summary>
    /// View model for portal start front end.
    /// </summary>
    internal class PortalStartViewModel : AppItemViewModel
    {
        #region Construction and Finalization

        /// <summary>
        /// Constructor.
        /// </summary>
        public PortalStartViewModel()
            : base("PortalStartModule")
        {
            ShowOpen = true;
        }

        #endregion

    }
}

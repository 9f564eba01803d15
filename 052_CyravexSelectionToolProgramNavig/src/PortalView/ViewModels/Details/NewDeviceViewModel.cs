namespace Cyravex.SelectionTool.Program.Navigation.PortalView.ViewModels.Details
{
    /// <summary>
    /// View model for new device dialog.
    /// </summary>
    internal class NewDeviceViewModel : AppItemViewModel
    {
        #region Construction and Finalization

        /// <summary>
        /// Constructor.
        /// </summary>
        public NewDeviceViewModel()
            : base("NewDevice")
        {
            // The item id "NewDevice" is also its name text id. Only the save button is shown for
            // this item.
            ShowSave = true;
        }

        #endregion
    }
}

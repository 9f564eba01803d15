using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Program.Navigation.PortalView.ViewModels.Details.BreadCrumbs
{
    /// <summary>
    /// Base class for different breadcrumbs view models.
    /// </summary>
    public abstract class BreadCrumbBaseViewModel : ViewModelBase
    {
        #region Fields

        private bool _isActive;

        #endregion

        #region Construction and Finalization

        /// <summary>
        /// Constructor.
        /// </summary>
        protected BreadCrumbBaseViewModel()
        {
        }

        #endregion

        #region Properties

        internal bool IsActive
        {
            get { return _isActive; }
            set
            {
                // Only the transition to active triggers a refresh. Setting it to false just
                // stores the flag.
                _isActive = value;

                if (_isActive)
                {
                    Refresh();
                }
            }
        }

        #endregion

        /// <summary>
        /// Handles the culture changed event.
        /// </summary>
        protected internal abstract void OnCultureChanged();
    }
}

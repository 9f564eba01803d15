using Cyravex.Business.SelectionTool.Model;

// Paket: Product.SoftwareConnections
namespace Cyravex.SelectionTool.Product.SoftwareConnections.ViewModel.Master
{
    internal class SinemaRemoteConnectViewModel : BaseMasterViewModel
    {
        public SinemaRemoteConnectViewModel() : base("SinemaRemoteConnect")
        {
        }

        public override string AddConnectionTextId => AddSinemaRemoteConnection;

        protected override string SoftwareSelectorType => "SinemaRemoteConnect";

        /// <summary>
        ///   Gets a value indicating whether this instance is the available.
        /// </summary>
        /// <value><c>true</c>, if this module are available; otherwise <c>false</c>.</value>
        /// <param name="selectedBusinessItem">Currently selected device.</param>
        /// <returns>
        ///   <c>true</c> if this instance is visible the specified IToolPartViewModelMessage; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsModuleVisible(Identifiable selectedBusinessItem)
        {
            // The argument is never inspected, so this tab is shown for every selection, including
            // null or non-device items.
            return true;
        }
    }
}

/*
 * Ties the Sinema product rows to the connection type. If the type is unset or is anything other
 * than Product, the list's row count is set to zero; with Product, the rows are left as they are.
 * The action also runs on the Sinema rows trigger, so a change to those rows while the type is not
 * Product sets the count back to zero. An empty list means SetPagesVisibility sees no Sinema
 * products and the device creator builds no Sinema devices.
 */
using System.Collections.Generic;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Helpers;

namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Core.TriggeredActions.SystemPage
{
    internal class UpdateSinemaProductUnits : RemoteNetworksConfiguratorTriggeredAction
    {
        /// <summary>
        /// Passed to UpdateCount each time the row count is changed.
        /// </summary>
        private readonly RemoteNetworksFactory _remoteNetworksFactory;

        public UpdateSinemaProductUnits(ServiceWrapper serviceWrapper, RemoteNetworksFactory remoteNetworksFactory)
            : base(serviceWrapper)
        {
            _remoteNetworksFactory = remoteNetworksFactory;
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "RemoteNetworksConfigurator";
                yield return "SinemaProductUnits";
                yield return "RemoteNetworksType";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorOptionalString remoteNetworksTypeOptions = StructureHelper.GetRemoteNetworksTypeOption(model);
            UserSelectionConfiguratorList sinemaProductUnitsListOptions = StructureHelper.GeSinemaProductUnitsList(model);

            if (!remoteNetworksTypeOptions.HasValue)
            {
                UserSelectionConfiguratorListHelper.UpdateCount(model, sinemaProductUnitsListOptions, 0, _remoteNetworksFactory);
                return;
            }

            if (!remoteNetworksTypeOptions.ValueIsEqualTo("RemoteNetworksConfigurator.ConnectionType.Product"))
                UserSelectionConfiguratorListHelper.UpdateCount(model, sinemaProductUnitsListOptions, 0, _remoteNetworksFactory);
        }
    }
}

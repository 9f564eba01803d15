/*
 * Recomputes whether the Result and Networks pages are visible when the connection type, the
 * Sinema product rows or the remote networks choice change. The Result page is hidden only when
 * the type is Services. The Networks page shows for a Product type with at least one Sinema row,
 * or when remote networks is Scalance, whatever the type.
 */
using System.Collections.Generic;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Helpers;

namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Core.TriggeredActions
{
    internal class SetPagesVisibility : RemoteNetworksConfiguratorTriggeredAction
    {
        public SetPagesVisibility(ServiceWrapper serviceWrapper)
            : base(serviceWrapper)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "RemoteNetworksType";
                yield return "SinemaProductUnits";
                yield return "RemoteNetworks";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorOptionalString remoterNetworksType = StructureHelper.GetRemoteNetworksTypeOption(model);
            UserSelectionConfiguratorComposition resultPage = StructureHelper.GetPage(model, "Result");
            UserSelectionConfiguratorComposition networksPage = StructureHelper.GetPage(model, "Networks");
            UserSelectionConfiguratorList SinemaProductUnits = StructureHelper.GeSinemaProductUnitsList(model);
            UserSelectionConfiguratorOptionalString remoterNetworks = StructureHelper.GetRemoteNetworksOption(model);

            resultPage.Visible = !remoterNetworksType.ValueIsEqualTo("RemoteNetworksConfigurator.ConnectionType.Services");
            // Sinema rows count here only together with the Product type; UpdateSinemaProductUnits
            // sets their count to zero for any other type.
            bool hasSinemaProducts = SinemaProductUnits.Count >= 1;

            // Example: Product with zero Sinema rows hides the page unless remote networks is
            // Scalance, and Product with one row shows it.
            networksPage.Visible = (remoterNetworksType.ValueIsEqualTo("RemoteNetworksConfigurator.ConnectionType.Product") && hasSinemaProducts) || remoterNetworks.ValueIsEqualTo("RemoteNetworksConfigurator.RemoteNetworks.Scalance");
        }
    }
}

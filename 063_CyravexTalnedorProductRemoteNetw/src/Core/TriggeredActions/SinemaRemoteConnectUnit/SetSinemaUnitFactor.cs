/*
 * Gives each Sinema product row a default quantity. When the SinemaProductUnits list changes,
 * every row whose factor option has no value gets that option's minimum, and rows that already
 * hold a value keep it. The device creator uses this factor as the article count of each Sinema
 * device, so a new row starts at the minimum count rather than with no value.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Helpers;

namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Core.TriggeredActions.SinemaRemoteConnectUnit
{
    internal class SetSinemaUnitFactor : RemoteNetworksConfiguratorTriggeredAction
    {
        public SetSinemaUnitFactor(ServiceWrapper serviceWrapper)
            : base(serviceWrapper)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "SinemaProductUnits";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorList SinemaProductUnits = StructureHelper.GeSinemaProductUnitsList(model);
            UpdateRows(model, SinemaProductUnits);
        }

        private void UpdateRow(IGraph model, UserSelectionConfiguratorListElement row)
        {
            UserSelectionConfiguratorOptionalInt factorOption = StructureHelper.GetSinemaUnitFactorOption(model, row);

            // Example: a new row with no value and a minimum of 1 becomes 1, while a row set to 4
            // stays 4 on every later run.
            if (!factorOption.HasValue)
                factorOption.Value = factorOption.MinValue;
        }

        private void UpdateRows(IGraph model, UserSelectionConfiguratorList sinemaUnitOptions)
        {
            List<UserSelectionConfiguratorListElement> rows = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, sinemaUnitOptions).ToList();
            foreach (UserSelectionConfiguratorListElement row in rows)
            {
                UpdateRow(model, row);
            }
        }
    }
}

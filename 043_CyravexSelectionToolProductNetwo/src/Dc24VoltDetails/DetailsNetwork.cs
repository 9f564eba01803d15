/*
 * Immutable record of one network in the details view, holding its module columns, power supply
 * identifier, an internal-supply flag and an optional status. Values are fixed at construction and
 * exposed through read-only properties.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails
{
    internal class DetailsNetwork : IDetailsNetwork
    {
        public DetailsNetwork
            (IEnumerable<IModuleColumn> modules, string powerSupplyMlfb, bool usesInternalPowerSupply, string status = null, string statusTextId = null)
        {
            // ToList enumerates the incoming sequence once, so later changes to the source do not
            // show up here and a lazy source is not re-run on each read of Modules.
            Modules = modules.ToList();
            PowerSupplyMlfb = powerSupplyMlfb;
            UsesInternalPowerSupply = usesInternalPowerSupply;
            // Status and StatusTextId default to null when the caller does not supply them.
            Status = status;
            StatusTextId = statusTextId;
        }

        public IEnumerable<IModuleColumn> Modules { get; }
        public string PowerSupplyMlfb { get; }
        public bool UsesInternalPowerSupply { get; }
        public string Status { get; }
        public string StatusTextId { get; }
    }
}

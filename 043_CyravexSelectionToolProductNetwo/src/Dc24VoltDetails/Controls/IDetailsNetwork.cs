using System.Collections.Generic;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails.Controls
{
    /// <summary>
    /// One supplied network of a circuit: the module columns it spans, the power supply feeding it
    /// and its state (Ok, Warning or Error with a text id).
    /// </summary>
    public interface IDetailsNetwork
    {
        IEnumerable<IModuleColumn> Modules { get; }

        string PowerSupplyMlfb { get; }

        string Status { get; }

        string StatusTextId { get; }

        bool UsesInternalPowerSupply { get; }
    }
}

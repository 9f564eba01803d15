using Cyravex.Business.SelectionTool.Model.Network;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Core
{
    /// <summary>
    /// One entry of a network choice list; a null Network stands for "not connected".
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("Name={Name}, Network={Network}")]
    public class NetworkValueObject
    {
        public NetworkValueObject(string name, Network network)
        {
            this.Name = name;
            this.Network = network;
        }

        public string Name { get; private set; }

        public Network Network { get; private set; }

        public override string ToString()
        {
            return this.Name;
        }
    }
}

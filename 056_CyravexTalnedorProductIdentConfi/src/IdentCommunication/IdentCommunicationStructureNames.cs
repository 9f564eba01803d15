/*
 * Holds the root node name of the communication configurator structure.
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.IdentCommunication
{
    public class IdentCommunicationStructureNames
    {
        public const string RootName = "RfidConfigurator";
    }
}

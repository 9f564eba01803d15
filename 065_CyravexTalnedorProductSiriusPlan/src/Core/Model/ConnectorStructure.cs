/*
 * Describes connector articles by the sizes, connection types and voltage types they fit, and
 * picks the one that fits a search object.
 */
using System.Linq;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.Model
{
    internal class SiriusConnector
    {
        public string[] ContactorConnectionTypes { get; set; }
        public string[] ContactorSizes { get; set; }

        public string Mlfb { get; set; }

        public string[] ProtectorConnectionTypes { get; set; }
        public string[] ProtectorSizes { get; set; }
        public string[] VoltageTypes { get; set; }
    }

    internal class SiriusConnectors
    {
        public SiriusConnector[] Connectors { get; set; }

        public SiriusConnector GetRightConnector(ConnectorSearchObject searchObj)
        {
            // A connector matches only if all five of its lists contain the search values, using
            // exact string equality. For example, ContactorSizes ["S0","S00"] matches size "S0".
            // The first match in array order is returned, or null if none matches.
            return Connectors.Where(
                c => c.ContactorSizes.Contains(searchObj.ContactorSize) && c.ProtectorSizes.Contains(searchObj.ProtectorSize) &&
                     c.ContactorConnectionTypes.Contains(searchObj.ContactorConnection) &&
                     c.ProtectorConnectionTypes.Contains(searchObj.ProtectorConnection) &&
                     c.VoltageTypes.Contains(searchObj.VoltageType)).
                FirstOrDefault();
        }
    }
}

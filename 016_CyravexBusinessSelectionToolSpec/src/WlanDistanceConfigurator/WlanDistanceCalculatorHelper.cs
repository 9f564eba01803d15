/*
 * Derives WLAN antenna and connector data for a participant from article properties read through
 * the product service. GetMaxAntennaCount prefers the internal antenna count and otherwise divides
 * the participant's antenna connections by those of the antenna. Only the participant's counts
 * pass through ParseParticipantConnectionsCount; the antenna's count is used raw.
 */
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Business.SelectionTool.Specific.WlanDistanceConfigurator
{
    public static class WlanDistanceCalculatorHelper
    {
        private const string ConnectionPointMale = "Male";
        private const string ConnectionPointFemale = "Female";

        public static string GetConnectionCounterPart(Units.ValueWithUnit connectionPoint)
        {
            // The Male check runs first: when it matches, every Male is replaced by Female;
            // otherwise every Female becomes Male, and a string with neither comes back unchanged.
            if (connectionPoint.AsString().Contains(ConnectionPointMale))
            {
                return connectionPoint.AsString().Replace(ConnectionPointMale, ConnectionPointFemale);
            }

            return connectionPoint.AsString().Replace(ConnectionPointFemale, ConnectionPointMale);
        }

        public static int GetInternalAntennaCount(IProductService productService, string participantMlfb)
        {
            const string propertyName = "AntennaInternalCount";
            var internalAntennaCounts = productService.GetArticlePropertyValue(participantMlfb, propertyName);

            // A raw value of 0 gives 0, which lets GetMaxAntennaCount fall through to the
            // connection count; any other value is normalised.
            return internalAntennaCounts.AsInt() != 0 ? ParseParticipantConnectionsCount(internalAntennaCounts.AsInt()) : 0;
        }

        public static int GetMaxAntennaCount(IProductService productService, string participantMlfb, string antennaMlfb)
        {
            //Antennenplätze im Basisplan bestimmen
            var internalAntennaCount = GetInternalAntennaCount(productService, participantMlfb);
            if (internalAntennaCount > 0) return internalAntennaCount;

            //Antennenplätze bestimmen
            const string propertyName = "AntennaConnectionsCount";
            var connectionsCountString = productService.GetArticlePropertyValue(participantMlfb, propertyName).AsInt();
            var connectionsCount = ParseParticipantConnectionsCount(connectionsCountString);

            if (antennaMlfb == null) return connectionsCount;

            var antennaConnectionsCountString = productService.GetArticlePropertyValue(antennaMlfb, propertyName);
            if (antennaConnectionsCountString == null) return connectionsCount;

            var antennaConnectionsCount = antennaConnectionsCountString.AsInt();
            if (antennaConnectionsCount == 0) return connectionsCount;
            // Integer division with a floor of 1: 8 participant connections normalise to 4, so an
            // antenna using 2 gives 2, and one using 6 gives 0, which is raised to 1.
            var maxCount = connectionsCount / antennaConnectionsCount;

            return maxCount >= 1 ? maxCount : 1;
        }

        private static int ParseParticipantConnectionsCount(int maxCountString)
        {
            const int maximum = 3;
            // Values below 1 become 1, values from 1 to 3 stay as they are, and larger ones are
            // halved with truncation, so 4 gives 2 and 7 gives 3.
            if (1 > maxCountString) return 1;

            return maxCountString <= maximum ? maxCountString : maxCountString/2;
        }
    }
}

/*
 * Answers whether a communication module, a reader or a non-module connection fits the
 * communication type chosen on the properties page. Each check first maps the communication type
 * key to a special article group and returns false for any key outside that table. Membership is
 * then tested against the article list that ServiceWrapper returns for the group. The "Other" type
 * also accepts four non-module connection kinds without a group membership test.
 */
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Helper
{
    internal static class CommunicationTypeHelper
    {
        /// <summary>
        /// ContainsKey on a Dictionary throws ArgumentNullException for a null key, so each public
        /// method here throws, rather than returning false, when communicationType is null.
        /// </summary>
        private static readonly IDictionary<string, string> CommunicationTypeToSpecialGroupMapping = new Dictionary<string, string>
        {
            { "RfidConfigurator.PropertiesPage.CommunicationType.S71200", "ConnectableTo_S71200" },
            { "RfidConfigurator.PropertiesPage.CommunicationType.S7400", "ConnectableTo_S7400" },
            { "RfidConfigurator.PropertiesPage.CommunicationType.S7300", "ConnectableTo_S7300" },
            { "RfidConfigurator.PropertiesPage.CommunicationType.S71500", "ConnectableTo_S71500" },
            { "RfidConfigurator.PropertiesPage.CommunicationType.Et200Pro", "ConnectableTo_Et200Pro" },
            { "RfidConfigurator.PropertiesPage.CommunicationType.Profibus", "ConnectableTo_Profibus" },
            { "RfidConfigurator.PropertiesPage.CommunicationType.Profinet", "ConnectableTo_Profinet" },
            { "RfidConfigurator.PropertiesPage.CommunicationType.EthernetTcpIp", "ConnectableTo_EthernetTcpIp" },
            { "RfidConfigurator.PropertiesPage.CommunicationType.Other", "ConnectableTo_Other" }
        };

        private static readonly IEnumerable<string> NonModuleConnectionTypesForOther = new List<string>
        {
            "RfidConfigurator.CommunicationPage.NonModuleConnection.ForeignIoLinkMaster",
            "RfidConfigurator.CommunicationPage.NonModuleConnection.Rs232",
            "RfidConfigurator.CommunicationPage.NonModuleConnection.Rs232Ascii",
            "RfidConfigurator.CommunicationPage.NonModuleConnection.Rs232Rs422"
        };

        /// <summary>
        /// Example: for the S7300 type the group "ConnectableTo_S7300" is fetched, and the method
        /// returns true only if communicationModuleMlfb is one of its articles.
        /// </summary>
        public static bool CommunicationModuleIsAllowed(
              ServiceWrapper serviceWrapper,
              string communicationModuleMlfb,
              string communicationType)
        {
            if (!CommunicationTypeToSpecialGroupMapping.ContainsKey(communicationType))
            {
                return false;
            }
            string specialGroup = CommunicationTypeToSpecialGroupMapping[communicationType];
            return serviceWrapper.GetArticlesForGroup(specialGroup).Contains(communicationModuleMlfb);
        }

        public static bool NonModuleConnectionIsAllowed(
            ServiceWrapper serviceWrapper,
            string nonModuleConnectionType,
            string communicationType,
            string readerMlfb)
        {
            if (!CommunicationTypeToSpecialGroupMapping.ContainsKey(communicationType))
            {
                return false;
            }

            // nonModuleConnectionType is consulted only here; for any type other than "Other", the
            // answer depends solely on whether readerMlfb is in the group.
            if (communicationType == "RfidConfigurator.PropertiesPage.CommunicationType.Other" &&
                NonModuleConnectionTypesForOther.Contains(nonModuleConnectionType))
            {
                return true;
            }

            string specialGroup = CommunicationTypeToSpecialGroupMapping[communicationType];
            return serviceWrapper.GetArticlesForGroup(specialGroup).Contains(readerMlfb);
        }

        public static bool ReaderIsAllowed(
            ServiceWrapper serviceWrapper,
            string readerMlfb,
            string communicationType)
        {
            if (!CommunicationTypeToSpecialGroupMapping.ContainsKey(communicationType))
            {
                return false;
            }

            // For "Other", a reader qualifies as soon as ServiceWrapper reports at least one of
            // the four listed non-module connection types for it.
            if (communicationType == "RfidConfigurator.PropertiesPage.CommunicationType.Other" &&
                serviceWrapper.GetNonModuleConnectionTypes(readerMlfb).Intersect(NonModuleConnectionTypesForOther).Any())
            {
                return true;
            }

            string specialGroup = CommunicationTypeToSpecialGroupMapping[communicationType];
            // Materialized once so the direct Contains test and the communication-module filter
            // both work from the same article list.
            var articlesForGroup = serviceWrapper.GetArticlesForGroup(specialGroup).ToList();
            if (articlesForGroup.Contains(readerMlfb))
            {
                return true;
            }
            // Indirect match: the reader is allowed if any communication module in the group is
            // among the modules the reader requires. Example: group articles {M1, X}, with M1 a
            // communication module and the reader requiring {M1, M2}, gives true.
            var commModules = articlesForGroup.Where(serviceWrapper.IsCommunicationModule);
            var requiredCommModuleMlfbs = serviceWrapper.GetCommunicationModuleMlfbs(readerMlfb);
            return commModules.Intersect(requiredCommModuleMlfbs).Any();
        }
    }
}

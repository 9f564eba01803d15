/*
 * Static helpers that read parsed AutomationML device items and a solution graph. A TypeIdentifier
 * attribute with an "OrderNumber:" prefix becomes a compact order number, and from that an Article
 * tagged with the item's AutomationML id. FilterMlfbs matches such numbers against known ones by
 * shortening the search prefix. Connection associations from the graph are filtered by network
 * type, node type strings are mapped to those network names, and slot names and AS-Interface
 * addresses are formatted.
 */
namespace Cyravex.SelectionTool.Platform.AutomationMl.Helpers
{
    using System.Collections.Generic;
    using System.Linq;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Model.Network;
    using Cyravex.Business.SelectionTool.Services;
    using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;

    internal static class TstStructureHelper
    {
        /// <summary>
        /// Holds the NetworkType values that the connection filters below compare against; "Mpi"
        /// nodes map to "Profibus", so Mpi has no entry of its own.
        /// </summary>
        public static IEnumerable<string> SupportedNetworkTypes = new List<string>
        {
            "Ethernet",
            "Profinet",
            "Profibus",
            "AsInterface"
        };

        private const string BlankString = " ";

        /// <summary>
        /// Only the first attribute named TypeIdentifier counts. The result is null when there is
        /// no such attribute or its value lacks the "OrderNumber:" prefix. The call throws
        /// AutomationMlException when the value is not a non-empty string.
        /// </summary>
        private static Article CreateArticleFromAttributeValues(IEnumerable<IAttribute> attributes)
        {
            foreach (var attribute in attributes)
            {
                if (attribute.Name != "TypeIdentifier")
                {
                    continue;
                }

                var mlfb = GetTstFormattedMlfb(attribute.Value as string);

                return string.IsNullOrEmpty(mlfb) ? null : SolutionFactory.CreateArticle(mlfb);
            }

            return null;
        }

        /// <summary>
        /// Drops one trailing character from the key on each recursion until some entry starts with
        /// it. For example, key "ABC12" with entries "ABC1X" and "ABD" yields "ABC1X" after one
        /// trim. An empty key ends the recursion with no results.
        /// </summary>
        public static IEnumerable<string> FilterMlfbs(string mlfb, IEnumerable<string> availableMlfbs)
        {
            if (string.IsNullOrEmpty(mlfb))
            {
                return Enumerable.Empty<string>();
            }
            // The source is turned into a list once, so each recursive call reuses the same list
            // and does not enumerate the source again.
            var availableList = availableMlfbs.ToList();
            if (!availableList.Any())
            {
                return Enumerable.Empty<string>();
            }

            var foundMlfbs = availableList.Where(allMlfb => allMlfb.StartsWith(mlfb)).Select(item => item).ToList();

            if (!foundMlfbs.Any())
            {
                foundMlfbs.AddRange(
                    FilterMlfbs(mlfb.Substring(0, mlfb.Length - 1), availableList));
            }

            return foundMlfbs;
        }

        public static string GetArticleMlfb(IDeviceItem deviceItem)
        {
            if (string.IsNullOrEmpty(deviceItem.TypeIdentifier))
            {
                return string.Empty;
            }

            return GetTstFormattedMlfb(deviceItem.TypeIdentifier);
        }

        public static IEnumerable<LogicalConnection> GetAsiConnections(ISolutionGraph solutionGraph)
        {
            return GetLogicalConnections(solutionGraph).Where(conn => conn.Network.NetworkType == "AsInterface");
        }

        private static IEnumerable<Connection> GetConnections(ISolutionGraph solutionGraph)
        {
            return solutionGraph.GetIdentifiableAssociations<Connection>();
        }

        /// <summary>
        /// Returns null for a null item or when no article can be built. Otherwise the article
        /// carries the item's ID as its AutomationML id property.
        /// </summary>
        public static Article GetDeviceItemArticle(this IDeviceItem deviceItem)
        {
            if (deviceItem == null)
            {
                return null;
            }

            var article = CreateArticleFromAttributeValues(deviceItem.Attributes.ToList());
            if (null != article)
            {
                AutomationMlStructureHelper.SetAutomationMlIdProperty(article, deviceItem.ID);
            }

            return article;
        }

        public static IEnumerable<ICommunicationInterface> GetDeviceItemInterfaces(this IDeviceItem deviceItem)
        {
            return deviceItem.Elements.OfType<ICommunicationInterface>();
        }

        public static IEnumerable<INode> GetDeviceItemNodes(IDeviceItem deviceItem)
        {
            return deviceItem.Elements.OfType<INode>();
        }

        /// <summary>
        /// Takes the first article in the Cpu or Interfacemodule group and returns the product type
        /// of its first device type. First throws if the service returns no device types for that
        /// article.
        /// </summary>
        public static string GetDeviceTypeOfCpuOrInterfacemodule(IProductService productService, IEnumerable<Article> articles)
        {
            var article = articles.FirstOrDefault(candidate => productService.IsMemberOfArticleGroup(candidate.Mlfb, "Cpu") || productService.IsMemberOfArticleGroup(candidate.Mlfb, "Interfacemodule"));

            return article == null ? null : productService.GetDeviceTypesForArticle(article.Mlfb).First().ProductType;
        }

        public static IEnumerable<LogicalConnection> GetEthernetConnections(ISolutionGraph solutionGraph)
        {
            return GetLogicalConnections(solutionGraph).Where(conn => conn.Network.NetworkType == "Ethernet");
        }

        private static IEnumerable<LogicalConnection> GetLogicalConnections(ISolutionGraph solutionGraph)
        {
            return solutionGraph.GetIdentifiableAssociations<LogicalConnection>();
        }

        /// <summary>
        /// Only the "Asi" type is changed. An address with no A or B gets an "A" suffix, so "5"
        /// becomes "5A" while "5B" stays the same. Null, empty and other types pass through
        /// unchanged.
        /// </summary>
        public static string GetNetworkAddress(string networkAddress, string type)
        {
            if (string.IsNullOrEmpty(networkAddress))
            {
                return networkAddress;
            }

            if (type != "Asi")
            {
                return networkAddress;
            }

            return networkAddress.Contains("A") || networkAddress.Contains("B") ? networkAddress : networkAddress + "A";
        }

        /// <summary>
        /// Maps node types to the names in SupportedNetworkTypes, with "Mpi" treated as Profibus.
        /// Unknown or empty types give null.
        /// </summary>
        public static string GetNetworkTypeFromNodeAttributes(INode node)
        {
            var type = node.Type;
            if (string.IsNullOrEmpty(type))
            {
                return null;
            }

            switch (type)
            {
                case "Ethernet":
                    return "Ethernet";
                case "Profibus":
                    return "Profibus";
                case "Mpi":
                    return "Profibus";
                case "Asi":
                    return "AsInterface";
            }
            return null;
        }

        /// <summary>
        /// Pads one-character positions with a leading zero: 3 gives "03" and 12 stays "12". The
        /// value -1 is already two characters long, so it stays "-1".
        /// </summary>
        public static string GetPreZeroFilledSlotName(int postion)
        {
            var rackPosition = postion.ToString();

            return rackPosition.Length == 1 ? $"0{rackPosition}" : rackPosition;
        }

        public static IEnumerable<LogicalConnection> GetProfibusConnections(ISolutionGraph solutionGraph)
        {
            return GetLogicalConnections(solutionGraph).Where(conn => conn.Network.NetworkType == "Profibus");
        }

        /// <summary>
        /// Unlike the other filters, this one reads plain Connection associations and selects them
        /// by ConnectionType "IoDevice", not by network type.
        /// </summary>
        public static IEnumerable<Connection> GetProfinetConnections(ISolutionGraph solutionGraph)
        {
            return GetConnections(solutionGraph).Where(conn => conn.ConnectionType == "IoDevice");
        }

        /// <summary>
        /// Throws on null or empty input and returns null when the "OrderNumber:" prefix is
        /// missing. Otherwise it removes every occurrence of the prefix and all spaces, so
        /// "OrderNumber:AB 12" gives "AB12".
        /// </summary>
        public static string GetTstFormattedMlfb(string mlfb)
        {
            if (string.IsNullOrEmpty(mlfb))
            {
                throw new AutomationMlException("Mlfb is empty or is not set.");
            }

            if (!mlfb.StartsWith("OrderNumber:"))
            {
                return null;
            }

            return mlfb.Replace("OrderNumber:", string.Empty).Replace(BlankString, string.Empty);
        }

        public static bool HasDeviceRacks(ISolutionGraph solutionGraph, Device device)
        {
            return DeviceHelper.GetRacks(solutionGraph, device, false).Any();
        }

        /// <summary>
        /// Only the first DeviceItemType attribute decides the result; an item without one is not a
        /// head module.
        /// </summary>
        public static bool IsHeadModule(IDeviceItem deviceItem)
        {
            foreach (var attribute in deviceItem.Attributes)
            {
                if (attribute.Name != "DeviceItemType")
                {
                    continue;
                }

                var itemType = attribute.Value?.ToString();
                return itemType == "HeadModule";
            }

            return false;
        }
    }
}

/*
 * Prepares devices and modules for an AsInterface network in the solution graph. Each device gets
 * a rack holding one slot named "1", modules get a slave-mode network interface, and the free
 * addresses on a network are listed. Rack and slot creation can be repeated safely, because slots
 * are only added to racks that have none. The address list starts from the addresses held by
 * interfaces already connected to the network, and product data for the interface's article
 * decides whether B addresses are offered.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;

namespace Cyravex.Business.SelectionTool.Specific.AsInterface
{
    public static class AsInterfaceHelper
    {
        /// <summary>
        /// Adds a rack with the fixed article number and a proposed order quantity of zero, then
        /// gives it its slot. The slot result is ignored, so the caller treats a new rack as a
        /// change in any case.
        /// </summary>
        private static void CreateNewRack(ISolutionGraph solutionGraph, Device device)
        {
            var rack = solutionGraph.CreateRack(device, "6ES5710-8MA11");
            rack.ProposedOrderQuantity = 0;
            CreateSlots(solutionGraph, rack);
        }

        /// <summary>
        /// Returns true when the graph changed. A missing rack is created with its slot; otherwise
        /// only racks without slots get one. The |= keeps the loop going over every rack: if the
        /// first rack has slots and the second is empty, the results are false then true, so the
        /// method returns true.
        /// </summary>
        public static bool CreateRackAndSlots(this ISolutionGraph solutionGraph, Device device)
        {
            var racks = solutionGraph.GetRacks(device).ToList();
            if (!racks.Any())
            {
                CreateNewRack(solutionGraph, device);
                return true;
            }

            var anySlotCreated = false;
            foreach (var rack in racks)
            {
                anySlotCreated |= CreateSlots(solutionGraph, rack);
            }
            return anySlotCreated;
        }

        /// <summary>
        /// Builds an interface named "ADDR" of type "AsInterface" in slave running mode and
        /// registers it and its ports on the module through ArticleHelper. It returns the same
        /// instance so the caller can set its address.
        /// </summary>
        public static NetworkInterface CreateSlaveNetworkInterface(this ISolutionGraph solutionGraph, Module module)
        {
            var asInterfacePort = new NetworkInterface("ADDR", "AsInterface", 0, false)
            {
                RunningMode = "Slave"
            };

            ArticleHelper.AddNetworkInterfaceAndPorts(solutionGraph, module, asInterfacePort, null);
            return asInterfacePort;
        }

        /// <summary>
        /// Yields exactly one slot name: the integer 1 formatted as "1".
        /// </summary>
        private static IEnumerable<string> CreateSlotNames()
        {
            yield return $"{1:d}";
        }

        /// <summary>
        /// The &amp;&amp; short-circuits, so the graph creates slots only for a rack without any,
        /// and the result is true only if at least one slot came back.
        /// </summary>
        private static bool CreateSlots(ISolutionGraph solutionGraph, Rack rack)
        {
            //slots only get created when there are not any slots present
            return !solutionGraph.GetSlots(rack).Any() && solutionGraph.CreateSlots(rack, CreateSlotNames()).Any();
        }

        /// <summary>
        /// Returns the free addresses as 1A to 31A, followed by 1B to 31B when the article allows B
        /// addresses. Any address held by a connected interface is skipped. With ignorOwnAddress
        /// set, the interface's own address counts as free.
        /// </summary>
        public static List<string> GetAddressSpace(ISolutionGraph solutionGraph, IProductService productService, NetworkInterface networkInterface, Model.Network.Network network, bool ignorOwnAddress = false)
        {
            //get addresses of network interfaces connected to network
            var takenAddresses =
                NetworkHelper.GetConnectedNetworkInterfaces(solutionGraph, network).ToList().Select(port => port.Address).ToList();

            if (ignorOwnAddress && !string.IsNullOrEmpty(networkInterface.Address))
            {
                // List.Remove drops only the first match, so if another interface holds the same
                // address it stays taken.
                takenAddresses.Remove(networkInterface.Address);
            }

            var possibleAddresses = new List<string>();
            for (var i = 1;
                i < 32;
                i++)
            {
                var checkAddressA = i.ToString(CultureInfo.InvariantCulture) +
                                    "A";
                if (!takenAddresses.Contains(checkAddressA))
                {
                    possibleAddresses.Add(checkAddressA);
                }
            }

            var article = ArticleHelper.GetArticle(solutionGraph, networkInterface);

            // Without an article no product data can be read, so only A addresses are returned.
            if (null == article)
            {
                return possibleAddresses;
            }
            //get network interfaces from productService
            var foundNetworkInterfacesWithNetworkPorts =
                productService.GetNetworkInterfacesWithNetworkPorts(article.Mlfb).Any(
                    art =>
                        art.Key.Name ==
                        networkInterface
                            .Name) &&
                productService.GetNetworkInterfaceProperties(article.Mlfb, networkInterface,
                    "AsInterface").Slaves == 62;
            
            var isAsInterfaceBAdressEnabled = productService.GetPropertyValueById(article.Mlfb, "CanAsInterfaceBAdress", false).AsBool();

            // B addresses are added when the product data lists this interface by name with 62
            // slaves, or when the article's CanAsInterfaceBAdress property is true.
            if (!foundNetworkInterfacesWithNetworkPorts && !isAsInterfaceBAdressEnabled)
            {
                return possibleAddresses;
            }

            // Appended after every A address, so all A entries come before all B entries.
            for (var n = 1;
                n < 32;
                n++)
            {
                var checkAddressB = n.ToString(CultureInfo.InvariantCulture) +
                                    "B";
                if (!takenAddresses.Contains(checkAddressB))
                {
                    possibleAddresses.Add(checkAddressB);
                }
            }

            return possibleAddresses;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.Units;

namespace Cyravex.Business.SelectionTool.Specific.IoLink
{
	/// <summary>
	/// Helper for the io-link specific parts of the sizer together with the IoLinkBl.
	/// Contains methods for specific kind of adding into the graph (e.g master etc), getting available address space from io-link master, get devices from master slot and slot index and so on.
	/// </summary>
	public static class IoLinkBusinessHelper
	{
		/// <summary>
		/// Port count assumed for a master whose catalogue entry has no IoLinkListCount value.
		/// </summary>
		private const int DefaultIoLinkListCount = 4;

		/// <summary>
		/// Create a tuple of the device connected by the give connection which holds the master port number in its properties.
		/// If no number is provided / device is not a valid target then this method returns null
		/// </summary>
		public static Tuple<Device, int> CreateDevicePort(Connection conn)
		{
			// The port number may be stored as any type, so it is parsed from its string form; a
			// missing or non-numeric value yields null instead of throwing.
			object value;
			conn.Properties.TryGetValue("IoLinkPortNumber", out value);
			if (value == null)
			{
				return null;
			}
			int number;
			if (!int.TryParse(value.ToString(), out number))
			{
				return null;
			}

			// The tuple's device is null when the target is not a Device, even though a valid port
			// number was found.
			return new Tuple<Device, int>(conn.Target as Device, number);
		}

		public static ValueWithUnit GetAddressSpace(IProductService productService, string mlfb)
		{
			// Only a reader has a certain address space.
			// All other io-link device has an address space of 1 bit.
			// Dual readers has the same address space as normal ones.
			if (!IsReader(productService, mlfb))
			{
				return 1.As(Unit.Bit);
			}

			// If nothing found - use 1 as default
			var productAddressSpace = productService.GetArticlePropertyValue(mlfb, "AdressSpace");
			return productAddressSpace.IsNull ? 1.As(Unit.Bit) : productAddressSpace;
		}

		/// <summary>
		/// Free address space is the master's maximum minus what the given devices use; with none
		/// connected, the full maximum is returned. Example: a maximum of 32 bits with one reader
		/// at 16 bits and two plain devices at 1 bit each leaves 14 bits.
		/// </summary>
		public static ValueWithUnit GetAvailableAddressSpace(IProductService productService, Article masterArticle, IEnumerable<string> otherConnectedMlfbs)
		{
			var masterApsMax = productService.GetArticlePropertyValue(masterArticle.Mlfb, "IoLinkAddressSpaceMax");
			// DefaultIfEmpty keeps Sum working on an empty list and keeps the unit in bits.
			var usedApsForOtherConnections = otherConnectedMlfbs.Select(mlfb => GetAddressSpace(productService, mlfb)).DefaultIfEmpty(0.As(Unit.Bit)).Sum();

			return masterApsMax - usedApsForOtherConnections;
		}

		public static int GetCurrentMasterPositionInRack(Rack rack, Article master, ISolutionGraph solutionGraph, IProductService productService)
		{
			// Masters are counted in plug order up to the given one, so the position is 1-based.
			// If the master is not in the rack, the result is the number of masters plus one.
			return RackHelper.GetPluggedModules(solutionGraph, rack)
				.Where(module => productService.IsMemberOfArticleGroup(module.Mlfb, "IoLinkMaster")).ToList()
					.TakeWhile(masterModule => master != masterModule)
					.Count() + 1;
		}

		/// <summary>
		/// Return the device which was connected to the given port.
		/// Return null if no device was found.
		/// </summary>
		public static Tuple<Device, int> GetDevicePort(int port, IEnumerable<Tuple<Device, int>> devicesPorts)
		{
			return devicesPorts?.FirstOrDefault(item => item.Item2 == port);
		}

		public static int GetMaxReadersCount(IProductService productService, ISolutionGraph graph, Article communicationModule)
		{
			var identConnections = graph.GetDirectIncomingConnections(communicationModule, conn => conn.ConnectionType == "IdentCommunication");

			var maxReaderCountData = productService.GetArticlePropertyValue(communicationModule.Mlfb, "MaxReaderCount");

			// As soon as one connected reader belongs to the RF600 group, the RF600 limit applies
			// to the whole module. A missing value in either case defaults to one reader.
			if (!identConnections.Any(connection => IsReaderRf600(productService, graph, (Device) connection.Source)))
			{
				return maxReaderCountData.IsNull
					? 1
					: maxReaderCountData
						.AsInt();
			}

			var maxReaderCountRf600Data = productService.GetArticlePropertyValue(communicationModule.Mlfb, "MaxReaderCountRf600");
				
			return maxReaderCountRf600Data.IsNull
				? 1 
				: maxReaderCountRf600Data.AsInt();
		}

		public static int GetConnectedReadersCount(IProductService productService, ISolutionGraph graph, Article communicationModule)
		{
			var identConnections = graph.GetDirectIncomingConnections(communicationModule, conn => conn.ConnectionType == "IdentCommunication");
			// A source that is not a Device makes the cast throw.
			return identConnections.Count(connection => IsReader(productService, graph, (Device) connection.Source));
		}

		/// <summary>
		/// Return a list of modules which are plugged in the slots of a rack in the device.
		/// </summary>
		public static List<Module> GetModulesInSlots(Device device, ISolutionGraph solutionGraph)
		{
			// A device without racks falls back to its modules that still have a free IoLink
			// interface.
			var racks = solutionGraph.GetRacks(device).ToList();
			if (!racks.Any())
			{
				return solutionGraph.GetModules(device)
				                    .Where(module => NetworkHelper.GetNetworkInterfaces(solutionGraph, module).Where(net => !NetworkHelper.IsConnected(solutionGraph, net))
				                                                  .Any(net => net.NetworkType == "IoLink"))
				                    .ToList();
			}

			// take the first rack in that device because we currently only support one rack in a device.
			var slaveRack = racks.FirstOrDefault();
			// Empty slots give null entries, so the list keeps one entry per slot in slot order.
			return RackHelper.GetSlots(solutionGraph, slaveRack).Select(item => SlotHelper.GetModule(solutionGraph, item)).ToList();
		}

		/// <summary>
		/// Readers reach the master over incoming IdentCommunication connections and plain devices
		/// over IoLinkDevice connections; both are counted against the master's maximum.
		/// </summary>
		public static ValueWithUnit GetAvailableAddressSpace(IProductService productService, ISolutionGraph graph, Article masterArticle)
		{
			var incomingConnections = graph.GetDirectIncomingConnections(masterArticle, c => c.ConnectionType == "IdentCommunication");
			var outgoingConnections = ConnectionHelper.GetConnections(graph, masterArticle, identifiableIsTarget: false, predicate: c => c.ConnectionType == "IoLinkDevice");
			var connectedModules = incomingConnections.Select(c => c.Source).Concat(outgoingConnections.Select(c => c.Target)).OfType<Device>().SelectMany(d => IoLinkBusinessHelper.GetModulesForAddressSpace(productService, graph, d));

			var masterApsMax = productService.GetArticlePropertyValue(masterArticle.Mlfb, "IoLinkAddressSpaceMax");
			var usedApsForOtherConnections = connectedModules.Select(m => GetAddressSpace(productService, m.Mlfb)).DefaultIfEmpty(0.As(Unit.Bit)).Sum();

			return masterApsMax - usedApsForOtherConnections;
		}

		/// <summary>
		/// A device that has a reader counts only that reader, so its other modules don't use
		/// address space. Without a reader, every module plugged in its racks is counted.
		/// </summary>
		private static IEnumerable<Article> GetModulesForAddressSpace(IProductService productService, ISolutionGraph graph, Device device)
		{
			// First we look if there is a reader module which is member of the Reader group.
			var readerModule = graph.GetArticles<Article>(device).FirstOrDefault(a => productService.IsMemberOfArticleGroup(a.Mlfb, "Reader"));
			if (null != readerModule)
			{
				return readerModule.Yield();
			}

			return graph.GetModulesPluggedInRacks(device);
		}

		public static int GetPortCount(IProductService productService, string masterMlfb)
		{
			return productService.GetArticlePropertyValue(masterMlfb, "IoLinkListCount")
				.ReplaceNullValue(DefaultIoLinkListCount)
				.AsInt();
		}

		/// <summary>
		/// Returns the possible slot count for multiple slot masters.
		/// If no information is present use 1.
		/// </summary>
		public static int GetPossibleSlotCount(string mlfb, IProductService productService)
		{
			// A master with N additional ports takes N + 1 slots.
			var additionalMult = productService.GetArticlePropertyValue(mlfb, "IoLinkAdditionalPortCount");
			if (additionalMult == null)
			{
				return 1;
			}

			return additionalMult.AsInt() + 1;
		}

		/// <summary>
		/// Returns wether the mlfb is a sort of Io Link reader
		/// </summary>
		public static bool IsReader(IProductService productService, string mlfb)
		{
			return productService.IsMemberOfArticleGroup(mlfb, "Reader");
		}

		/// <summary>
		/// Returns wether the device contains an Io Link reader
		/// </summary>
		private static bool IsReader(IProductService productService, ISolutionGraph graph, Device device)
		{
			return graph.GetArticles<Article>(device).Any(a => productService.IsMemberOfArticleGroup(a.Mlfb, "Reader"));
		}

		/// <summary>
		/// Returns wether the device contains an Io Link reader, which contains RF600 chips
		/// </summary>
		private static bool IsReaderRf600(IProductService productService, ISolutionGraph graph, Device device)
		{
			// Only articles placed directly in the device are checked here, while the plain reader
			// check looks at all of the device's articles.
			return DeviceHelper.GetArticlesDirectlyInDevice<Article>(graph, device, true).Any(article => IsReaderRf600(productService, article.Mlfb));
		}

		/// <summary>
		/// Returns wether the mlfb is a Io Link reader, which contains RF600 chips
		/// </summary>
		private static bool IsReaderRf600(IProductService productService, string mlfb)
		{
			return productService.IsMemberOfArticleGroup(mlfb, "ReaderRf600");
		}
	}
}

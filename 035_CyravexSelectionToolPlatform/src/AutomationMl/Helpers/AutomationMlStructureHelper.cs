/*
 * Converts an AutomationML project model into selection-tool objects and reads and writes the
 * AutomationML identifiers kept as string properties on graph elements. Projects become a
 * Solution, subnets become Network objects, and device items become Article objects built from
 * their "OrderNumber:" type identifiers. Each created object is tagged with its source ID through
 * SetAutomationMlIdProperty so it can be linked back to the AutomationML element. Device types
 * come from the device's own type identifier via AutomationMlMappings, or from the articles under
 * a device, using IProductService group membership and device-type lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.SelectionTool.Platform.AutomationMl.Model;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Schema.AutomationMl;
using AutomationMlDevice = Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl.Device;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Helpers
{
	/// <summary>
	/// Stateless static helper; several members are extension methods on IGraphElement, CAEXFile,
	/// IDevice and model nodes.
	/// </summary>
	internal static class AutomationMlStructureHelper
	{
		/// <summary>
		/// Inserted into an Mlfb by GetOrderNumberFormattedMlfb and removed everywhere by
		/// GetTstFormattedMlfb.
		/// </summary>
		public const string BlankString = " ";

		/// <summary>
		/// Index passed to string.Insert, so "1234567" becomes "1234 567"; an Mlfb shorter than
		/// four characters makes Insert throw ArgumentOutOfRangeException.
		/// </summary>
		private const int MlfbBlankInsertPosition = 4;

		private const string GsdDeviceTypeIdentifier = "GSD:";

		/// <summary>
		/// Slave Mlfbs with this prefix keep their full network address in
		/// GetAsiSlaveNetworkAddress.
		/// </summary>
		private const string StartMlfbForExtendedAsiAddressRange = "3RK2";

		/// <summary>
		/// Depth-first pre-order: a parent's article is added before its children's, and an item
		/// that yields no article is skipped while its children are still visited.
		/// </summary>
		private static void AddDeviceItemArticlesRecursive(ICollection<Article> articles, IEnumerable<IDeviceItem> deviceItems)
		{
			foreach (var deviceItem in deviceItems)
			{
				var article = CreateArticleFromDeviceItem(deviceItem);
				if (null != article)
				{
					articles.Add(article);
				}

				var subDeviceItems = deviceItem.Elements.OfType<IDeviceItem>();
				AddDeviceItemArticlesRecursive(articles, subDeviceItems);
			}
		}

		/// <summary>
		/// Returns null when TypeIdentifier is empty or lacks the "OrderNumber:" prefix, e.g.
		/// "OrderNumber:ABCD EFG" gives article "ABCDEFG"; tagging then throws if the item's ID is
		/// null or empty.
		/// </summary>
		private static Article CreateArticleFromDeviceItem(IDeviceItem deviceItem)
		{
			var orderNumber = deviceItem.TypeIdentifier;
			if (string.IsNullOrEmpty(orderNumber))
			{
				return null;
			}

			var tstFormattedOrderNumber = GetTstFormattedMlfb(orderNumber);
			if (string.IsNullOrEmpty(tstFormattedOrderNumber))
			{
				return null;
			}

			var article = SolutionFactory.CreateArticle(tstFormattedOrderNumber);
			SetAutomationMlIdProperty(article, deviceItem.ID);

			return article;
		}

		/// <summary>
		/// The exception message is "article", not a parameter name; the value is the product
		/// catalogue's "AmlTypeIdentifier" property for the article's Mlfb.
		/// </summary>
		public static string GetAmlArticleTypeIdentifier(Article article, IProductService productService)
		{
			if (null == article)
			{
				throw new ArgumentException("article");
			}

			return productService.GetArticlePropertyValue(article.Mlfb, "AmlTypeIdentifier")
							.AsDisplayValue(null, false);
		}

		/// <summary>
		/// The id is looked up as an article number in the product catalogue.
		/// </summary>
		public static string GetAmlDeviceTypeIdentifier(string id, IProductService productService)
		{
			if (string.IsNullOrEmpty(id))
			{
				throw new ArgumentException("id");
			}

			return productService.GetArticlePropertyValue(id, "AmlDeviceTypeIdentifier")
				.AsDisplayValue(null, false);
		}

		public static string GetAmlRackTypeIdentifier(string id, IProductService productService)
		{
			if (string.IsNullOrEmpty(id))
			{
				throw new ArgumentException("id");
			}

			return productService.GetArticlePropertyValue(id, "AmlRackTypeIdentifier")
				.AsDisplayValue(null, false);
		}

		/// <summary>
		/// Slaves whose Mlfb starts with the extended-range prefix keep the address unchanged; for
		/// any other slave the last character is dropped, e.g. "7A" becomes "7" and a one-character
		/// address becomes an empty string.
		/// </summary>
		public static string GetAsiSlaveNetworkAddress(string slaveMlfb, string networkAddress)
		{
			if (string.IsNullOrEmpty(networkAddress))
			{
				return null;
			}

			if (string.IsNullOrEmpty(slaveMlfb))
			{
				return null;
			}

			if (slaveMlfb.StartsWith(StartMlfbForExtendedAsiAddressRange))
			{
				return networkAddress;
			}

			var asAddress = networkAddress.Remove(networkAddress.Length - 1);
			return asAddress;
		}

		/// <summary>
		/// Throws on a null device, and returns null when the type identifier is empty or
		/// GetTstFormattedDeviceType finds no mapping.
		/// </summary>
		public static string GetAutomationDeviceType(IDevice automationDevice)
		{
			if (automationDevice == null)
			{
				throw new AutomationMlException("Device is not set for getting devicetype.");
			}

			var deviceTypeIdentifier = automationDevice.TypeIdentifier;
			if (string.IsNullOrEmpty(deviceTypeIdentifier))
			{
				return null;
			}

			var tstFormattedDeviceTypeIdentifier = GetTstFormattedDeviceType(deviceTypeIdentifier);
			return tstFormattedDeviceTypeIdentifier;
		}

		/// <summary>
		/// Unlike the other getters this reads through Properties.GetKeyValue; a non-string value
		/// yields null because of the as cast.
		/// </summary>
		public static string GetAutomationMlCommunicationInterfaceProperty(IGraphElement element)
		{
			if (null == element)
			{
				throw new ArgumentNullException("element");
			}

			return
				element.Properties.GetKeyValue("AutomationMlCommunicationInterfaceId")
					as string;
		}

		public static string GetAutomationMlGsdDeviceTypeIdentifierProperty(IGraphElement element)
		{
			if (null == element)
			{
				throw new ArgumentNullException("element");
			}

			return
				element.GetProperty("AutomationMlGsdDeviceTypeIdentifier") as
					string;
		}

		public static string GetAutomationMlGsdHeadModuleIdentifierProperty(IGraphElement element)
		{
			if (null == element)
			{
				throw new ArgumentNullException("element");
			}

			return
				element.GetProperty("AutomationMlGsdHeadModuleIdentifier") as
					string;
		}

		public static string GetAutomationMlGsdRackTypeIdentifierProperty(IGraphElement element)
		{
			if (null == element)
			{
				throw new ArgumentNullException("element");
			}

			return
				element.GetProperty("AutomationMlGsdRackTypeIdentifier") as
					string;
		}

		/// <summary>
		/// Reads the key written by SetAutomationMlIdProperty.
		/// </summary>
		public static string GetAutomationMlIdProperty(this IGraphElement element)
		{
			if (null == element)
			{
				throw new ArgumentNullException("element");
			}

			return element.GetProperty("AutomationMlId") as string;
		}

		public static string GetAutomationMlIoSystemIdProperty(IGraphElement element)
		{
			if (null == element)
			{
				throw new ArgumentNullException("element");
			}

			return element.GetProperty("AutomationMlIoSystemId") as string;
		}

		/// <summary>
		/// Searches every instance hierarchy depth-first and returns the Device elements in
		/// document order.
		/// </summary>
		public static IEnumerable<AutomationMlDevice> GetDevices(this CAEXFile caexFile)
		{
			var list = new List<AutomationMlDevice>();

			foreach (var instanceHierarchy in caexFile.InstanceHierarchy)
			{
				if (null != instanceHierarchy.InternalElement)
				{
					GetDevicesRecursive(instanceHierarchy.InternalElement, list);
				}
			}

			return list;
		}

		/// <summary>
		/// Devices found at a level are collected but not descended into; only non-device elements
		/// are searched further, so devices nested inside a device are not returned.
		/// </summary>
		private static void GetDevicesRecursive(InternalElementType[] internalElementList,
			List<AutomationMlDevice> deviceList)
		{
			var internalDeviceList = internalElementList.OfType<AutomationMlDevice>().ToList();
			deviceList.AddRange(internalDeviceList);

			foreach (var internalElement in internalElementList.Except(internalDeviceList))
			{
				if (null != internalElement.InternalElement)
				{
					GetDevicesRecursive(internalElement.InternalElement, deviceList);
				}
			}
		}

		public static string GetAutomationMlNodeIdProperty(IGraphElement element)
		{
			if (null == element)
			{
				throw new ArgumentNullException("element");
			}

			return element.GetProperty("AutomationMlNodeId") as string;
		}

		public static string GetAutomationMlPortIdProperty(IGraphElement element)
		{
			if (null == element)
			{
				throw new ArgumentNullException("element");
			}

			return element.GetProperty("AutomationMlPortId") as string;
		}

		/// <summary>
		/// Uses only the first article from GetDeviceItemArticles, whose order puts a top-level
		/// item's sub-item articles before the item's own; First throws if the catalogue has no
		/// device type for it.
		/// </summary>
		public static string GetCorrectEt200EcoDeviceTypeByArticles(IProductService productService,
			IDevice automationDevice)
		{
			var firstArticle = GetDeviceItemArticles(productService, automationDevice).FirstOrDefault();
			if (null == firstArticle)
			{
				return null;
			}

			return GetFirstDeviceTypeForArticle(productService, firstArticle);
		}

		/// <summary>
		/// Any Interfacemodule article among the items selects "ET200_MP"; a device with no
		/// articles falls back to "S7_1500".
		/// </summary>
		public static string GetCorrectS71500DeviceTypeByArticles(IProductService productService,
			IDevice automationDevice)
		{
			var hasCommunicationSlaves =
				GetDeviceItemArticles(productService, automationDevice)
					.Any(a => productService.IsMemberOfArticleGroup(a.Mlfb, "Interfacemodule"));
			return hasCommunicationSlaves ? "ET200_MP" : "S7_1500";
		}

		public static string GetCorrectS7300DeviceTypeByArticles(IProductService productService, IDevice automationDevice)
		{
			var hasCommunicationSlaves =
				GetDeviceItemArticles(productService, automationDevice)
					.Any(a => productService.IsMemberOfArticleGroup(a.Mlfb, "Interfacemodule"));
			return hasCommunicationSlaves ? "ET200_M" : "S7_300";
		}

		public static string GetCorrectScalanceX200DeviceTypeByArticles(IProductService productService, IDevice automationDevice)
		{
			var firstArticle = GetDeviceItemArticles(productService, automationDevice).FirstOrDefault();
			if (null == firstArticle)
			{
				return null;
			}

			return GetFirstDeviceTypeForArticle(productService, firstArticle);
		}

		/// <summary>
		/// Only IDeviceItem children of the device are used; other element kinds are ignored.
		/// </summary>
		public static IEnumerable<Article> GetDeviceItemArticles(IProductService productService,
																 IDevice automationDevice)
		{
			var deviceItems = automationDevice.Elements.OfType<IDeviceItem>();
			return GetDeviceItemArticles(productService, deviceItems);
		}

		/// <summary>
		/// For each top-level item, all descendant articles are added first and then the item's
		/// own, while deeper levels put a parent before its children. Example: A with child B with
		/// child C gives B, C, A.
		/// </summary>
		public static IEnumerable<Article> GetDeviceItemArticles(IProductService productService,
																 IEnumerable<IDeviceItem> deviceItems)
		{
			var articles = new List<Article>();

			foreach (var deviceItem in deviceItems)
			{
				//Look for sub devices, which are sub modules
				if (deviceItem.Elements.OfType<IDeviceItem>().Any())
				{
					var subDeviceItems = deviceItem.Elements.OfType<IDeviceItem>();
					AddDeviceItemArticlesRecursive(articles, subDeviceItems);
				}

				var article = CreateArticleFromDeviceItem(deviceItem);
				if (null != article)
				{
					articles.Add(article);
				}
			}

			return articles;
		}

		/// <summary>
		/// Flattens in pre-order: each item is followed by all of its descendants, so A(B(C)), D
		/// yields A, B, C, D.
		/// </summary>
		public static IEnumerable<IDeviceItem> GetDeviceItems(this IDevice automationDevice)
		{
			var deviceItems = new List<IDeviceItem>();

			var deviceElements = automationDevice.Elements.OfType<IDeviceItem>().ToList();
			foreach (var deviceItem in deviceElements)
			{
				deviceItems.Add(deviceItem);

				if (deviceItem.Elements.OfType<IDeviceItem>().Any())
				{
					deviceItems.AddRange(GetDeviceItemsRecursive(deviceItem));
				}
			}

			return deviceItems;
		}

		/// <summary>
		/// Returns the descendants of deviceItem, not the item itself, in the same pre-order as
		/// GetDeviceItems.
		/// </summary>
		private static IEnumerable<IDeviceItem> GetDeviceItemsRecursive(IDeviceItem deviceItem)
		{
			var deviceItems = new List<IDeviceItem>();

			var deviceElements = deviceItem.Elements.OfType<IDeviceItem>().ToList();
			foreach (var element in deviceElements)
			{
				deviceItems.Add(element);

				if (element.Elements.OfType<IDeviceItem>().Any())
				{
					deviceItems.AddRange(GetDeviceItemsRecursive(element));
				}
			}

			return deviceItems;
		}

		/// <summary>
		/// Only direct children are returned; devices inside folders are reached through
		/// GetDeviceUserFolders and GetDevices(IDeviceUserFolder).
		/// </summary>
		public static IEnumerable<IDevice> GetDevices(IAutomationProject automationProject)
		{
			return automationProject.Elements.OfType<IDevice>();
		}

		public static IEnumerable<IDevice> GetDevices(IDeviceUserFolder deviceUserFolder)
		{
			return deviceUserFolder.Elements.OfType<IDevice>();
		}

		/// <summary>
		/// Picks the first article, in enumeration order, that is in the Cpu or Interfacemodule
		/// group, and returns the first device type listed for it; First throws if that list is
		/// empty.
		/// </summary>
		public static string GetDeviceTypeOfCpuOrInterfacemodule(IProductService productService,
			IEnumerable<Article> articles)
		{
			var cpuModuleArticle = articles.FirstOrDefault(article =>
				   productService.IsMemberOfArticleGroup(article.Mlfb, "Cpu")
					   || productService.IsMemberOfArticleGroup(article.Mlfb, "Interfacemodule"));

			if (null != cpuModuleArticle)
			{
				return productService.GetDeviceTypesForArticle(cpuModuleArticle.Mlfb).First().ProductType;
			}

			return null;
		}

		public static IEnumerable<IDeviceUserFolder> GetDeviceUserFolders(IAutomationProject automationProject)
		{
			return automationProject.Elements.OfType<IDeviceUserFolder>();
		}

		private static string GetFirstDeviceTypeForArticle(IProductService productService, Article article)
		{
			return productService.GetDeviceTypesForArticle(article.Mlfb).First().ProductType;
		}

		/// <summary>
		/// Lazy iterator: networks are created only as the result is enumerated, and each
		/// enumeration creates new Network objects. "Asi" maps to "AsInterface", "Mpi" to
		/// "Profibus", and any other type is passed unchanged; an empty subnet ID throws during
		/// enumeration.
		/// </summary>
		public static IEnumerable<Network> GetNetworks(IEnumerable<ISubnet> subnets)
		{
			foreach (var subnet in subnets)
			{
				var typeValue = subnet.Type;
				var networkType = typeValue;

				switch (typeValue)
				{
					case "Asi":
						networkType = "AsInterface";
						break;

					case "Mpi":
						networkType = "Profibus";
						break;
				}

				var network = SolutionFactory.CreateNetwork(networkType);

				network.Name = subnet.Name;
				network.NetworkingVisibility = true;
				SetAutomationMlIdProperty(network, subnet.ID);

				yield return network;
			}
		}

		/// <summary>
		/// Adds a blank after the fourth character, e.g. "1234567" becomes "1234 567".
		/// </summary>
		public static string GetOrderNumber(string mlfb)
		{
			if (string.IsNullOrEmpty(mlfb))
			{
				throw new AutomationMlException("Ordernumber is empty or is not set.");
			}

			var orderNumber = GetOrderNumberFormattedMlfb(mlfb);
			return orderNumber;
		}

		private static string GetOrderNumberFormattedMlfb(string mlfb)
		{
			return mlfb.Insert(MlfbBlankInsertPosition, BlankString);
		}

		/// <summary>
		/// The solution takes the project's name, and an empty project ID throws
		/// ArgumentNullException.
		/// </summary>
		public static Solution GetSolution(IAutomationProject automationProject)
		{
			var solution = SolutionFactory.CreateSolution(automationProject.Name);
			SetAutomationMlIdProperty(solution, automationProject.ID);

			return solution;
		}

		/// <summary>
		/// Returns only the folder's direct subfolders; deeper levels need repeated calls.
		/// </summary>
		public static IEnumerable<IDeviceUserFolder> GetSubDeviceUserFolders(IDeviceUserFolder deviceUserFolder)
		{
			return deviceUserFolder.Elements.OfType<IDeviceUserFolder>();
		}

		public static IEnumerable<ISubnet> GetSubnets(IAutomationProject automationProject)
		{
			return automationProject.Elements.OfType<ISubnet>();
		}

		/// <summary>
		/// Returns the value of the first attribute named "Type", or null when there is none or its
		/// value is not a string.
		/// </summary>
		public static string GetSubnetTypeFromNodeAttributes(Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract.INode node)
		{
			var attribute = node.Attributes.FirstOrDefault(attr => attr.Name == "Type");

			var subnetType = attribute?.Value as string;
			return subnetType;
		}

		/// <summary>
		/// Two forms are accepted: "System:Device.X" looks up the DeviceTypes entry whose Value
		/// equals "X" exactly, and a value containing "//Device" looks up the first IpcImportTypes
		/// entry whose Value occurs in the whole string. If both apply, the "System:Device." form
		/// wins; anything else returns null.
		/// </summary>
		private static string GetTstFormattedDeviceType(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				throw new AutomationMlException("Mlfb is empty or is not set.");
			}

			var isOrderNumber = value.StartsWith("System:Device.");
			var isIpc = value.Contains("//Device");

			if (!isOrderNumber && !isIpc)
			{
				return null;
			}

			var shortDeviceType = isOrderNumber ? value.Replace("System:Device.", string.Empty) : value;

			var retval = isOrderNumber
				? AutomationMlMappings.DeviceTypes.FirstOrDefault(dev => dev.Value == shortDeviceType)
				: AutomationMlMappings.IpcImportTypes.FirstOrDefault(ipc => shortDeviceType.Contains(ipc.Value));

			return retval.Key;
		}

		/// <summary>
		/// Removes every "OrderNumber:" and every blank, so "OrderNumber:ABCD EFG" gives "ABCDEFG";
		/// empty input throws and input without the prefix returns null.
		/// </summary>
		public static string GetTstFormattedMlfb(string orderNumber)
		{
			if (string.IsNullOrEmpty(orderNumber))
			{
				throw new AutomationMlException("Mlfb is empty or is not set.");
			}

			if (!orderNumber.StartsWith("OrderNumber:"))
			{
				return null;
			}

			return orderNumber.Replace("OrderNumber:", "").Replace(AutomationMlStructureHelper.BlankString, "");
		}

		/// <summary>
		/// The article is wrapped as a one-element sequence so the group filter can be reused for a
		/// single article.
		/// </summary>
		public static bool IsCpuModule(IProductService productService, Article article)
		{
			// yield returned empty => no cpu article found else ...
			var isCpu = SolutionProductHelper
							.GetArticlesByArticleGroup(productService, article.Yield(), "Cpu")
							.Any();
			return isCpu;
		}

		public static bool IsGsdDevice(IDevice automationDevice)
		{
			var typeIdentifier = automationDevice.TypeIdentifier;
			if (string.IsNullOrEmpty(typeIdentifier))
			{
				return false;
			}

			return typeIdentifier.StartsWith(GsdDeviceTypeIdentifier);
		}

		/// <summary>
		/// Both group lookups always run; the result is true if the article is in either the
		/// Interfacemodule or the Cpu group.
		/// </summary>
		public static bool IsHeadModule(IProductService productService, Article article)
		{
			var isImModule = IsImModule(productService, article);
			var isCpu = IsCpuModule(productService, article);

			return (isImModule || isCpu);
		}

		public static bool IsImModule(IProductService productService, Article article)
		{
			// yield returned empty => no interface module article found else ...
			var isIm = SolutionProductHelper
							.GetArticlesByArticleGroup(productService, article.Yield(), "Interfacemodule")
							.Any();
			return isIm;
		}

		/// <summary>
		/// The setters below write without checking for null or empty values, unlike
		/// SetAutomationMlIdProperty.
		/// </summary>
		public static void SetAutomationMlCommunicationInterfaceIdProperty(this NetworkInterface networkInterface, string guid)
		{
			networkInterface.SetProperty("AutomationMlCommunicationInterfaceId", guid, true);
		}

		public static void SetAutomationMlGsdDeviceTypeIdentifierProperty(this Cyravex.Business.SelectionTool.Model.Device device, string guid)
		{
			device.SetProperty("AutomationMlGsdDeviceTypeIdentifier", guid, true);
		}

		public static void SetAutomationMlGsdHeadModuleIdentifierProperty(this Identifiable identifiable, string guid)
		{
			identifiable.SetProperty("AutomationMlGsdHeadModuleIdentifier", guid, true);
		}

		public static void SetAutomationMlGsdRackTypeIdentifierProperty(this Identifiable identifiable, string guid)
		{
			identifiable.SetProperty("AutomationMlGsdRackTypeIdentifier", guid, true);
		}

		/// <summary>
		/// Both a null and an empty guid throw ArgumentNullException, so every caller that tags a
		/// created object requires a non-empty source ID.
		/// </summary>
		public static void SetAutomationMlIdProperty(this Cyravex.Graph.INode node, string guid)
		{
			if (null == node)
			{
				throw new ArgumentNullException("node");
			}

			if (string.IsNullOrEmpty(guid))
			{
				throw new ArgumentNullException("guid");
			}

			node.Properties.SetKeyValue("AutomationMlId", guid);
		}

		public static void SetAutomationMlPortIdProperty(Port port, string guid)
		{
			port.SetProperty("AutomationMlPortId", guid, true);
		}
	}
}

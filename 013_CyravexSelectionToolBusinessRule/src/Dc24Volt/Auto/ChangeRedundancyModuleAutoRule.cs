/*
 * Keeps the redundant DC 24 V power-supply setup of each power-supply device in step with the
 * redundancy-module info that Dc24VoltNetworkHelper reports for it. When runs only after
 * UpdatePsPropertiesAutoRule is done and collects changed networks and device graphs as
 * constraints. Then walks those results and finds each affected power supply, including supplies
 * reached through the DC 24 V networks of other devices, and passes each one once to
 * UpdatePowerSupply. With the auto-redundancy property set, UpdatePowerSupply adds or removes a
 * second supply and one or two redundancy modules and rewires them through Dc24VoltRedundancy
 * networks; without it, those extra articles are removed. The device property
 * LastRedundanyModuleCountFromAutoRule records the module quantity last set by the rule, so later
 * runs can tell whether they may overwrite the module's order data.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.ServiceLocation;
using Cyravex.Business.SelectionTool.Services;
using NetworkHelper = Cyravex.Business.SelectionTool.Model.Network.NetworkHelper;

namespace Cyravex.SelectionTool.Business.Rules.Dc24Volt.Auto
{
	/// <summary>
	/// Rule for power-supply devices with redundancy modules; ordering depends on IsDone/MarkAsDone
	/// with the other auto rules.
	/// </summary>
	public class ChangeRedundancyModuleAutoRule : BaseDeviceAutoRule
	{
		/// <summary>
		/// Text key, not a display name: GetNewNetworkName resolves it through TextProvider and
		/// appends a counter.
		/// </summary>
		private const string NetworkName = "NetworkViewer.Dc24Volt.Redundance.RedundancyNetwork";

		/// <summary>
		/// Creates an accessory from the Mlfb, takes IsOrder from the owning device, sets the
		/// proposed quantity, adds it to the device in the graph and gives it the interfaces and
		/// ports the product service knows for it.
		/// </summary>
		private Accessory AddAccessoryToDevice(string mlfb, Device device, int count, ISolutionGraph solutionGraph)
		{
			Accessory result = SolutionFactory.CreateAccessory(mlfb);
			result.IsOrder = device.IsOrder;
			result.ProposedOrderQuantity = count;

			DeviceHelper.AddArticle(solutionGraph, device, result);
			SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(result, solutionGraph, ProductService);

			return result;
		}

		/// <summary>
		/// Same steps as AddAccessoryToDevice but creates a Module; the auto path uses it to add
		/// the second power supply with the first supply's Mlfb.
		/// </summary>
		private Module AddModuleToDevice(string mlfb, Device device, int count, ISolutionGraph solutionGraph)
		{
			Module result = SolutionFactory.CreateModule(mlfb);
			result.IsOrder = device.IsOrder;
			result.ProposedOrderQuantity = count;

			DeviceHelper.AddArticle(solutionGraph, device, result);
			SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(result, solutionGraph, ProductService);

			return result;

		}

		/// <summary>
		/// Adds one redundancy module with quantity 1 and stores its slot (0 or 1) in
		/// SitopRedundanceModuleIndex, which UpdatePowerSupply later reads back as the string "1"
		/// to find the blocked module.
		/// </summary>
		private Article AddRedundancyModule(Device powerSupplyDevice, string mlfb, int index)
		{
			Accessory result = AddAccessoryToDevice(mlfb, powerSupplyDevice, 1, SolutionGraph);
			result.SetProperty("SitopRedundanceModuleIndex", index, true);

			IDc24VoltCalculationService calculationService = ServiceLocator.Current.GetInstance<CalculationServiceLocator>().GetDc24VoltCalculationService(ProductService);

			// Die Redundanzmodule haben im Normalfall keine Netzwerkanschlüsse (DC 24V)
			// Deshalb müssen hier welche erzeugt werden
			calculationService.CreateAndGetNetworkInterface(SolutionGraph, result, "Dc24VoltRedundancy");
			// Three interfaces are created in this order, two redundancy and one power supply;
			// UpdatePowerSupply skips any redundancy module that does not have exactly three
			// interfaces.
			calculationService.CreateAndGetNetworkInterface(SolutionGraph, result, "Dc24VoltPowerSupply");
			calculationService.CreateAndGetNetworkInterface(SolutionGraph, result, "Dc24VoltRedundancy");

			// Records a count of 1 for the rule; the caller UpdatePowerSupplyWithAutoRedundancy
			// removes this property again after adding its modules.
			powerSupplyDevice.SetProperty("LastRedundanyModuleCountFromAutoRule", IntToString(1), true);

			return result;
		}

		/// <summary>
		/// Moves a network from one interface to another: the first interface is disconnected and
		/// the second is joined to the same network. Does nothing if the first interface is null or
		/// is on no network.
		/// </summary>
		private static void ChangeNetworkConnection(NetworkInterface connectedNetworkInterface, NetworkInterface networkInterfaceToConnect, ISolutionGraph solutionGraph)
		{
			if (connectedNetworkInterface == null)
			{
				return;
			}

			Network network = NetworkHelper.GetNetwork(solutionGraph, connectedNetworkInterface);

			if (network == null)
			{
				return;
			}

			NetworkHelper.Disconnect(solutionGraph, connectedNetworkInterface);
			NetworkHelper.Connect(solutionGraph, networkInterfaceToConnect, network);
		}

		/// <summary>
		/// The flag flips both choices: true takes the supply's first interface and the module's
		/// last redundancy interface; false takes the supply's last interface and the module's
		/// first redundancy interface. The supply's network is moved to the module interface, then
		/// a redundancy network is ensured between them.
		/// </summary>
		private void ConnectPowerSupplyWithRedundanzyModule(Article powerSupply, Article redundancyModule, bool useLastRedundanyInterface)
		{
			var redundanceNi = useLastRedundanyInterface
				? ArticleHelper.GetNetworkInterfaces(SolutionGraph, powerSupply).FirstOrDefault()
				: ArticleHelper.GetNetworkInterfaces(SolutionGraph, powerSupply).LastOrDefault();

			var newPsNi = useLastRedundanyInterface
				? ArticleHelper.GetNetworkInterfaces(SolutionGraph, redundancyModule).Last(ni => ni.NetworkType == "Dc24VoltRedundancy") //Index 1
				: ArticleHelper.GetNetworkInterfaces(SolutionGraph, redundancyModule).First(ni => ni.NetworkType == "Dc24VoltRedundancy"); //Index 0

			ChangeNetworkConnection(redundanceNi, newPsNi, SolutionGraph);
			UpdateRedundancyNetworksBigger20A(SolutionGraph, powerSupply, redundancyModule, useLastRedundanyInterface);
		}

		/// <summary>
		/// Builds a fresh Dc24VoltRedundancy network with a unique name, adds it to the solution
		/// and connects both interfaces.
		/// </summary>
		private void CreateNetworkAndConnectNetworkInterface(NetworkInterface networkInterface1, NetworkInterface networkInterface2)
		{
			Network network = SolutionFactory.CreateNetwork("Dc24VoltRedundancy");
			network.Name = GetNewNetworkName();
			SolutionHelper.AddNetwork(SolutionGraph, SolutionGraph.GetSolution(), network);
			// The second interface is retyped before connecting; callers pass the power-supply
			// interface here.
			networkInterface2.NetworkType = "Dc24VoltRedundancy";
			NetworkHelper.Connect(SolutionGraph, networkInterface1, network);
			NetworkHelper.Connect(SolutionGraph, networkInterface2, network);
			// An empty list is passed, so the network gets no error entries.
			Dc24VoltNetworkHelper.SetErrorProperties(network, new List<Tuple<string, string>>());
		}

		/// <summary>
		/// Picks the first free suffix starting at 1. For example, if networks named with suffixes
		/// _1 and _2 already exist, the loop tries 1, 2, then stops at 3.
		/// </summary>
		private string GetNewNetworkName()
		{
			int counter = 0;
			var existingRedundancyNetworks = NetworkHelper.GetNetworks(SolutionGraph, "Dc24VoltRedundancy").ToList();
			string newName;

			do
			{
				counter++;
				newName = TextProvider.GetText(NetworkName) + "_" + counter.ToString(CultureInfo.InvariantCulture);
			} while (existingRedundancyNetworks.Any(network => network.Name == newName));

			return newName;
		}

		/// <summary>
		/// Invariant culture keeps the stored property text free of locale formatting.
		/// </summary>
		public static string IntToString(int value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// True only when both interfaces sit on the same network and that network is of type
		/// Dc24VoltRedundancy.
		/// </summary>
		private bool IsConnectedWithRedundancy(NetworkInterface networkInterface1, NetworkInterface networkInterface2)
		{
			Network network1 = NetworkHelper.GetNetwork(SolutionGraph, networkInterface1);
			Network network2 = NetworkHelper.GetNetwork(SolutionGraph, networkInterface2);
			return network1 != null && network2 != null && network1 == network2 && network1.NetworkType == "Dc24VoltRedundancy";
		}

		/// <summary>
		/// Records each selected device graph as a When constraint; Then reads these back with
		/// GetWhenResultObjects.
		/// </summary>
		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			WhenResults.Add(new RuleConstraint(deviceGraph, this));
		}

		/// <summary>
		/// Removes a redundancy module: first its networks, then optionally rebuilds the supply's
		/// interfaces, then tries to move the network of the module interface at interfaceIndex
		/// (sorted by PositionInArticle) onto one supply interface (index 1 picks the supply's
		/// first interface, anything else its last), and finally removes the module and clears the
		/// stored count. Always returns true.
		/// </summary>
		private bool RemoveRedundacyModule(Device powerSupplyDevice, Article powerSupply, Article redundancyModule, int interfaceIndex, bool removeNetworkInterface)
		{
			var networksFromRedundancyModule = NetworkHelper.GetNetworks(SolutionGraph, redundancyModule);
			SolutionGraph.Remove(networksFromRedundancyModule);

			if (removeNetworkInterface)
			{
				Dc24VoltRuleHelper.CreateOrRemoveNetworkInterfacesForPowerSupply(ProductService, SolutionGraph, powerSupply);
			}

			var redundanceNi = interfaceIndex == 1 ? ArticleHelper.GetNetworkInterfaces(SolutionGraph, powerSupply).FirstOrDefault() : ArticleHelper.GetNetworkInterfaces(SolutionGraph, powerSupply).LastOrDefault();
			// interfaceIndex must be below the module's interface count; callers pass 0 or 1, and
			// UpdatePowerSupply only accepts modules with three interfaces.
			ChangeNetworkConnection(ArticleHelper.GetNetworkInterfaces(SolutionGraph, redundancyModule).OrderBy(ni => ni.PositionInArticle).ToList()[interfaceIndex], redundanceNi, SolutionGraph);

			SolutionGraph.Remove(redundancyModule);
			powerSupplyDevice.RemoveProperty("LastRedundanyModuleCountFromAutoRule");

			return true;
		}



		/// <summary>
		/// Returns 0 for null or non-numeric text, so a missing
		/// LastRedundanyModuleCountFromAutoRule property reads as 0.
		/// </summary>
		public static int StringToInt(string value)
		{
			if (!int.TryParse(value, out int result))
			{
				return 0;
			}

			return Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Three sources feed UpdatePowerSupply: power-supply devices from the When graphs, power
		/// supplies on the DC 24 V networks of other When devices, and power supplies on changed
		/// networks. alreadyHandled makes sure each device is updated only once per run.
		/// </summary>
		public override void Then()
		{
			base.Then();
			var alreadyHandled = new List<Device>();

			foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>())
			{
				var device = GetDevice(deviceGraph);

				if (device == null)
				{
					continue;
				}

				if (Dc24VoltNetworkHelper.IsPowerSupply(device))
				{
					if (!alreadyHandled.Contains(device))
					{
						alreadyHandled.Add(device);

						if (UpdatePowerSupply(device))
						{
							// Only a directly selected power supply whose update reported a change
							// gets its device subgraph replaced; supplies reached through networks
							// are updated without this step.
							RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, SolutionGraph, FactLocator);
						}
					}
				}
				else
				{
					// A device that is not a power supply is followed through its Dc24Volt and
					// Dc24VoltRedundancy networks to the supplies that feed it.
					var networks = NetworkHelper.GetNetworks(SolutionGraph, device, new[] { "Dc24Volt", "Dc24VoltRedundancy" });

					foreach (var n in networks)
					{
						var connectedDevices = NetworkHelper.GetConnectedDevices(SolutionGraph, n);

						foreach (var connectedDevice in connectedDevices)
						{
							if (connectedDevice == null)
							{
								continue;
							}

							if (Dc24VoltNetworkHelper.IsPowerSupply(connectedDevice))
							{
								if (!alreadyHandled.Contains(connectedDevice))
								{
									alreadyHandled.Add(connectedDevice);

									UpdatePowerSupply(connectedDevice);
								}
							}
						}
					}
				}
			}

			// Networks added as constraints in When are handled here, after the device graphs.
			var changedNetworks = GetWhenResultObjects<Network>();
			var cdevices = changedNetworks.SelectMany(n => NetworkHelper.GetConnectedDevices(SolutionGraph, n));

			foreach (var connectedDevice in cdevices)
			{
				if (connectedDevice == null)
				{
					continue;
				}

				if (Dc24VoltNetworkHelper.IsPowerSupply(connectedDevice))
				{
					if (!alreadyHandled.Contains(connectedDevice))
					{
						alreadyHandled.Add(connectedDevice);
						UpdatePowerSupply(connectedDevice);
					}
				}
			}

			// Marks the rule done so that rules gated on IsDone for this rule can go ahead.
			MarkAsDone<ChangeRedundancyModuleAutoRule>();
		}

		/// <summary>
		/// Update path for a device that already has a second supply and a first module: it aligns
		/// the article data and then switches between one shared module and one module per supply.
		/// </summary>
		private bool UpdateExistingPowerSupplyWithAutoRedundancy(Dc24VoltRedundancyInfo redundancyInfo, Device powerSupplyDevice, Article firstPowerSupply, Article secondPowerSupply, Article firstRedundancyModule, Article secondRedundancyModule)
		{
			bool changed = false;

			// The second supply always follows the first supply's Mlfb.
			if (secondPowerSupply.Mlfb != firstPowerSupply.Mlfb)
			{
				secondPowerSupply.Mlfb = firstPowerSupply.Mlfb;
				changed = true;
			}

			var redundancyInfo1 = Dc24VoltNetworkHelper.GetRedundancyModuleInfo(powerSupplyDevice, SolutionGraph);
			var lastRedundanyModuleCountFromRuleProp = StringToInt((string)powerSupplyDevice.GetProperty("LastRedundanyModuleCountFromAutoRule"));

			// The module's Mlfb and quantity are overwritten only while its quantity still equals
			// the count the rule stored. For example, with stored "1", quantity 1 and an info
			// count of 2, the quantity becomes 2 and "2" is stored; with quantity 3 the module is
			// left as is.
			if (lastRedundanyModuleCountFromRuleProp == firstRedundancyModule.ProposedOrderQuantity)
			{
				if (firstRedundancyModule.ProposedOrderQuantity != redundancyInfo1.Count || firstRedundancyModule.Mlfb != redundancyInfo1.Mlfb)
				{
					firstRedundancyModule.Mlfb = redundancyInfo1.Mlfb;
					firstRedundancyModule.ProposedOrderQuantity = redundancyInfo1.Count;

					powerSupplyDevice.SetProperty("LastRedundanyModuleCountFromAutoRule", IntToString(redundancyInfo1.Count), true);
					changed = true;
				}
			}

			// Switch from two modules to one: the second module is torn down and the first is
			// wired to both supplies through its two redundancy interfaces.
			if (redundancyInfo.Count == 1 && secondRedundancyModule != null)
			{
				// The first module's redundancy networks are removed so the single module can be
				// rewired to both supplies.
				var firstRedundancyModuleNetworks = NetworkHelper.GetNetworks(SolutionGraph, firstRedundancyModule).Where(a => a.NetworkType == "Dc24VoltRedundancy");
				SolutionGraph.Remove(firstRedundancyModuleNetworks);

				RemoveRedundacyModule(powerSupplyDevice, secondPowerSupply, secondRedundancyModule, 1, true);
				powerSupplyDevice.RemoveProperty("LastRedundanyModuleCountFromAutoRule");

				UpdateRedundancyNetworksSmaller20A(SolutionGraph, firstPowerSupply, secondPowerSupply, firstRedundancyModule);
				// In the shared layout the module's last redundancy interface is in use, so its
				// hidden flag is removed.
				ArticleHelper.GetNetworkInterfaces(SolutionGraph, firstRedundancyModule).Last(ni => ni.NetworkType == "Dc24VoltRedundancy").Properties.Remove("IsHiddenByRedundancyBlocking");
			}
			else if (redundancyInfo.Count > 1 && secondRedundancyModule == null)
			{
				secondRedundancyModule = AddRedundancyModule(powerSupplyDevice, firstRedundancyModule.Mlfb, 1);

				var firstRedundancyModuleNetworks = NetworkHelper.GetNetworks(SolutionGraph, firstRedundancyModule).Where(a => a.NetworkType == "Dc24VoltRedundancy");
				SolutionGraph.Remove(firstRedundancyModuleNetworks);

				ConnectPowerSupplyWithRedundanzyModule(firstPowerSupply, firstRedundancyModule, false);
				ConnectPowerSupplyWithRedundanzyModule(secondPowerSupply, secondRedundancyModule, false);

				var ni = ArticleHelper.GetNetworkInterfaces(SolutionGraph, firstRedundancyModule).Last(networkInterface => networkInterface.NetworkType == "Dc24VoltRedundancy");
				// Each module's last redundancy interface is unused when every supply has its own
				// module, so it is hidden; the ContainsKey guard avoids adding the key twice.
				if (!ni.Properties.ContainsKey("IsHiddenByRedundancyBlocking"))
				{
					ni.Properties.Add("IsHiddenByRedundancyBlocking", true);
				}

				ni = ArticleHelper.GetNetworkInterfaces(SolutionGraph, secondRedundancyModule).Last(networkInterface => networkInterface.NetworkType == "Dc24VoltRedundancy");
				if (!ni.Properties.ContainsKey("IsHiddenByRedundancyBlocking"))
				{
					ni.Properties.Add("IsHiddenByRedundancyBlocking", true);
				}
			}
			
			return changed;
		}

		/// <summary>
		/// Returns false with no change for a null device or a device without a power-supply
		/// article, and throws if the device is not a power supply. Articles are sorted into the
		/// first and second supply and the first and second redundancy module by scanning in order.
		/// </summary>
		private bool UpdatePowerSupply(Device powerSupplyDevice)
		{
			if (powerSupplyDevice == null)
			{
				return false;
			}

			if (!Dc24VoltNetworkHelper.IsPowerSupply(powerSupplyDevice))
			{
				throw new ArgumentException("powerSupplyDevice is not PowerSupply");
			}

			var articles = DeviceHelper.GetArticles<Article>(SolutionGraph, powerSupplyDevice, false).ToList();

			//PS, Erster & Zweiter

			var firstPowerSupply = articles.FirstOrDefault(a => Dc24VoltNetworkHelper.IsPowerSupply(a));
			var secondPowerSupply = articles.FirstOrDefault(a => Dc24VoltNetworkHelper.IsPowerSupply(a) && a != firstPowerSupply);

			//RedundanceModule
			var firstRedundancyModule = articles.FirstOrDefault(a => Dc24VoltNetworkHelper.IsRedundancyModule(a)) as Accessory;
			// The as cast makes a redundancy module that is not an Accessory count as absent.
			var secondRedundancyModule = articles.FirstOrDefault(a => Dc24VoltNetworkHelper.IsRedundancyModule(a) && a != firstRedundancyModule) as Accessory;

			if (firstPowerSupply == null)
			{
				return false;
			}

			// A module with any other interface count than the three created by
			// AddRedundancyModule stops the update with false.
			if (firstRedundancyModule != null && ArticleHelper.GetNetworkInterfaces(SolutionGraph, firstRedundancyModule).Count() != 3)
			{
				return false;
			}

			if (secondRedundancyModule != null && ArticleHelper.GetNetworkInterfaces(SolutionGraph, secondRedundancyModule).Count() != 3)
			{
				return false;
			}

			bool autoRedundancy = Dc24VoltNetworkHelper.GetHasAutoRedundancyProperty(powerSupplyDevice);
			bool valueChanged = autoRedundancy
				? UpdatePowerSupplyWithAutoRedundancy(powerSupplyDevice, firstPowerSupply, secondPowerSupply, firstRedundancyModule, secondRedundancyModule)
				: UpdatePowerSupplyWithoutAutoRedundancy(powerSupplyDevice, articles, firstPowerSupply, secondPowerSupply, firstRedundancyModule, secondRedundancyModule);

			var redundancyInfo = Dc24VoltNetworkHelper.GetRedundancyModuleInfo(powerSupplyDevice, SolutionGraph);

			// With more than one module, the Dc24Volt interface of the slot-1 module is flagged
			// IsBlockedByRedundancy.
			if (autoRedundancy && redundancyInfo.Count > 1)
			{
				var blockedRedundancyModule = DeviceHelper.GetArticles<Article>(SolutionGraph, powerSupplyDevice, false).Where(art =>
				{
					bool redundanceModule = Dc24VoltNetworkHelper.IsRedundancyModule(art);
					return art.GetProperty("SitopRedundanceModuleIndex")?.ToString() == "1" && redundanceModule;
				}).LastOrDefault();

				if (blockedRedundancyModule == null)
				{
					// These early returns report true even when the update branch itself reported
					// no change.
					return true;
				}

				var dc24VoltInterface = ArticleHelper.GetNetworkInterfaces(SolutionGraph, blockedRedundancyModule).FirstOrDefault(iFace => iFace.NetworkType == "Dc24Volt");

				if (dc24VoltInterface == null)
				{
					return true;
				}

				dc24VoltInterface.SetProperty("IsBlockedByRedundancy", true, true);
			}

			return valueChanged;
		}

		/// <summary>
		/// Update path for a device with auto redundancy. It defers to the existing-layout path
		/// when a second supply and a first module are already present. It stops when a nonzero
		/// count is still stored, and otherwise builds the missing modules and the second supply
		/// and wires them. Past that check it always returns true.
		/// </summary>
		private bool UpdatePowerSupplyWithAutoRedundancy(Device powerSupplyDevice, Article firstPowerSupply, Article secondPowerSupply, Article firstRedundancyModule, Article secondRedundancyModule)
		{
			var redundancyInfo = Dc24VoltNetworkHelper.GetRedundancyModuleInfo(powerSupplyDevice, SolutionGraph);

			if (secondPowerSupply != null && firstRedundancyModule != null)
			{
				return UpdateExistingPowerSupplyWithAutoRedundancy(redundancyInfo, powerSupplyDevice, firstPowerSupply, secondPowerSupply, firstRedundancyModule, secondRedundancyModule);
			}

			var lastRedundanyModuleCountFromRuleProp = StringToInt((string)powerSupplyDevice.GetProperty("LastRedundanyModuleCountFromAutoRule"));

			// A stored nonzero count blocks the rebuild; the property is removed at the end of a
			// rebuild, so a rebuild normally leaves it cleared.
			if (lastRedundanyModuleCountFromRuleProp != 0)
			{
				return false;
			}

			if (firstRedundancyModule == null)
			{
				firstRedundancyModule = AddRedundancyModule(powerSupplyDevice, redundancyInfo.Mlfb, 0);
			}

			if (redundancyInfo.Count > 1 && secondRedundancyModule == null)
			{
				secondRedundancyModule = AddRedundancyModule(powerSupplyDevice, redundancyInfo.Mlfb, 1);
			}
			else if (redundancyInfo.Count == 1 && secondRedundancyModule != null)
			{
				RemoveRedundacyModule(powerSupplyDevice, secondPowerSupply, secondRedundancyModule, 1, true);
			}

			powerSupplyDevice.RemoveProperty("LastRedundanyModuleCountFromAutoRule");

			// The second supply is added as a Module that copies the first supply's Mlfb.
			if (secondPowerSupply == null)
			{
				secondPowerSupply = AddModuleToDevice(firstPowerSupply.Mlfb, powerSupplyDevice, 1, SolutionGraph);
			}

			//Verbindungen anpassen
			if (redundancyInfo.Count > 1)
			{
				// Supply 1's last interface (by position) hands its network to module 1's first
				// redundancy interface, then a redundancy network pairs them.
				var redundanceNi = ArticleHelper.GetNetworkInterfaces(SolutionGraph, firstPowerSupply).OrderBy(ni => ni.PositionInArticle).LastOrDefault();
				var newPsNI1 = ArticleHelper.GetNetworkInterfaces(SolutionGraph, firstRedundancyModule).First(ni => ni.NetworkType == "Dc24VoltRedundancy");
				ChangeNetworkConnection(redundanceNi, newPsNI1, SolutionGraph);
				UpdateRedundancyNetworksBigger20A(SolutionGraph, firstPowerSupply, firstRedundancyModule);

				var lastRedundancyNi = ArticleHelper.GetNetworkInterfaces(SolutionGraph, firstRedundancyModule).Last(ni => ni.NetworkType == "Dc24VoltRedundancy");

				if (!lastRedundancyNi.Properties.ContainsKey("IsHiddenByRedundancyBlocking"))
				{
					lastRedundancyNi.Properties.Add("IsHiddenByRedundancyBlocking", true);
				}

				// Supply 2 uses its first interface instead, paired with module 2's first
				// redundancy interface.
				var redundanceNi2 = ArticleHelper.GetNetworkInterfaces(SolutionGraph, secondPowerSupply).OrderBy(ni => ni.PositionInArticle).FirstOrDefault();
				var newPsNI2 = ArticleHelper.GetNetworkInterfaces(SolutionGraph, secondRedundancyModule).First(ni => ni.NetworkType == "Dc24VoltRedundancy");
				ChangeNetworkConnection(redundanceNi2, newPsNI2, SolutionGraph);
				UpdateRedundancyNetworksBigger20A(SolutionGraph, secondPowerSupply, secondRedundancyModule);

				lastRedundancyNi = ArticleHelper.GetNetworkInterfaces(SolutionGraph, secondRedundancyModule).Last(ni => ni.NetworkType == "Dc24VoltRedundancy");

				if (!lastRedundancyNi.Properties.ContainsKey("IsHiddenByRedundancyBlocking"))
				{
					lastRedundancyNi.Properties.Add("IsHiddenByRedundancyBlocking", true);
				}
			}
			else
			{
				// One module (or a count of 0) takes this path: the module's redundancy networks
				// are dropped and rebuilt so that its first redundancy interface joins supply 1
				// and its second joins supply 2.
				var firstRedundancyModuleNetworks = NetworkHelper.GetNetworks(SolutionGraph, firstRedundancyModule).Where(a => a.NetworkType == "Dc24VoltRedundancy");
				SolutionGraph.Remove(firstRedundancyModuleNetworks);

				var redundanceNi = ArticleHelper.GetNetworkInterfaces(SolutionGraph, firstPowerSupply).OrderBy(ni => ni.PositionInArticle).FirstOrDefault();
				var newPsNI1 = ArticleHelper.GetNetworkInterfaces(SolutionGraph, firstRedundancyModule).First(ni => ni.NetworkType == "Dc24VoltRedundancy");
				ChangeNetworkConnection(redundanceNi, newPsNI1, SolutionGraph);

				UpdateRedundancyNetworksSmaller20A(SolutionGraph, firstPowerSupply, secondPowerSupply, firstRedundancyModule);
			}

			return true;
		}

		/// <summary>
		/// Turns auto redundancy off. Fewer than two articles means there is nothing extra to
		/// remove. Otherwise every redundancy module is removed, and the second supply is removed
		/// when its Type is "Module".
		/// </summary>
		private bool UpdatePowerSupplyWithoutAutoRedundancy(Device powerSupplyDevice, List<Article> articles, Article firstPowerSupply, Article secondPowerSupply, Article firstRedundancyModule, Article secondRedundancyModule)
		{
			if (articles.Count < 2)
			{
				return false;
			}

			bool changed = false;

			if (firstRedundancyModule != null)
			{
				// Only the first removal rebuilds the supply interfaces (the final flag); the
				// second module is detached through interface slot 0.
				changed = RemoveRedundacyModule(powerSupplyDevice, firstPowerSupply, firstRedundancyModule, 1, true);
			}

			if (secondRedundancyModule != null)
			{
				changed = RemoveRedundacyModule(powerSupplyDevice, secondPowerSupply, secondRedundancyModule, 0, false);
			}

			if (secondPowerSupply != null && secondPowerSupply.Type == "Module")
			{
				SolutionGraph.Remove(secondPowerSupply);
				changed = true;
			}

			return changed;
		}

		/// <summary>
		/// Refreshes the supply's interfaces, then links the supply's first interface to the given
		/// module interface. If both already share a redundancy network, no new network is created.
		/// </summary>
		private void UpdateRedundancyNetwork(ISolutionGraph solutionGraph, Article powerSupply, NetworkInterface networkInterfaceRedundancyModule)
		{
			Dc24VoltRuleHelper.CreateOrRemoveNetworkInterfacesForPowerSupply(ProductService, SolutionGraph, powerSupply);
			var redundanceNi = ArticleHelper.GetNetworkInterfaces(solutionGraph, powerSupply).FirstOrDefault();

			if (IsConnectedWithRedundancy(redundanceNi, networkInterfaceRedundancyModule))
			{
				return;
			}

			CreateNetworkAndConnectNetworkInterface(networkInterfaceRedundancyModule, redundanceNi);
		}

		/// <summary>
		/// getLast picks the module's later redundancy interface by position instead of the earlier
		/// one.
		/// </summary>
		private void UpdateRedundancyNetworksBigger20A(ISolutionGraph solutionGraph, Article firstPowerSupply, Article redundancyModule, bool getLast = false)
		{
			var redundanceModuleNis = ArticleHelper.GetNetworkInterfaces(SolutionGraph, redundancyModule).OrderBy(ni => ni.PositionInArticle).Where(ni => ni.NetworkType == "Dc24VoltRedundancy").ToList();
			UpdateRedundancyNetwork(solutionGraph, firstPowerSupply, getLast ? redundanceModuleNis.LastOrDefault() : redundanceModuleNis.FirstOrDefault());
		}

		/// <summary>
		/// Expects at least two redundancy interfaces on the module: the first goes to the first
		/// supply and the second to the second supply.
		/// </summary>
		private void UpdateRedundancyNetworksSmaller20A(ISolutionGraph solutionGraph, Article firstPowerSupply, Article secondPowerSupply, Article redundancyModule)
		{

			var redundanceModuleNis = ArticleHelper.GetNetworkInterfaces(SolutionGraph, redundancyModule).OrderBy(ni => ni.PositionInArticle).Where(ni => ni.NetworkType == "Dc24VoltRedundancy").ToList();
			UpdateRedundancyNetwork(solutionGraph, firstPowerSupply, redundanceModuleNis[0]);
			UpdateRedundancyNetwork(solutionGraph, secondPowerSupply, redundanceModuleNis[1]);
		}

		/// <summary>
		/// Returns false until UpdatePsPropertiesAutoRule is done; after that it always returns
		/// true, adding changed networks as constraints and iterating every device when any network
		/// or solution graph changed.
		/// </summary>
		public override bool When()
		{
			if (!IsDone<UpdatePsPropertiesAutoRule>())
			{
				return false;
			}

			base.When();

			var changedNetworks = FactLocator.Resolve<Network>(this).ToList();


			//Wenn die Devices bereits gesetzt sind, das Problem ist, dass die PS Networks beim Einsatz der Automatik nicht zurück gesetzt werden!!
			//Hier gibt es von der Struktur her ein großes Problem, dass die zusätzlich gesetzten Sachen zurückgesetzt werden müssen bevor es bearbeitet wird
			foreach (var item in changedNetworks)
			{
				WhenResults.Add(new RuleConstraint(item, this));
			}

			//Nicht ändern! Code wird gebraucht!
			var changedSollutionGraphs = GetWhenResultObjects<IEnumerable<ISolutionGraph>>().FirstOrDefault();

			//Graphen
			//Ist etwas bei einem SolutionGraph etwas geändert worden? Wenn ja, dann ausführen

			if (changedNetworks.Any() || (changedSollutionGraphs?.Any() ?? false))
			{
				// The predicate accepts every device, so OnDeviceSelected can record each device
				// graph for Then.
				IterateDevices(device => true);
			}

			return true;
		}
	}
}

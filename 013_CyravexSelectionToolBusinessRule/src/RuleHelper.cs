using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.Ethernet;
using Cyravex.ComponentModel;
using Cyravex.Net;
using Cyravex.PropertyGrid;
using Cyravex.Rule;
using Cyravex.Units;
using Cyravex.SelectionTool.Business.Filters.Helper;
using Network = Cyravex.Business.SelectionTool.Model.Network;

namespace Cyravex.SelectionTool.Business.Rules
{
	/// <summary>
	/// Helpers shared by the automatic rules. They keep slot, rack, address and catalog state
	/// consistent inside the solution graph.
	/// </summary>
	public static class RuleHelper
	{
		public const string Acknowledged = "_Acknowledged";

		/// <summary>
		/// Change product types of slots to Id of the product type in given rack structure.
		/// </summary>
		/// <param name="slots">List of slots to change</param>
		/// <param name="rackStructure">List of actual product slots types in rack</param>
		/// <returns>True if the first slot product types match second result of given or parameter</returns>
		private static bool ChangeSlotsTypeIds(List<Slot> slots, List<SlotType> rackStructure)
		{
			// The return value means "nothing to change". It is true for an empty slot list, for a
			// first slot with no named match in the rack structure, and for a first slot whose
			// type id already matches.
			var firstSlot = slots.FirstOrDefault();
			if (firstSlot == null)
			{
				return true;
			}

			var firstRackSlot = rackStructure.FirstOrDefault(sl => sl.Name == firstSlot.Name);
			if (firstRackSlot == null)
			{
				return true;
			}

			// Only the first slot is compared. If it already carries the right id, the other slots
			// are assumed correct and are not checked.
			if (firstRackSlot.SlotId == firstSlot.SlotTypeId)
			{
				return true;
			}

			foreach (var slot in slots)
			{
				// Slots are matched to slot types by name. A slot with no same-named type keeps
				// its current type id.
				var rackSlot = rackStructure.FirstOrDefault(sl => sl.Name == slot.Name);

				if (rackSlot == null)
				{
					continue;
				}

				slot.SlotTypeId = rackSlot.SlotId;
			}
			return false;
		}

		/// <summary>
		/// Serach for a free space in a sequence starting from the first one.
		/// </summary>
		/// <param name="sequence">A squence of values</param>
		/// <param name="usedIps">Sequence of values to find first occurence in</param>
		/// <returns>First occurence</returns>
		private static int? FindNextFreeAddress(IEnumerable<int> sequence, IEnumerable<int> usedIps)
		{
			// Scans the sequence in order, so the lowest free value wins. For example, with 1..125
			// and used {1, 2, 3}, the result is 4.
			return sequence.FirstOrDefault(address => usedIps.Any(ip => ip.Equals(address)) == false);
		}

		/// <summary>
		/// Retrieves the changed connections from ChangeTracking.
		/// </summary>
		/// <param name="changeTrackingService">The current changetracking service.</param>
		/// <param name="connectionType">Filter for connectionType</param>
		/// <returns></returns>
		public static IEnumerable<Connection> GetChangedConnections(IChangeTrackingService changeTrackingService, string connectionType = null)
		{
			var connections = GetChangedObjects<Connection>(changeTrackingService);

			if (!String.IsNullOrEmpty(connectionType))
			{
				return connections.Where(conn => conn.ConnectionType == connectionType);
			}

			return connections;
		}

		/// <summary>
		/// Retrieves the changed Business from ChangeTracking
		/// </summary>
		/// <param name="changeTrackingService"></param>
		/// <returns></returns>
		public static IEnumerable<T> GetChangedObjects<T>(IChangeTrackingService changeTrackingService) where T : IIdentifiable<string>
		{
			if (changeTrackingService == null)
			{
				throw new ArgumentNullException("changeTrackingService");
			}

			// Each recorded entry is a list of objects, and only its first element is treated as
			// the changed object before filtering by type.
			var list = (from recordedObj in changeTrackingService.Manager.Transaction.RecordingStrategy.RecordedObjects select recordedObj.ToList()).Select(listOfObjects => listOfObjects[0]);
			return list.OfType<T>();
		}

		/// <summary>
		/// Returns all possible racks for a given device type orderd by racklength
		/// </summary>
		/// <param name="productService">The product service.</param>
		/// <param name="deviceType">The device type.</param>
		/// <param name="activeBackplaneBus">if set to <c>true</c> [active backplane bus].</param>
		/// <param name="returnUsableLength">if set to <c>true</c> [return usable length].</param>
		/// <returns>All possible racks for given device type.</returns>
		public static Dictionary<string, double> GetPossibleRacksForDeviceType(IProductService productService, DeviceType deviceType, bool activeBackplaneBus = false, bool returnUsableLength = true)
		{
			var racks = new Dictionary<string, double>();
			var racksForDeviceType = Mlfbs.GetRacksForDeviceType(deviceType.Name, productService);

			if (racksForDeviceType == null)
			{
				throw new RuleHelperException("GetPossibleRacksForDeviceType: no racks found for deviceType= " + deviceType + " in database.");
			}

			// Get all rack mlfbs for device type and all needed values to calculate rack length
			foreach (var mlfbRack in racksForDeviceType.Where(item => !String.IsNullOrEmpty(item)))
			{
				var articleGroupNames = productService.GetArticleGroupNames(mlfbRack);

				// With an active backplane bus, a rack needs the "ActiveBackplaneBus" group and
				// must not have "NotForActiveBackplaneBus". Without one, any rack in the
				// "ActiveBackplaneBus" group is skipped.
				if (activeBackplaneBus && !(articleGroupNames.Contains("ActiveBackplaneBus") && !articleGroupNames.Contains("NotForActiveBackplaneBus")))
				{
					continue;
				}

				if (!activeBackplaneBus && articleGroupNames.Contains("ActiveBackplaneBus"))
				{
					continue;
				}

				// When the usable length is missing, the width is used instead. A missing width
				// becomes -1, so such racks sort ahead of every real length.
				var racklength = returnUsableLength ? productService.GetArticlePropertyValue(mlfbRack, "LengthUsable") : productService.GetArticlePropertyValue(mlfbRack, "Width").ReplaceNullValue(-1);

				if (racklength.IsNull)
				{
					racklength = productService.GetArticlePropertyValue(mlfbRack, "Width").ReplaceNullValue(-1);
				}

				var rackLengthMeter = racklength.AsUnit(Unit.Meter).AsDouble();
				// Add throws on a duplicate article number, so the list of racks for a device type
				// must not repeat an entry.
				racks.Add(mlfbRack, rackLengthMeter);
			}

			// Racks are ordered by length, shortest first, so callers can take the first rack that
			// fits.
			return racks.OrderBy(entry => entry.Value).ToDictionary(pair => pair.Key, pair => pair.Value);
		}

		/// <summary>
		/// Returns the reversed slots of rack.
		/// </summary>
		/// <returns>Reversed slots of rack</returns>
		public static IEnumerable<Slot> GetReversedSlots(ISolutionGraph solutionGraph, Rack rack)
		{
			var slots = RackHelper.GetSlots(solutionGraph, rack).OrderBy(slot => slot.SlotPositionInRack);

			// An empty rack yields null rather than an empty sequence, so callers must check for
			// null.
			return !slots.Any() ? null : slots.Reverse();
		}

		/// <summary>
		/// Returns the running modes for a network interface.
		/// </summary>
		/// <param name="productService"></param>
		/// <param name="solutionGraph"></param>
		/// <param name="networkInterface"></param>
		/// <param name="deviceTypeId"></param>
		/// <returns>Tuple</returns>
		public static RunningModesTuple GetRunningModes(IProductService productService, ISolutionGraph solutionGraph, Network.NetworkInterface networkInterface, String deviceTypeId)
		{
			if (deviceTypeId == "UnknownDeviceType")
			{
				return new RunningModesTuple(UnknownDeviceTypeNetworking.RunningModeMaster, UnknownDeviceTypeNetworking.RunningModeSlave);
			}

			// Get the article to ask for info about master/slave availablility
			var article = ArticleHelper.GetArticle(solutionGraph, networkInterface);
			var networkInterfaceProps = productService.GetNetworkInterfaceProperties(article.Mlfb, networkInterface, deviceTypeId);

			// Properties count as missing only when both flags are unset. If just one is set, the
			// unset one is read as false.
			if (networkInterfaceProps == null || !networkInterfaceProps.RunningModeMaster.HasValue && !networkInterfaceProps.RunningModeSlave.HasValue)
			{
				throw new ArgumentException(String.Format("running mode for article {0} not available", article.Mlfb));
			}

			return new RunningModesTuple(networkInterfaceProps.RunningModeMaster == true, networkInterfaceProps.RunningModeSlave == true);
		}

		/// <summary>
		/// Determines whether the specified article was plugged by user.
		/// </summary>
		/// <param name="article">The article.</param>
		/// <returns></returns>
		public static bool IsPluggedByUser(IBusinessObject article)
		{
			// Objects without the "CreatedByAutoRule" property count as user-plugged. Objects
			// whose property reads "False" also count.
			return !article.Properties.ContainsKey("CreatedByAutoRule") || article.Properties["CreatedByAutoRule"].ToString() == Boolean.FalseString;
		}

		/// <summary>
		/// Determines whether the specified business object is contained in the AcknowledgedRules containter of it's solution.
		/// </summary>
		/// <param name="businessObject">BO with solutin property</param>
		/// <param name="rule">Rule to search for</param>
		/// <param name="solutionGraph">The solution graph</param>
		/// <returns></returns>
		public static bool IsRuleAcknowledged(Cyravex.Graph.GraphElement businessObject, IRule rule, ISolutionGraph solutionGraph)
		{
			if (businessObject == null)
			{
				throw new ArgumentNullException("businessObject");
			}
			if (rule == null)
			{
				throw new ArgumentNullException("rule");
			}
			var solution = solutionGraph != null ? solutionGraph.GetParent<Solution>(businessObject) : null;
			if (solution == null)
			{
				return false;
			}

			var acknowledgedInfoRuleConstraintViolations = solution.GetProperty("AcknowledgedInfoRuleConstraintViolations") as Cyravex.Collections.Generic.ScalarTypeList<object>;

			// The first 32 characters of the rule name are dropped before the lookup. A name
			// shorter than 32 characters makes Substring throw.
			return (acknowledgedInfoRuleConstraintViolations != null && acknowledgedInfoRuleConstraintViolations.Contains(rule.Name.Substring(32)));
		}

		private static Boolean NetworkHasMaster(ISolutionGraph graph, Network.NetworkInterface networkInterface, List<Tuple<Network.Network, Boolean>> scannedNetworks)
		{
			var network = Network.NetworkHelper.GetNetwork(graph, networkInterface);

			if (null == network)
			{
				return false;
			}

			// Each network is scanned at most once per run. The cached flag is reused for every
			// later interface on the same network.
			var data = scannedNetworks.FirstOrDefault(t => t.Item1 == network);

			if (data == null)
			{
				var hasMster = Network.NetworkHelper.GetConnectedNetworkInterfaces(graph, network).Any(np => np.RunningMode == "Master");
				data = new Tuple<Network.Network, Boolean>(network, hasMster);
				scannedNetworks.Add(data);
			}

			return data.Item2;
		}

		/// <summary>
		/// Normalizes the rule namespace (without .Auto).
		/// </summary>
		/// <param name="namespace">The namespace.</param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException">The parameter namespace is empty.</exception>
		public static string NormalizeRuleNamespace(string @namespace)
		{
			// An empty namespace is rejected with the same exception as a null one.
			if (string.IsNullOrEmpty(@namespace))
			{
				throw new ArgumentNullException("namespace");
			}

			// Only a trailing ".Auto" is removed. For example, "A.B.Auto" becomes "A.B", while
			// "A.Auto.B" is returned unchanged.
			if (@namespace.EndsWith(".Auto"))
			{
				var lastIndexOfAuto = @namespace.LastIndexOf(".Auto", StringComparison.InvariantCulture);
				return @namespace.Substring(0, lastIndexOfAuto);
			}

			return @namespace;
		}

		/// <summary>
		/// Replaces the rule environment device sub graph.
		/// </summary>
		/// <param name="oldDeviceSubGraph">The old device sub graph.</param>
		/// <param name="device">The device.</param>
		/// <param name="rule">The rule.</param>
		/// <param name="solutionGraph">The solution graph.</param>
		/// <param name="factLocator">The fact locator.</param>
		/// <returns>New device subgraph.</returns>
		/// <exception cref="RuleHelperException">oldDeviceSubGraph to replace did not exist</exception>
		public static ISolutionGraph ReplaceDeviceSubGraph(ISolutionGraph oldDeviceSubGraph, Device device, IRule rule, ISolutionGraph solutionGraph, IFactLocator factLocator)
		{
			// The old subgraph must be retracted before the new one is inserted. Otherwise the
			// fact locator would hold both.
			if (factLocator.Retract(oldDeviceSubGraph) == false)
			{
				throw new RuleHelperException("oldDeviceSubGraph to replace did not exist");
			}

			// The new subgraph is rebuilt from the device's outgoing edges, so it reflects the
			// graph as it is now.
			var newDeviceSubGraph = solutionGraph.CreateSubGraphFromOutgoingEdges(device);
			factLocator.Insert(newDeviceSubGraph, rule);

			return newDeviceSubGraph;
		}

		/// <summary>
		/// Match and change product types of rack slots based of result of GetSlotTypes.
		/// </summary>
		/// <param name="productService">Product service instance</param>
		/// <param name="deviceGraph">Device graph to match changes into</param>
		/// <param name="device">Device to generate default slots for</param>
		/// <param name="rack">Rack to generate default slots for</param>
		/// <param name="graphChanged">Variable to write out true if the graph have been changed</param>
		public static void SetAndChangeSlots(IProductService productService, ISolutionGraph deviceGraph, Device device, Rack rack, out bool graphChanged)
		{
			graphChanged = false;
			// This overload reports through the out parameter. Unlike the other overload, it never
			// touches slot visibility.
			var slotTypes = productService.GetSlotTypes(rack.Mlfb, device.DeviceTypeId, rack.RackType).ToList();

			if (!slotTypes.Any())
			{
				return;
			}

			var slots = RackHelper.GetSlots(deviceGraph, rack).ToList();

			if (!slots.Any())
			{
				// Slots are created in rack position order, so they are added to the rack in that
				// same order.
				foreach (var slotType in slotTypes.OrderBy(item => item.SlotPositionInRack))
				{
					var slot = SolutionFactory.CreateSlot(slotType);
					RackHelper.AddSlot(deviceGraph, rack, slot);
				}
				graphChanged = true;
				return;
			}

			// A false result means type ids were rewritten, so the graph counts as changed.
			var matchSlotTypeIds = ChangeSlotsTypeIds(slots, slotTypes);

			if (matchSlotTypeIds)
			{
				return;
			}

			graphChanged = true;
		}

		/// <summary>
		/// Generates default rack slots and inserts them into automation solution graph
		/// </summary>
		/// <param name="productService">Product service instance</param>
		/// <param name="deviceGraph">Automation solution graph to insert slots to</param>
		/// <param name="device">Device to generate default slots for</param>
		/// <param name="rack">Rack to generate default slots for</param>
		/// <returns>True if it had to be necessary to change the graph or false it don't change anything</returns>
		public static bool SetAndChangeSlots(IProductService productService, ISolutionGraph deviceGraph, Device device, Rack rack)
		{
			var slotTypes = productService.GetSlotTypes(rack.Mlfb, device.DeviceTypeId, rack.RackType).ToList();

			if (!slotTypes.Any())
			{
				return false;
			}

			var slots = RackHelper.GetSlots(deviceGraph, rack).ToList();

			if (!slots.Any())
			{
				foreach (var slotType in slotTypes.OrderBy(item => item.SlotPositionInRack))
				{
					var slot = SolutionFactory.CreateSlot(slotType);
					RackHelper.AddSlot(deviceGraph, rack, slot);
				}
				return true;
			}

			var visibleSlots = slots.Where(slot => slot.Visible).ToList();

			// If every slot is already visible, only the type ids may need changing. Otherwise all
			// slots are made visible, and the type ids are left as they are for this call.
			if (slots.Count <= visibleSlots.Count)
			{
				return !ChangeSlotsTypeIds(slots, slotTypes);
			}

			slots.ForEach(slot => slot.Visible = true);
			return true;

		}

		/// <summary>
		/// Generates default profibus addressesand sets them for the given network.
		/// </summary>
		/// <param name="solutionGraph">The solution graph.</param>
		/// <param name="network">The network.</param>
		/// <returns>True if all addresses could be assigned.</returns>
		public static bool SetDefaultAddressProfibus(ISolutionGraph solutionGraph, Network.Network network)
		{
			var networkInterfaces = Network.NetworkHelper.GetConnectedNetworkInterfaces(solutionGraph, network).ToList();

			var interfacesWithAddress = networkInterfaces.Where(np => !String.IsNullOrEmpty(np.Address)).ToList();
			var interfacesWithoutAddress = networkInterfaces.Where(np => String.IsNullOrEmpty(np.Address)).ToList();

			var existingIPs = new List<int>();

			foreach (var networkInterface in interfacesWithAddress)
			{
				if (!String.IsNullOrEmpty(networkInterface.Address))
				{
					// Existing addresses must be decimal integers, because a non-numeric address
					// makes Parse throw.
					existingIPs.Add(Int32.Parse(networkInterface.Address));
				}
			}

			// Default addresses are drawn from 1 to 125.
			var validAddresses = Enumerable.Range(1, 125).ToList();
			// A master without an address is preferred. If there is none, a master that already
			// has an address is used, and it keeps that address.
			var master = interfacesWithoutAddress.FirstOrDefault(np => "Master" == np.RunningMode);

			if (null == master)
			{
				master = interfacesWithAddress.FirstOrDefault(np => "Master" == np.RunningMode);
			}

			if (null != master && String.IsNullOrEmpty(master.Address))
			{
				// The master gets address 2 whenever 2 is unused. Otherwise it gets the lowest
				// free address in the range.
				var masterIp = existingIPs.All(a => a != 2) ? 2 : FindNextFreeAddress(validAddresses, existingIPs);

				if (masterIp == null)
				{
					return false;
				}

				master.Address = masterIp.Value.ToString(CultureInfo.InvariantCulture);
				existingIPs.Add(masterIp.Value);
			}
			// Address 2 stays reserved even when no master gets it. The loop below then starts
			// slaves at 1 and 3. For example, three new slaves get 1, 3 and 4.
			if (!existingIPs.Any(ip => ip.Equals(2)))
			{
				//if we don't get a master from the network, then still reserve the adress 2 for a master!!
				existingIPs.Add(2);
			}

			// The master is excluded here because it was already handled above.
			foreach (var networkInterface in interfacesWithoutAddress.Where(x => x != master))
			{
				var newIp = FindNextFreeAddress(validAddresses, existingIPs);

				if (newIp == null)
				{
					return false;
				}

				networkInterface.Address = newIp.Value.ToString(CultureInfo.InvariantCulture);
				existingIPs.Add(newIp.Value);

			}

			return true;
		}

		/// <summary>
		/// Generates default profinet addressesand sets them for the given network.
		/// </summary>
		/// <param name="solutionGraph">The solution graph.</param>
		/// <param name="network">The network.</param>
		/// <returns>True if no errors have occured.</returns>
		public static bool SetDefaultAddressProfinet(ISolutionGraph solutionGraph, Network.Network network)
		{
			var networkInterfaces = Network.NetworkHelper.GetConnectedNetworkInterfaces(solutionGraph, network);
			var networkInterfacesWithoutAdress = new List<Network.NetworkInterface>();
			var existingIPs = new List<IPAddress>();
			IPAddress firstIp = null;
			IPAddress subnetMask = null;

			foreach (var networkInterface in networkInterfaces)
			{
				if (!String.IsNullOrEmpty(networkInterface.Address))
				{
					var address = IPAddress.Parse(networkInterface.Address);

					if (firstIp == null)
					{
						firstIp = address;
					}

					// When Compare returns 1, firstIp is replaced, so firstIp ends up as the
					// address Compare ranks lowest. It serves as the base for the address range.
					if (1 == firstIp.Compare(address))
					{
						firstIp = address;
					}

					// The first non-empty subnet mask found is used for the whole network.
					if (subnetMask == null && !String.IsNullOrEmpty(networkInterface.SubnetMask))
					{
						subnetMask = IPAddress.Parse(networkInterface.SubnetMask);
					}

					existingIPs.Add(IPAddress.Parse(networkInterface.Address));
				}
				else
				{
					networkInterfacesWithoutAdress.Add(networkInterface);
				}
			}

			if (firstIp == null)
			{
				firstIp = DefaultValues.IoController.IpAddress;
			}

			if (subnetMask == null)
			{
				subnetMask = IpAddressHelper.SubnetMasks.ClassC;
			}

			// New addresses must stay at or below this limit, which is derived from the base
			// address and the mask.
			var maxIpAddress = IpAddressHelper.GetMaxAddress(firstIp, subnetMask);

			foreach (var networkInterface in networkInterfacesWithoutAdress)
			{
				// On a network with no addresses at all, the first interface gets the IO
				// controller default. Each later one searches past the addresses taken so far.
				var newIp = !existingIPs.Any() ? DefaultValues.IoController.IpAddress : IpAddressHelper.FindNextFreeIp(existingIPs, null, maxIpAddress);

				if (newIp == null)
				{
					return false;
				}

				networkInterface.Address = newIp.ToString();
				// Each assigned address is recorded at once, so the next interface cannot get the
				// same one.
				existingIPs.Add(newIp);
			}

			return true;
		}

		/// <summary>
		/// Sets the default device properties.
		/// </summary>
		/// <param name="productService">The product service.</param>
		/// <param name="device">The device.</param>
		public static void SetDefaultDeviceProperties(IProductService productService, Device device)
		{
			var deviceFamily = productService.GetDeviceFamily(device.DeviceTypeId);
			var deviceType = new DeviceType(device.DeviceTypeId, deviceFamily);
			var propertyGridItems = productService.GetDeviceProperties(deviceFamily, deviceType);

			if (propertyGridItems == null)
			{
				return;
			}

			foreach (var propertyGridItem in propertyGridItems)
			{
				var propValue = device.GetProperty(propertyGridItem.SettingName);

				if (propValue != null && propertyGridItem is PropertyGridComboBoxItem)
				{
					var propertyGridComboBoxItem = (PropertyGridComboBoxItem)propertyGridItem;
					var possibleValues = propertyGridComboBoxItem.PossibleValues;

					// A stored value that is not in the combo box's list is snapped to a listed
					// value. This only happens when the stored value is an integer string.
					if (possibleValues.All(p => p.Value != propValue))
					{
						int currentValue;
						// string containing an int value not found in current available values
						if (Int32.TryParse(propValue as String, out currentValue))
						{
							if (currentValue < 0)
							{
								// For a negative value, the largest listed value that is at or
								// below it is chosen. For example, with -10 and -1 listed, a value
								// of -5 becomes -10.
								var foundPossibleValues =
									possibleValues.Where(pV => Convert.ToInt32(pV.Value) <= currentValue)
									.OrderBy(pV => Convert.ToInt32(pV.Value));
								if (foundPossibleValues.Any())
								{
									var possibleValue = foundPossibleValues.Last();
									// If the chosen entry has an empty key, the first listed value
									// is used instead.
									if (!possibleValue.Key.Any())
									{
										possibleValue = possibleValues.First();
									}
									device.SetProperty(propertyGridItem.SettingName, possibleValue.Value);
								}
							}
							else
							{
								// For a value of zero or more, the smallest listed value that is
								// at or above it is chosen. For example, with 0, 10 and 20 listed,
								// a value of 15 becomes 20. A value above every listed value is
								// left as it is.
								var foundPossibleValues =
									possibleValues.Where(pV => Convert.ToInt32(pV.Value) >= currentValue)
									.OrderBy(pV => Convert.ToInt32(pV.Value));
								if (foundPossibleValues.Any())
								{
									var possibleValue = foundPossibleValues.First();
									// If the chosen entry has an empty key, the last listed value
									// is used instead.
									if (!possibleValue.Key.Any())
									{
										possibleValue = possibleValues.Last();
									}
									device.SetProperty(propertyGridItem.SettingName, possibleValue.Value);
								}
							}
						}
					}
				}

				// A default is written only when the property was never set. Values that are set,
				// even unlisted ones, are not replaced here.
				if (propValue == null && !String.IsNullOrEmpty(propertyGridItem.DefaultValue))
				{
					device.SetProperty(propertyGridItem.SettingName, propertyGridItem.DefaultValue);
				}
			}
		}

		/// <summary>
		/// Sets the master running mode for profibus if possible.
		/// </summary>
		/// <param name="productService">Specifies the product service.</param>
		/// <param name="solutionGraph">The solution graph.</param>
		/// <param name="networkInterfaces">The network interfaces.</param>
		public static void SetDefaultRunningModeProfibus(IProductService productService, ISolutionGraph solutionGraph, IEnumerable<Network.NetworkInterface> networkInterfaces)
		{
			var scannedNetworks = new List<Tuple<Network.Network, Boolean>>();
			foreach (var networkInterface in networkInterfaces)
			{
				if (Network.NetworkHelper.IsConnected(solutionGraph, networkInterface))
				{
					var device = solutionGraph.GetParent<Device>(networkInterface);
					if (null == device)
					{
						throw new SolutionGraphException("device not found");
					}

					var runningModes = GetRunningModes(productService, solutionGraph, networkInterface, device.DeviceTypeId);
					var networkHasMaster = NetworkHasMaster(solutionGraph, networkInterface, scannedNetworks);

					// Ask for articles running mode
					if (!runningModes.Master && !runningModes.Slave)
					{
						// An interface that supports neither mode is treated as slave-only.
						runningModes = new RunningModesTuple(false, true);
					}

					// An interface becomes master if its network has no master yet and it can be
					// one. An interface that can only be master always becomes master, even on a
					// network that already has one.
					if (!networkHasMaster && runningModes.Master || runningModes.Master && !runningModes.Slave)
					{
						networkInterface.RunningMode = "Master";

						// Update scannedNetworks for second pass
						var network = Network.NetworkHelper.GetNetwork(solutionGraph, networkInterface);
						// The cache is updated so later interfaces on this network see that a
						// master now exists. Only a network already in the cache is updated.
						var t = scannedNetworks.FirstOrDefault(tp => tp.Item1 == network);
						if (t != null)
						{
							scannedNetworks.Remove(t);
							scannedNetworks.Add(Tuple.Create(network, true));
						}
					}
					// otherwise set slave if possible
					else if (runningModes.Slave)
					{
						networkInterface.RunningMode = "Slave";
					}
				}
			}
		}

	    /// <summary>
		/// Generates default running modes and sets them for the given network.
		/// </summary>
		/// <param name="productService">Specifies the product service.</param>
		/// <param name="solutionGraph">Solution Graph</param>
		/// <param name="network"></param>
		public static void SetNetworkingDefaults(IProductService productService, ISolutionGraph solutionGraph, Network.Network network)
		{
			var networkInterfaces = Network.NetworkHelper.GetConnectedNetworkInterfaces(solutionGraph, network);

			switch (network.NetworkType)
			{
				case ("Ethernet"):
				case ("Profinet"):
					{
						// The mask is set before the addresses, because address assignment reads
						// each interface's mask to find its range.
						SetDefaultSubnetMaskProfinet(networkInterfaces);
						SetDefaultAddressProfinet(solutionGraph, network);
					}
					break;
				case ("Profibus"):
					{
						// Running modes are set first, because Profibus addressing looks for the
						// master interface to give it address 2.
						SetDefaultRunningModeProfibus(productService, solutionGraph, networkInterfaces);
						SetDefaultAddressProfibus(solutionGraph, network);
					}
					break;
				default:
					throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Sets the default subnet mask for Profinet network interfaces.
		/// </summary>
		/// <param name="networkInterfaces"></param>
		public static void SetDefaultSubnetMaskProfinet(IEnumerable<Network.NetworkInterface> networkInterfaces)
		{
			foreach (var networkInterface in networkInterfaces)
			{
				// Any mask already set is overwritten with the class C mask.
				networkInterface.SubnetMask = IpAddressHelper.SubnetMasks.ClassC.ToString();
			}
		}

		/// <summary>
		/// Sets the simatic siplus catalog.
		/// </summary>
		/// <param name="device"></param>
		/// <param name="productService"></param>
		public static void SetSimaticSiplusCatalog(Device device, IProductService productService)
		{
			var simaticProp = device.GetProperty("SimaticCatalog") as string;
			var siplusProp = device.GetProperty("SiplusCatalog") as string;
			var deviceFamily = productService.GetDeviceFamily(device.DeviceTypeId);
			var deviceType = productService.GetDeviceTypes(deviceFamily, EditionsFilterMode.None).FirstOrDefault(type => type.Name == device.DeviceTypeId);
			var deviceTypeProperties = productService.GetDeviceProperties(deviceFamily, deviceType);
			var hasSiplusConditions = FilterHelperSiplus.HasSiplusConditions(device);

			// If both catalogs are switched off, the Simatic catalog is switched back on so that
			// at least one is active.
			if (simaticProp == Boolean.FalseString && siplusProp == Boolean.FalseString)
			{
				device.SetProperty("SimaticCatalog", Boolean.TrueString);
				return;
			}

			// When the device has Siplus conditions, only the Siplus catalog should be active, so
			// the Simatic catalog is switched off.
			if (hasSiplusConditions)
			{
				if (siplusProp == Boolean.FalseString)
				{
					device.SetProperty("SiplusCatalog", Boolean.TrueString);
				}

				if (simaticProp == Boolean.TrueString)
				{
					device.SetProperty("SimaticCatalog", Boolean.FalseString);
				}
				return;
			}

			// A temperature range beyond the device type's defaults adds the Siplus catalog, and
			// the Simatic setting is left as it is.
			if (FilterHelperSiplus.MinTemperatureLessThanDefault(device, deviceTypeProperties)
				|| FilterHelperSiplus.MaxTemperatureGreaterThanDefault(device, deviceTypeProperties))
			{
				if (siplusProp == Boolean.FalseString)
				{
					device.SetProperty("SiplusCatalog", Boolean.TrueString);
				}
				return;
			}

		}

		/// <summary>
		/// Sets the rack to shortest possible rack.
		/// </summary>
		/// <param name="rack">The rack.</param>
		/// <param name="availableRacks">Contains all possible racks</param>
		/// <param name="modulesInRackWidth">The length of the modules that have been plugged</param>
		public static void SetToShortestPossibleRack(Rack rack, IEnumerable<KeyValuePair<string, double>> availableRacks, double modulesInRackWidth)
		{
			// round length to work around float imprecisions
			var roundedModulesInRackWidth = Math.Round(modulesInRackWidth, 5);
			// Select a rack and check if we can change it to a smaller which still contains all modules
			foreach (var possibleRack in availableRacks.Where(possibleRack => roundedModulesInRackWidth <= possibleRack.Value).OrderBy(possibleRack => possibleRack.Value))
			{
				// Don't change rack if no shorter rack is available
				if (possibleRack.Key == rack.Mlfb)
				{
					// Only the shortest rack that fits is considered. If that is the current rack,
					// nothing changes. For example, with racks of 0.16, 0.48 and 0.83 and a module
					// width of 0.3, the rack becomes the 0.48 one.
					break;
				}

				// change mlfb to new rack mlfb -> Plugged modules will remain plugged
				rack.Mlfb = possibleRack.Key;
				break;
			}
		}
	}
}

/*
 * Brings a solution graph loaded from a file of another version into the shape the current code
 * expects. InvestigateSolutionGraph runs a fixed series of Check methods, and several of them only
 * run for files older than a version threshold. Most checks only inspect the graph and append
 * closures to _repairActions, so the graph stays unchanged while the later checks read it.
 * CheckConfigurationOptions is the exception: it creates its container and base option at once.
 * Rectify then runs the queued closures in insertion order, so each repair sees the effect of the
 * repairs queued before it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.Text;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.IoSystems.M;
using Cyravex.Business.SelectionTool.Specific.Plugs;
using Cyravex.Business.SelectionTool.Specific.SitopPsu8600;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.Reflection;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Platform.File
{
	/// <summary>
	/// One instance is bound to the graph and services passed to its constructor, and it keeps one
	/// repair queue per investigation.
	/// </summary>
	public class TiaFileSolutionGraphRepairer
	{
		private readonly IIpcService _ipcService;
		private readonly ILocaleAppComponent _localeAppComponent;
		private readonly IProductService _productService;
		private readonly ISolutionGraph _solutionGraph;
		private readonly IGroupService _groupService;
		private readonly ISolutionGraphRepairService _solutionGraphRepairService;
		private readonly ITextAppComponent _textAppComponent;
		/// <summary>
		/// Article group names handed to SolutionProductHelper when looking for plugged modules in
		/// ET200_M racks.
		/// </summary>
		private static readonly string[] ProfiBusImGroups = {"Interfacemodule", "Profibus"};
		/// <summary>
		/// The queue of pending repairs. InvestigateSolutionGraph replaces it with a new list on
		/// each call that gets past the version check, and Rectify drains it.
		/// </summary>
		private IList<Action> _repairActions;

		/// <summary>
		/// Only stores collaborators. No graph access happens until InvestigateSolutionGraph is
		/// called.
		/// </summary>
		public TiaFileSolutionGraphRepairer(ISolutionGraph solutionGraph, IProductService productService, IIpcService ipcService, ITextAppComponent textAppComponent, ILocaleAppComponent localeAppComponent, ISolutionGraphRepairService solutionGraphRepairService, IGroupService groupService)
		{
			if (null == solutionGraph) throw new ArgumentNullException(nameof(solutionGraph));
			if (null == productService) throw new ArgumentNullException(nameof(productService));
			if (null == ipcService) throw new ArgumentNullException(nameof(ipcService));
			if (null == textAppComponent) throw new ArgumentNullException(nameof(textAppComponent));
			if (null == solutionGraphRepairService) throw new ArgumentNullException(nameof(solutionGraphRepairService));
			if (null == groupService) throw new ArgumentNullException(nameof(groupService));

			_solutionGraph = solutionGraph;
			_productService = productService;
			_ipcService = ipcService;
			_textAppComponent = textAppComponent;
			_localeAppComponent = localeAppComponent;
			_solutionGraphRepairService = solutionGraphRepairService;
			_groupService = groupService;
		}

		/// <summary>
		/// Runs as a queued action. It creates a project named from localized text under the
		/// solution, then moves every PlantConfiguration device into it.
		/// </summary>
		private void AddPlantConfigurationsGroup()
		{
			var solution = _solutionGraph.GetSolution();
			var plantConfigurationName = _textAppComponent.GetText("SolutionNavigation.PlantConfigurations");
			var group = _solutionGraph.CreateProject(solution, plantConfigurationName);
			// The lazy query is materialized first, so the same device set is both unplugged and
			// re-plugged.
			var plantConfigurations = GetPlantConfigurations().ToList();
			// Unplug takes Identifiable and Plug takes Device, hence the two OfType filters over
			// one list.
			_solutionGraph.UnPlug(plantConfigurations.OfType<Identifiable>().ToArray());
			_solutionGraph.Plug(group, plantConfigurations.OfType<Device>().ToArray());
		}

		/// <summary>
		/// Scales an existing SumCurrent by the factor and writes it back in invariant culture.
		/// Modules without SumCurrent are left alone. Example: SumCurrent "2.5" with factor 0.8
		/// becomes "2".
		/// </summary>
		private static void AdjustSumCurrent(Module module, double concurrencyFactor)
		{
			if (!module.Properties.ContainsKey("SumCurrent")) return;

			var sumCurrent = GetDoubleProperty(module, "SumCurrent");
			var sumCurrentWithConcurrency = sumCurrent * concurrencyFactor;
			module.SetProperty("SumCurrent", sumCurrentWithConcurrency.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Collects the acknowledged rule entries of all devices into one set, so duplicates
		/// collapse. It queues removal of the property from each device and then one action that
		/// stores the union on the solution. It returns true only when at least one entry was
		/// found.
		/// </summary>
		private bool CheckAcknowledgebalRulesState()
		{
			var allAcknowledgeRules = new HashSet<object>();

			foreach(var device in  _solutionGraph.GetIdentifiables<Device>())
			{
				var ack = device.GetProperty("AcknowledgedInfoRuleConstraintViolations")
					as ScalarTypeList<object>;

				if (null != ack)
				{
					ack.ForEach(rule => allAcknowledgeRules.Add(rule));
					_repairActions.Add(() => device.RemoveProperty("AcknowledgedInfoRuleConstraintViolations"));
				}
			}

			if (!allAcknowledgeRules.Any())
				return false;

			// The solution is looked up only when there is something to move, so a graph without
			// acknowledgements never reaches the throw.
			var solution = SolutionHelper.GetSolution(_solutionGraph);

			if (null == solution)
				throw new Exception("solution is not set");

			_repairActions.Add(() => solution.SetProperty("AcknowledgedInfoRuleConstraintViolations",
				allAcknowledgeRules.ToScalarTypeList<object>(), true));

			return true;
		}

		/// <summary>
		/// Reconciles each node's class with the catalog article type. An Accessory whose type is
		/// "M" becomes a Module, and a Module whose type is "A" becomes an Accessory.
		/// </summary>
		private void CheckArticleTypes()
		{
			foreach(var accessory in _solutionGraph.GetIdentifiables<Accessory>())
			{
				if (_productService.GetArticleType(accessory.Mlfb) == "M")
					_repairActions.Add(() => ConvertToModule(accessory));
			}

			foreach(var module in _solutionGraph.GetIdentifiables<Module>())
			{
				if (_productService.GetArticleType(module.Mlfb) == "A")
					_repairActions.Add(() => ConvertToAccessory(module));
			}
		}

		/// <summary>
		/// Only devices with at least one rack module carrying ConcurrencyFactor are queued.
		/// ET200_S and ET200_PRO share one fix, while ET200_SP has its own fix with an infeed rule.
		/// </summary>
		private void CheckConcurrencyFactor()
		{
			var devices = _solutionGraph.GetIdentifiables<Device>().ToList();

			var allEt200Sps = devices.Where(d => d.DeviceTypeId == "ET200_SP");
			_repairActions.AddRange(allEt200Sps.Where(HasConcurrencyFactors).Select(d => new Action(() => FixConcurrencyFactorEt200Sp(d))));

			var allEt200SPorEt200Pro = devices.Where(d => d.DeviceTypeId == "ET200_S");
			_repairActions.AddRange(allEt200SPorEt200Pro.Where(HasConcurrencyFactors).Select(d => new Action(() => FixConcurrencyFactorEt200SEt200Pro(d))));

			var allEt200SPorEt200Pro2 = devices.Where(d => d.DeviceTypeId == "ET200_PRO");
			_repairActions.AddRange(allEt200SPorEt200Pro2.Where(HasConcurrencyFactors).Select(d => new Action(() => FixConcurrencyFactorEt200SEt200Pro(d))));
		}

		/// <summary>
		/// Acts only when an ET200_SP device has ConfigurationControl set and the solution has no
		/// configuration option container yet. A graph that already has containers is left
		/// untouched.
		/// </summary>
		private void CheckConfigurationOptions()
		{
			var allEtsp = _solutionGraph.GetIdentifiables<Device>().Where(device => device.DeviceTypeId == "ET200_SP").ToList();
			var etsps = allEtsp.Where(device => device.GetBooleanPropery("ConfigurationControl")).ToList();

			if (!etsps.Any()) return;
			var projekt = _solutionGraph.GetSolution();

			if (ConfigurationOptionHelper.GetConfigurationOptionContainers(_solutionGraph, projekt).Any())
				return;

			// These two calls change the graph immediately, not through the queue. That way the
			// base option already exists when the queued FixOldConfigurationOption actions look it
			// up.
			ConfigurationOptionHelper.CreateNewContainerIfNeeded(projekt, _solutionGraph);
			ConfigurationOptionHelper.AddBaseOptionIfNeeded(_solutionGraph, _textAppComponent);

			_repairActions.AddRange(etsps.Select(device => new Action(() => FixOldConfigurationOption(device))));
		}

		/// <summary>
		/// Keeps the first Solution among the root nodes and queues removal of every other root
		/// identifiable. A second Solution triggers a Trace assertion, and it is still queued for
		/// removal.
		/// </summary>
		private void CheckCountOfRootElements()
		{
			var idents = from i in _solutionGraph.RootNodes.OfType<Identifiable>() select i;
			Solution solution = null;

			foreach(var ident in idents)
			{
				if (null == solution && ident is Solution)
				{
					solution = ident as Solution;
					continue;
				}

				// A separate local gives each queued removal its own element.
				var element = ident;

				if (element is Solution)
					Trace.Assert(false, "solutionGraph has more than one solution. Which solution must  to be removed?");
				
				_repairActions.Add(() => _solutionGraph.Remove(element));
			}
		}

		/// <summary>
		/// Queues removal of every Dc24Volt network interface that belongs to a SitopSystem device.
		/// </summary>
		private void CheckDvUsvNetworkInterfaces()
		{
			var sitops = _solutionGraph.GetDevices().Where(d => d.DeviceTypeId == "SitopSystem");

			foreach (var networkInterface in sitops.SelectMany(sitop => _solutionGraph.GetNetworkInterfaces(sitop)
				.Where(n => n.NetworkType == "Dc24Volt")))
			{
				_repairActions.Add(() => _solutionGraph.Remove(networkInterface));
			}
		}

		private void CheckEt200Mp()
		{
			// Every ET200_MP device gets a queued PM slot rename.
			var allEt200Mp = _solutionGraph.GetIdentifiables<Device>().ToList().Where(d => d.DeviceTypeId == "ET200_MP").ToList();

			_repairActions.AddRange(allEt200Mp.Select(device => new Action(() => FixPowerModuleSlotName(device))));
		}

		/// <summary>
		/// Looks up the IPC type structure for "FieldPgM5". It queues a number update for each
		/// non-accessory article on a FieldPgM5 IPC device when PreSelectIpcOptions returns false
		/// for that article's order number.
		/// </summary>
		private void CheckFieldPgM5()
		{
			var solutionDevices = _solutionGraph.GetIdentifiables<Device>();

			if (null == solutionDevices) return;

			var ipcFamilyStructure = _ipcService.GetIpcFamilyStructure();
			var ipcTypes = _ipcService.GetIpcTypes(ipcFamilyStructure);

			// Evaluates to null when GetIpcTypes yields nothing, and the method then returns
			// early.
			var ipcTypeStructure = ipcTypes.Select(ipcType => _ipcService.GetIpcTypeStructure("FieldPgM5")).FirstOrDefault();

			if (null == ipcTypeStructure) return;

			foreach (var device in solutionDevices)
			{
				// An exception for one device is logged as a warning, so the remaining devices are
				// still checked.
				try
				{
					if (device.DeviceTypeId != "FieldPgM5") continue;
					if (!IpcHelper.IsIpc(_productService, device.DeviceTypeId)) continue;

					foreach (var article in _solutionGraph.GetArticles<Article>(device))
					{
						if (article is Accessory)
							continue;
						if(!_ipcService.PreSelectIpcOptions(ipcTypeStructure, article.Mlfb, false))
							_repairActions.Add(() => SetIpcMlfbToCurrentVersion(ipcTypeStructure, article));
					}
				}
				catch (Exception e)
				{
					ServiceLocator.Current.GetInstance<ILogger>().Warning(e, e);
				}
			}
		}

		/// <summary>
		/// Replaces order numbers found in Mlfbs.MlfbMappingForeignProducts. The mapped value is
		/// read when the action runs, using the article's order number at that moment.
		/// </summary>
		private void CheckForeignProducts()
		{
			foreach (var article in _solutionGraph.GetIdentifiables<Article>())
			{
				if (Mlfbs.MlfbMappingForeignProducts.ContainsKey(article.Mlfb))
					_repairActions.Add(() => SetArticleMlfb(article, Mlfbs.MlfbMappingForeignProducts[article.Mlfb]));
			}
		}

		/// <summary>
		/// Queues removal of plugs in the "NetworkArticle" container that have no transmission
		/// medium attached. If the container is missing, nothing is queued.
		/// </summary>
		private void CheckForEmptyPlugs()
		{
			var networkArticleContainer = SolutionHelper.GetArticleContainer(_solutionGraph, "NetworkArticle");

			if (null == networkArticleContainer) return;

			var plugs = ArticleContainerHelper.GetArticles<Plug>(_solutionGraph, networkArticleContainer);
			// Enumerates a snapshot of the container's plugs.
			var plugsClone = plugs.ToList();

			foreach (var plug in plugsClone)
			{
				if (!_solutionGraph.GetTransmissionMediums((IConnector)plug).ToList().Any())
					_repairActions.Add(() => _solutionGraph.Remove(plug));
			}
		}

		/// <summary>
		/// Queues FixSlotNames for a device when any of its racks has only unnamed slots. A rack
		/// with no slots also passes the All test, and a device with several such racks is queued
		/// once per rack.
		/// </summary>
		private void CheckForEmptySlotNames()
		{
			var allDevices = _solutionGraph.GetIdentifiables<Device>();
			if (null == allDevices) return;
			foreach (var currentDevice in allDevices)
			{
				foreach (var rack in _solutionGraph.GetRacks(currentDevice).ToList())
				{
					if (_solutionGraph.GetSlots(rack).OrderBy(s => s.SlotPositionInRack).ToList().All(slot => string.IsNullOrEmpty(slot.Name)))
						_repairActions.Add(() => FixSlotNames(currentDevice));
				}
			}
		}

		/// <summary>
		/// For ET200_M devices with a plugged Interfacemodule or Profibus module, a first rack that
		/// still has a slot named "3" gets its slots renamed through the IoSystems M helper.
		/// </summary>
		private void CheckForEt200MImProfibusSlot3()
		{
			foreach (var device in _solutionGraph.GetIdentifiables<Device>().Where(device => device.DeviceTypeId == "ET200_M"))
			{
				if (!SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device, ProfiBusImGroups, _solutionGraph, _productService, false).Any())
					continue;

				var rack = _solutionGraph.GetRacks(device).FirstOrDefault();
				if (null == rack)
					return;

				if(_solutionGraph.GetSlots(rack).OrderBy(s => s.SlotPositionInRack).ToList().Any(s => s.Name == "3"))
					_repairActions.Add(() => Cyravex.Business.SelectionTool.Specific.IoSystems.M.Helper.RenameSlots("Profibus", rack, _solutionGraph));
			}
		}

		/// <summary>
		/// Moves a UserSelections property from an association to the association's Source node.
		/// The value is read now and captured, so the removal queued just before the set does not
		/// lose it.
		/// </summary>
		private void CheckGraphPropertiesUserSelections()
		{
			foreach (var identifiableAssociation in _solutionGraph.GetIdentifiableAssociations())
			{
				var userSelections = identifiableAssociation.GetProperty("UserSelections");
				if (userSelections == null)
					continue;

				_repairActions.Add(() => identifiableAssociation.RemoveProperty("UserSelections"));
				_repairActions.Add(() => identifiableAssociation.Source.SetProperty("UserSelections", userSelections));
			}
		}

		/// <summary>
		/// Queues a disconnect for every interface whose network type NetworkTypes says is
		/// incompatible with the network it is attached to.
		/// </summary>
		private void CheckNetworkAndNetworkInterfaces()
		{
			var networks = _solutionGraph.GetIdentifiables<Network>();

			if (null == networks) return;

			foreach (var network in networks)
			{
				foreach (var networkInterface in _solutionGraph.GetNetworkInterfaces(network).Where(ni => !NetworkTypes.IsNetworkWithNetworkInterfaceCompatible(network.NetworkType, ni.NetworkType)))
				{
					_repairActions.Add(() => Disconnect(networkInterface, network));
				}
			}
		}

		/// <summary>
		/// Queues a rebuild of the network interfaces of every article on every device except
		/// "OtherDevice". IPC devices update non-accessory articles through the IPC service, while
		/// all other devices rebuild from catalog data in SetNetworkInterfacesAndPorts.
		/// </summary>
		private void CheckNetworkInterfaceAndPortContext()
		{
			var allDevices = _solutionGraph.GetIdentifiables<Device>();

			if (null == allDevices) return;

			foreach (var currentDevice in from device in allDevices
			                              where device.DeviceTypeId != "OtherDevice"
			                              select device)
			{
				// The try only covers reading the graph and queuing the actions. The actions
				// themselves run later in Rectify, outside this handler.
				try
				{
					var articles = _solutionGraph.GetArticles<Article>(currentDevice);
					var isIpc = IpcHelper.IsIpc(_productService, currentDevice.DeviceTypeId);
					foreach (var article in articles)
					{
						var art = article;
						if (isIpc)
						{
							if (!(article is Accessory))
								_repairActions.Add(() => SetIpcNetworkInterfaces(art));
						}
						else
						{
							_repairActions.Add(() => SetNetworkInterfacesAndPorts(art));
						}
					}
				}
				catch (Exception e)
				{
					ServiceLocator.Current.GetInstance<ILogger>().Warning(e, e);
				}
			}
		}

		/// <summary>
		/// Dc24Volt interfaces that are not yet flagged CreatedByAutoRule are queued for conversion
		/// by FixOldDc24VoltNetworkInterface.
		/// </summary>
		private void CheckOldDc24VNetworkInterfaces()
		{
			var networkInterfaces = from ni in _solutionGraph.GetIdentifiables<NetworkInterface>() where "Dc24Volt" == ni.NetworkType select ni;
			foreach (var currentNetworkInterface in networkInterfaces.Where(ni => !CreatedByAutoRule(ni)))
			{
				var networkInterface = currentNetworkInterface;
				_repairActions.Add(() => FixOldDc24VoltNetworkInterface(networkInterface));
			}
		}

		/// <summary>
		/// Renames the type and name of IWLAN and Anlagenkonfiguration devices with an "old_"
		/// prefix, so "IWLAN" becomes "old_IWLAN". It returns true when any such device exists.
		/// </summary>
		private bool CheckOldIwlanDevices()
		{
			var iwlanDevices = _solutionGraph.GetIdentifiables<Device>()
			                                 .Where(d => d.DeviceTypeId == "IWLAN" || d.DeviceTypeId == "Anlagenkonfiguration")
			                                 .ToList();

			foreach (var iwlanDevice in iwlanDevices)
			{
				// Both lambdas read the current value when they run, so each value gets the prefix
				// exactly once per queued action.
				_repairActions.Add(() => iwlanDevice.DeviceTypeId = "old_" + iwlanDevice.DeviceTypeId);
				_repairActions.Add(() => iwlanDevice.Name = "old_" + iwlanDevice.Name);
			}
			
			return iwlanDevices.Any();
		}

		/// <summary>
		/// Returns whether any PlantConfiguration device exists, and if so queues a single
		/// regrouping action for all of them.
		/// </summary>
		private bool CheckOldPlantConfigurations()
		{
			var isOld = GetPlantConfigurations().Any();

			if (isOld)
			{
				_repairActions.Add(AddPlantConfigurationsGroup);
			}

			return isOld;
		}

		/// <summary>
		/// Works like CheckOldIwlanDevices, but for whatever device type ids the caller passes.
		/// </summary>
		private bool CheckOldUserSelectionDevices(params string[] deviceTypes)
		{
			var devices = _solutionGraph.GetIdentifiables<Device>()
			                            .Where(d => deviceTypes.Contains(d.DeviceTypeId))
			                            .ToList();

			foreach (var device in devices)
			{
				_repairActions.Add(() => device.DeviceTypeId = "old_" + device.DeviceTypeId);
				_repairActions.Add(() => device.Name = "old_" + device.Name);
			}

			return devices.Any();
		}

		/// <summary>
		/// Ports without Sort get the first missing sort number of their interface. The number is
		/// computed when the action runs, after earlier port actions have already set their Sort.
		/// </summary>
		private void CheckPortSort()
		{
			foreach (var currentPort in from port in _solutionGraph.GetIdentifiableAssociations<Port>() where !port.Sort.HasValue select port)
			{
				var port = currentPort;
				_repairActions.Add(() => port.Sort = NetworkHelper.GetFirstMissingPortSort(_solutionGraph, port.NetworkInterface));
			}
		}

		/// <summary>
		/// Profibus interfaces with an address that int.TryParse rejects get their address cleared.
		/// For example, "5" is kept and "5a" is cleared. Empty addresses are not queued at all.
		/// </summary>
		private void CheckProfibusNetworkInterfaceAddress()
		{
			var profibusNis = from ni in _solutionGraph.GetIdentifiables<NetworkInterface>()
			                  where ni.NetworkType == "Profibus" && !string.IsNullOrEmpty(ni.Address)
			                  select ni;

			foreach (var networkInterface in profibusNis)
			{
				int res;
				if (!int.TryParse(networkInterface.Address, out res))
				{
					_repairActions.Add(() => networkInterface.Address = null);
				}
			}
		}

		/// <summary>
		/// Turns each "Profinet" network into "Ethernet". Two Replace calls are needed because
		/// string.Replace is case-sensitive. With localized text "Ethernet", the name "PROFINET_1"
		/// becomes "Ethernet_1".
		/// </summary>
		private void CheckProfinetNetwork()
		{
			var networks = _solutionGraph.GetIdentifiables<Network>();

			if (null == networks) return;

			foreach (var network in networks)
			{
				if (network.NetworkType == "Profinet")
				{
					var ethernetName = _textAppComponent.GetText("Ethernet");
					_repairActions.Add(() => network.NetworkType = "Ethernet");
					_repairActions.Add(() => network.Name = network.Name.Replace("Profinet", ethernetName));
					_repairActions.Add(() => network.Name = network.Name.Replace("PROFINET", ethernetName));
				}
			}
		}

		/// <summary>
		/// For each accessory in the SitopPsu8600 device type, its parent device is retyped to
		/// SitopPsu8600 if needed. A conversion is queued when PowerSupplyConverter says it is
		/// needed.
		/// </summary>
		private void CheckPsu8600()
		{
			var powerSupplyConverter = new PowerSupplyConverter(_solutionGraph, _productService);

			var psu8600 = _solutionGraph.GetIdentifiables<Accessory>()
			                            .Where(article => _productService.IsMemberOfDeviceType(article.Mlfb, "SitopPsu8600"));

			foreach (var article in psu8600)
			{
				var device = _solutionGraph.GetParent<Device>(article);

				if (device.DeviceTypeId != "SitopPsu8600")
				{
					_repairActions.Add(() => device.DeviceTypeId = "SitopPsu8600");
				}

				// NeedBeConverted is evaluated now, against the device before any queued retyping
				// has run.
				if (powerSupplyConverter.NeedBeConverted(device, article.Mlfb))
				{
					_repairActions.Add(() => powerSupplyConverter.Convert(device, article.Mlfb));
				}
			}
		}

		/// <summary>
		/// RuntimeOptions devices whose stored option string selects "Cpu" are retyped to
		/// RuntimeOptionsCPU. The lazy group stops at the first semicolon, so
		/// "RuntimeOptions.MainPage.RuntimeOptionType:Cpu;x" yields "Cpu".
		/// </summary>
		private bool CheckRuntimeOptionsDevices()
		{
			var devices = _solutionGraph.GetIdentifiables<Device>()
			                            .Where(device => device.DeviceTypeId == "RuntimeOptions")
			                            .ToList();

			foreach (var device in devices)
			{
				var stringMode = device.GetStringPropery("RuntimeOptions");
				var regex = new Regex(@"RuntimeOptions.MainPage.RuntimeOptionType:(.*?);");
				var match = regex.Match(stringMode);
				if (match.Success && match.Groups.Count > 1 && match.Groups[1].Value == "Cpu")
				{
					_repairActions.Add(() => device.DeviceTypeId = "RuntimeOptionsCPU");
				}
			}

			return true;
		}

		/// <summary>
		/// Three fixes are queued per S7_1500 device, grouped by fix. Every Profibus fix runs
		/// first, then every PM rename, then every slot 32 fix.
		/// </summary>
		private void CheckS71500()
		{
			var allS71500 = _solutionGraph.GetIdentifiables<Device>().ToList().Where(d => d.DeviceTypeId == "S7_1500").ToList();

			_repairActions.AddRange(allS71500.Select(device => new Action(() => FixS71500S71516ProfibusInterface(device))));
			_repairActions.AddRange(allS71500.Select(device => new Action(() => FixPowerModuleSlotName(device))));
			_repairActions.AddRange(allS71500.Select(device => new Action(() => FixSlot32(device))));
		}

		/// <summary>
		/// A graph that already has SizerDriveSystemProject devices gets only the count and lock
		/// update. Otherwise, projects with a SizerConfiguration property get converted, and the
		/// other projects that hold SizerDriveSystem devices have those devices removed.
		/// </summary>
		private void CheckSizer()
		{
			var sizerDevices = _solutionGraph.GetIdentifiables<Device>()
			                                 .Where(device => device.DeviceTypeId == "SizerDriveSystemProject").ToList();

			if (sizerDevices.Any())
			{
				_repairActions.AddRange(sizerDevices.Select(p => new Action(() => FixOldSizerProjectWithoutConfiguration2(p))));
				return;
			}

			var allProjects = _solutionGraph.GetIdentifiables<Project>().ToList();
			var oldPojects = allProjects.Where(project => project.GetProperty("SizerConfiguration") != null).ToList();

			if (oldPojects.Any())
			{
				_repairActions.AddRange(oldPojects.Select(p => new Action(() => FixOldSizerProject(p))));
			}

			var oldProjectsWithoutConfiguration = allProjects.Except(oldPojects)
			                                                 .Where(project => _solutionGraph.GetDevices(project).Any(
				                                                 device => device.DeviceTypeId == "SizerDriveSystem")).ToList();
			if (oldProjectsWithoutConfiguration.Any())
			{
				_repairActions.AddRange(oldProjectsWithoutConfiguration.Select(p => new Action(() => FixOldSizerProjectWithoutConfiguration(p))));
			}
		}

		/// <summary>
		/// A hidden slot becomes visible again when its module's catalog SlotCount is absent or
		/// equal to 1. Empty hidden slots are skipped.
		/// </summary>
		private void CheckSlotVisibility()
		{
			var slots = _solutionGraph.GetIdentifiableAssociations<Slot>();

			if (null == slots) return;

			foreach (var slot in slots)
			{
				if (!slot.Visible)
				{
					var module = SlotHelper.GetModule(_solutionGraph, slot);

					if (null == module) continue;

					var slotCount = _productService.GetArticlePropertyValue(module.Mlfb, "SlotCount");

					if (slotCount.IsNull || slotCount.NumberValueIsEqual(1))
						_repairActions.Add(() => slot.Visible = true);
				}
			}
		}

		/// <summary>
		/// Retypes the parent device to ScalanceXB000 when an article's order number is in
		/// Mlfbs.Xb000. Articles without a parent device are skipped.
		/// </summary>
		private void CheckXb000DeviceType()
		{
			var xb000SList = from xb000S in _solutionGraph.GetIdentifiables<Article>()
			                 where Mlfbs.Xb000.GetAll().Contains(xb000S.Mlfb)
			                 select xb000S;

			foreach (var currentxb000 in xb000SList)
			{
				var xb000 = currentxb000;
				var device = _solutionGraph.GetParent<Device>(xb000);

				if ((null != device) && (device.DeviceTypeId != "ScalanceXB000"))
				{
					_repairActions.Add(() => device.DeviceTypeId = "ScalanceXB000");
				}
			}
		}

		/// <summary>
		/// Same as CheckXb000DeviceType, but for the three listed order numbers and the
		/// ScalanceXC100 type.
		/// </summary>
		private void CheckXc100DeviceType()
		{
			var xc100SList = from xc100S in _solutionGraph.GetIdentifiables<Article>()
			                 where (xc100S.Mlfb == "6GK5100-4AW00-2FA2") || (xc100S.Mlfb == "6GK5100-4AV00-2FA2") || (xc100S.Mlfb == "6GK5100-4AV00-2DA2")
			                 select xc100S;

			foreach (var currentxc100 in xc100SList)
			{
				var xc100 = currentxc100;
				var device = _solutionGraph.GetParent<Device>(xc100);

				if ((null != device) && (device.DeviceTypeId != "ScalanceXC100"))
				{
					_repairActions.Add(() => device.DeviceTypeId = "ScalanceXC100");
				}
			}
		}

		/// <summary>
		/// Same as CheckXb000DeviceType, but for Mlfbs.Xf200 and the ScalanceXF200 type.
		/// </summary>
		private void CheckXf200DeviceType()
		{
			var xf200SList = from xf200S in _solutionGraph.GetIdentifiables<Article>()
			                 where Mlfbs.Xf200.GetAll().Contains(xf200S.Mlfb)
			                 select xf200S;

			foreach (var currentxf200 in xf200SList)
			{
				var xf200 = currentxf200;
				var device = _solutionGraph.GetParent<Device>(xf200);

				if ((null != device) && (device.DeviceTypeId != "ScalanceXF200"))
				{
					_repairActions.Add(() => device.DeviceTypeId = "ScalanceXF200");
				}
			}
		}

		/// <summary>
		/// Replaces a Module node with an Accessory of the same order number. Properties are
		/// copied, but the accessory's own Type is restored so the element type matches its new
		/// class.
		/// </summary>
		private void ConvertToAccessory(Module module)
		{
			var accessory = new Accessory(module.Mlfb);

			var oldGraphElementType = accessory.Type;
			module.CopyPropertiesTo(accessory);
			accessory.Type = oldGraphElementType;

			IGraph graph = _solutionGraph;
			// Edge lists are copied before the node is removed, so they can be reattached to the
			// replacement.
			var incomingEdges = graph.GetIncomingEdges(module).ToList();
			var outgoingEdges = graph.GetOutgoingEdges(module).ToList();

			graph.UncheckedRemoveNode(module);
			graph.AddNode(accessory);

			foreach (var edge in incomingEdges)
			{
				// For a Slot edge, the code looks for a non-Slot edge entering the slot edge's
				// source. If it finds one, the accessory is linked to that edge's source node by a
				// new IdentifiableAssociation instead of through the slot.
				if (edge is Slot)
				{
					var slot = edge.Source;
					var node = graph.GetIncomingEdges(slot).FirstOrDefault(x => !(x is Slot))?.Source;

					if (null == node)
					{
						edge.Target = accessory;
					}
					else
					{
						edge.Target = edge.Source;
						var association = new IdentifiableAssociation
						{
							Target = accessory,
							Source = node
						};

						graph.AddEdge(association);
					}
				}
				else
				{
					edge.Target = accessory;
				}
			}

			foreach (var edge in outgoingEdges)
			{
				edge.Source = accessory;
			}
		}

		/// <summary>
		/// The reverse of ConvertToAccessory. Every incoming and outgoing edge of the accessory is
		/// moved onto the new Module unchanged, with no special case for slots.
		/// </summary>
		private void ConvertToModule(Accessory accessory)
		{
			var module = new Module(accessory.Mlfb);

			var oldGraphElementType = module.Type;
			accessory.CopyPropertiesTo(module);
			module.Type = oldGraphElementType;

			IGraph graph = _solutionGraph;
			var incomingEdges = graph.GetIncomingEdges(accessory).ToList();
			var outgoingEdges = graph.GetOutgoingEdges(accessory).ToList();

			graph.UncheckedRemoveNode(accessory);
			graph.AddNode(module);

			foreach (var edge in incomingEdges)
			{
				edge.Target = module;
			}

			foreach (var edge in outgoingEdges)
			{
				edge.Source = module;
			}
		}

		private static bool CreatedByAutoRule(NetworkInterface networkInterface)
		{
			return networkInterface.GetBooleanPropery("CreatedByAutoRule");
		}

		/// <summary>
		/// The check runs when the queued action executes. By then earlier actions may have changed
		/// the graph, so an interface or network that is no longer present makes this a no-op.
		/// </summary>
		private void Disconnect(NetworkInterface networkInterface, Network network)
		{
			//Networktyp unterstützt nicht alle NetworkInterfaceTypen mehr
			if (!_solutionGraph.ExistsIdentifiable(networkInterface) || !_solutionGraph.ExistsIdentifiable(network))
				return;

			NetworkHelper.Disconnect(_solutionGraph, networkInterface, network);
		}

		/// <summary>
		/// Each module reuses the most recent ConcurrencyFactor seen, as a fraction, and the
		/// property is removed. Example with modules A (SumCurrent 3), B (factor 50, SumCurrent 4)
		/// and C (SumCurrent 2): A becomes 0, B becomes 2 and C becomes 1.
		/// </summary>
		private void FixConcurrencyFactorEt200SEt200Pro(Device device)
		{
			var modules = _solutionGraph.GetModulesPluggedInRacks(device);

			double concurrencyFactor = 0;

			foreach (var module in modules)
			{
				if (module.Properties.ContainsKey("ConcurrencyFactor"))
				{
					concurrencyFactor = GetDoubleProperty(module, "ConcurrencyFactor")/100;
					module.RemoveProperty("ConcurrencyFactor");
				}

				AdjustSumCurrent(module, concurrencyFactor);
			}
		}

		/// <summary>
		/// Modules in the ET200_AL device type are skipped. ConcurrencyFactor is always removed,
		/// but the running factor only changes on modules with an infeed base unit. Other modules
		/// keep the previous factor, which starts at 0.
		/// </summary>
		private void FixConcurrencyFactorEt200Sp(Device device)
		{
			var modules = _solutionGraph.GetModulesPluggedInRacks(device).Where(m => !_productService.IsMemberOfDeviceType(m.Mlfb, "ET200_AL"));

			double concurrencyFactor = 0;

			foreach (var module in modules)
			{
				if (module.Properties.ContainsKey("ConcurrencyFactor"))
				{
					if (HasBaseUnitWithInfeed(module))
					{
						concurrencyFactor = GetDoubleProperty(module, "ConcurrencyFactor") / 100;
					}
					module.RemoveProperty("ConcurrencyFactor");
				}

				AdjustSumCurrent(module, concurrencyFactor);
			}
		}

		/// <summary>
		/// Assigns every article plugged in the device's racks to the base configuration option
		/// that CheckConfigurationOptions created.
		/// </summary>
		private void FixOldConfigurationOption(Device device)
		{
			var articles = _solutionGraph.GetArticlesPluggedInRacks(device);
			var basisOption = ConfigurationOptionHelper.GetBaseConfigurationOption(_solutionGraph);

			articles.ForEach(module => ConfigurationOptionHelper.AssignToConfigurationOption(_solutionGraph, basisOption, module));
		}

		/// <summary>
		/// Marks the interface as auto-created and records its Dc24VoltInterfaceType. The flag also
		/// keeps it out of later CheckOldDc24VNetworkInterfaces runs and out of
		/// GetExistingNetworkInterfaces.
		/// </summary>
		private void FixOldDc24VoltNetworkInterface(NetworkInterface networkInterface)
		{
			var article = _solutionGraph.GetArticleForNetworkInterface(networkInterface);
			var networkType = GetDc24VoltTypeForConversion(article);

			networkInterface.SetBooleanProperty("CreatedByAutoRule", true);
			networkInterface.SetProperty("Dc24VoltInterfaceType", networkType);
		}

		/// <summary>
		/// Moves the sizer configuration from the project onto a new SizerDriveSystemProject device
		/// under the project's parent project. It locks the project and the sizer devices, and
		/// renames SizerDeviceCount to SizerDevicesCount.
		/// </summary>
		private void FixOldSizerProject(Project project)
		{
			var sizerDevices = _solutionGraph.GetDevices(project).Where(device => device.DeviceTypeId == "SizerDriveSystem").ToList();
			var identifiers = sizerDevices.Select(device => device.Name);

			// Both values are read before the removals below, because they are written again
			// afterwards.
			var dbConfigName = project.GetProperty("SizerConfiguration");
			var sizerDeviceCount = project.GetProperty("SizerDeviceCount");

				project.RemoveProperty("SizerDeviceCount");
				project.RemoveProperty("SizerConfiguration");

				project.SetProperty("SizerDevicesCount", sizerDeviceCount);
				project.SetProperty("Locked", bool.TrueString);

			var graphParent = _solutionGraph.GetParent<Project>(project);

			var deviceName = _productService.GetText("SizerDriveSystemProject", _localeAppComponent.CurrentCulture);
			// The base name is localized, and NameHelper.CreateUniqueName receives the existing
			// sizer device names and the "{0}_{1}" format.
			var sizerDrive = _solutionGraph.CreateDevice(graphParent, NameHelper.CreateUniqueName(deviceName, "{0}_{1}", identifiers, false), "SizerDriveSystemProject");
			sizerDrive.SetProperty("SizerConfiguration", dbConfigName);
			sizerDrive.SetProperty("SizerDevicesCount", sizerDeviceCount);

			sizerDevices.ForEach(d => d.SetProperty("SizerDeviceName", d.Name));
			sizerDevices.ForEach(d => d.SetProperty("Locked", bool.TrueString));
			sizerDevices.ForEach(d => d.RemoveProperty("SizerConfiguration"));
		}

		private void FixOldSizerProjectWithoutConfiguration(Project project)
		{
			_solutionGraph.GetDevices(project).ToList().Where(device => device.DeviceTypeId == "SizerDriveSystem").ToList()
				.ForEach(device => _solutionGraph.Remove(device));
		}

		/// <summary>
		/// Counts SizerDriveSystem devices across the whole graph, not only under this device, and
		/// stores the count as a string. Three devices give "3".
		/// </summary>
		private void FixOldSizerProjectWithoutConfiguration2(Device device)
		{
			var sizerDevices = _solutionGraph.GetIdentifiables<Device>().Where(d => d.DeviceTypeId == "SizerDriveSystem").ToList();

			device.SetProperty("SizerDevicesCount", sizerDevices.Count().ToString());
			sizerDevices.ForEach(d=>d.SetProperty("Locked", bool.TrueString));
		}

		/// <summary>
		/// Renames the first rack's "PM" slot to "100". Devices without a rack or without such a
		/// slot are left alone.
		/// </summary>
		private void FixPowerModuleSlotName(Device device)
		{
			var rack = _solutionGraph.GetRacks(device).FirstOrDefault();

			if (null == rack) return;

			var slot = _solutionGraph.GetSlots(rack).FirstOrDefault(s => s.Name == "PM");

			if (null == slot) return;

			slot.Name = "100";
		}

		/// <summary>
		/// For the two listed order numbers, every Profibus interface running in the slave mode of
		/// RunningModes is disconnected.
		/// </summary>
		private void FixS71500S71516ProfibusInterface(Device device)
		{
			var modules = _solutionGraph.GetModulesPluggedInRacks(device).Where(mod => mod.Mlfb == "6ES7516-3AN01-0AB0" || mod.Mlfb == "6ES7516-3FN01-0AB0");

			foreach (var module in modules)
			foreach (var mis in _solutionGraph.GetNetworkInterfaces(module).Where(n => n.NetworkType == "Profibus")
			                                  .Where(n => n.RunningMode == RunningModes.GetSlave(n.NetworkType)))
			{
				NetworkHelper.Disconnect(_solutionGraph, mis);
			}
		}

		/// <summary>
		/// Every rack's slot named "32" is removed, and its articles are re-added directly to the
		/// device. The articles are copied to an array before removal, so they can still be
		/// re-added.
		/// </summary>
		private void FixSlot32(Device device)
		{
			foreach (var rack in _solutionGraph.GetRacks(device).ToList())
			{
				var slot = _solutionGraph.GetSlots(rack).FirstOrDefault(s => s.Name == "32");

				if (null == slot) continue;

				var articles = _solutionGraph.GetArticles(slot).ToArray();
				_solutionGraph.Remove(articles);
				_solutionGraph.Remove(slot);

				_solutionGraph.AddArticle(device, articles);
			}
		}

		/// <summary>
		/// Device types other than the eight listed keep their slot names.
		/// </summary>
		private void FixSlotNames(Device device)
		{
			var deviceTypeId = device.DeviceTypeId;
			switch (deviceTypeId)
			{
				case "ET200_M":
				case "ET200_S":
				case "ET200_PRO":
				case "ET200_ISP":
					SimaticSelectionToolEt200Helper.SetSlotNames(_solutionGraph, device);
					break;
				case "S7_1200":
				case "S7_1500":
				case "S7_300":
				case "S7_400":
					SimaticSelectionToolS7Helper.SetSlots(_solutionGraph, _productService, device);
					break;
			}
		}

		/// <summary>
		/// Power supply group members get "Dc24VoltPowerSupply". Other articles get "Dc24Volt2L"
		/// when InfeedBySeparateDc24VoltPowerSupply converts to true, and "Dc24Volt1L" when it is
		/// false or absent.
		/// </summary>
		private string GetDc24VoltTypeForConversion(Article article)
		{
			if (_productService.IsMemberOfArticleGroup(article.Mlfb, "PowerSupply")) return "Dc24VoltPowerSupply";

			var infeedObj = article.GetProperty("InfeedBySeparateDc24VoltPowerSupply");

			var dcType = null != infeedObj && Convert.ToBoolean(infeedObj, CultureInfo.InvariantCulture) ? "Dc24Volt2L" : "Dc24Volt1L";
			return dcType;
		}

		/// <summary>
		/// A missing property yields 0. A present value is parsed in invariant culture, so "0.5"
		/// reads as 0.5 on any system locale.
		/// </summary>
		private static double GetDoubleProperty(Module module, string key)
		{
			var value = module.GetProperty(key);
			if (value != null) return Convert.ToDouble(value, CultureInfo.InvariantCulture);
			return 0;
		}

		/// <summary>
		/// Returns the article's own interfaces that are candidates for repair. It leaves out
		/// auto-rule interfaces, AS-Interface slaves and both Dc24Volt types, and orders the rest
		/// by PositionInArticle and then Name. That order decides which catalog interface each one
		/// is paired with.
		/// </summary>
		private List<NetworkInterface> GetExistingNetworkInterfaces(Article article)
		{
			return _solutionGraph.GetDirectNetworkInterfaces(article).Where(ni => !CreatedByAutoRule(ni))
			                     .Where(ni => ni.NetworkType != "AsInterface" || ni.RunningMode != "Slave")
			                     .Where(ni => (ni.NetworkType != "Dc24Volt") && (ni.NetworkType != "Dc24VoltRedundancy")).OrderBy(ni => ni.PositionInArticle)
			                     .ThenBy(ni => ni.Name).ToList();
		}

		/// <summary>
		/// Linear search for the first option group whose order number position equals
		/// mlfbPosition. Returns null when none matches.
		/// </summary>
		private IBusinessObject GetOptionGroupByMlfbPosition(IXGraph ipcTypeStructure, IDictionary<IBusinessObject, IEnumerable<IBusinessObject>> ipcOptions, int mlfbPosition)
		{
			//get key in ipcOptions for index
			foreach (var option in ipcOptions)
			{
				var mlfbtmpPosition = _ipcService.GetMlfbPosition(ipcTypeStructure, option.Key);
				if (mlfbPosition == mlfbtmpPosition)
				{
					return option.Key;
				}
			}
			return null;
		}

		/// <summary>
		/// Lazy query. Each enumeration reads the graph again.
		/// </summary>
		private IEnumerable<Device> GetPlantConfigurations()
		{
			return _solutionGraph.GetIdentifiables<Device>().Where(d => d.DeviceTypeId == "PlantConfiguration");
		}

		/// <summary>
		/// True when any accessory of the module has the catalog property "Einspeisung" equal to
		/// "Mit".
		/// </summary>
		private bool HasBaseUnitWithInfeed(Module module)
		{
			return _solutionGraph.GetAccessories(module).Any(a => _productService.GetArticlePropertyValue(a.Mlfb, "Einspeisung").AsString() == "Mit");
		}

		private bool HasConcurrencyFactors(Device device)
		{
			return _solutionGraph.GetModulesPluggedInRacks(device).Any(module => module.Properties.ContainsKey("ConcurrencyFactor"));
		}

		/// <summary>
		/// Returns false at once when the two versions are equal, and then no queue is built.
		/// Otherwise every check runs in this order. The gated blocks decide the return value: the
		/// first gated block sets rules to true, and the others OR in their check results.
		/// Solution-wide actions from ISolutionGraphRepairService are queued last.
		/// </summary>
		public bool InvestigateSolutionGraph(string fileVersion, string appVersion, bool withRectify = true)
		{
			if (fileVersion == appVersion)
				return false;
			var rules = false;

			// Clearing before replacing also empties the previous list for anyone still holding
			// it.
			_repairActions?.Clear();
			_repairActions = new List<Action>();

			CheckCountOfRootElements();
			CheckForEmptyPlugs();
			CheckNetworkInterfaceAndPortContext();
			CheckSlotVisibility();
			CheckGraphPropertiesUserSelections();
			CheckOldDc24VNetworkInterfaces();
			CheckConcurrencyFactor();
			CheckSizer();
			CheckConfigurationOptions();
			CheckPsu8600();
			CheckXc100DeviceType();
			CheckXb000DeviceType();
			CheckXf200DeviceType();
			CheckForeignProducts();
			CheckProfinetNetwork();
			CheckNetworkAndNetworkInterfaces();
			CheckPortSort();
			CheckArticleTypes();
			CheckProfibusNetworkInterfaceAddress();
			CheckS71500();
			CheckEt200Mp();
			CheckFieldPgM5();
			CheckCableConnectors();
			CheckDvUsvNetworkInterfaces();

			// Each gated block runs only when CompareVersions returns 1 for its threshold and
			// fileVersion.
			if (1 == AssemblyHelper.CompareVersions("3.9.9.2", fileVersion))
			{
				CheckForEmptySlotNames();
				CheckForEt200MImProfibusSlot3();
				rules = true;
			}

			if (1 == AssemblyHelper.CompareVersions("2016.0.9.0", fileVersion))
			{
				rules |= CheckOldPlantConfigurations();
			}

			if (1 == AssemblyHelper.CompareVersions("2016.2.9.0", fileVersion))
			{
				rules |= CheckRuntimeOptionsDevices();
			}

			if (1 == AssemblyHelper.CompareVersions("2016.3.9.0", fileVersion))
			{
				rules |= CheckOldIwlanDevices();
			}

			if (1 == AssemblyHelper.CompareVersions("2016.1.9.0", fileVersion))
			{
				rules |= CheckOldUserSelectionDevices("CodeReadingSystems", "RfidSystems");
			}

			if (1 == AssemblyHelper.CompareVersions("2017.1.0.0", fileVersion))
			{
				rules |= CheckAcknowledgebalRulesState();
			}

			// These service actions come after all local repairs, so they see the graph after
			// those repairs.
			_repairActions.AddRange(_solutionGraphRepairService.GetActionsToExecute(_solutionGraph, fileVersion));

			// With withRectify false, the queue is only built and nothing in the graph changes.
			if (withRectify)
			{
				Rectify();
			}
			return rules;
		}

		/// <summary>
		/// For each cable, the group name is the first CableGroups member among the cable's own
		/// groups. For each port, when all of the cable's connectors are plain Connector items, the
		/// first possible plug is queued to replace them. A cable with no connectors also passes
		/// that test.
		/// </summary>
		private void CheckCableConnectors()
		{
			var cables = _solutionGraph.GetIdentifiables<Cable>().ToList();
			var cableGroupMlfbs = _groupService.GetGroupMembers("CableGroups").ToList();

			foreach (var cable in cables)
			{
				var articleGroups = _groupService.GetGroupNames(cable.Mlfb).ToList();
				var groupName = cableGroupMlfbs.Intersect(articleGroups).FirstOrDefault();
				var ports = _solutionGraph.GetPorts((ITransmissionMedium)cable).ToList();
				var connectors = _solutionGraph.GetConnectors(cable).ToList();

				foreach (var port in ports)
				{
					var allPlugs = PlugHelper.GetPossiblePlugs(port, groupName, _groupService, _solutionGraph, _productService);
					if (connectors.All(connector => connector.Item1 is Connector))
					{
						var possiblePlug = allPlugs.FirstOrDefault();
						if (possiblePlug == null)
							continue;
						_repairActions.Add(() => ReplaceConnectors(possiblePlug, cable, port));
					}
				}
			}
		}

		/// <summary>
		/// Builds a new plug of the chosen order number, connects it physically to the cable, and
		/// lets NetworkHelper put it in place of the port's connector.
		/// </summary>
		private void ReplaceConnectors(Plug possiblePlug, Cable cable, Port port)
		{
			var plug = SolutionFactory.CreatePlug(possiblePlug.Mlfb);
			var physicalConnection = SolutionFactory.CreatePhysicalConnection(plug, cable);
			var solutionGraph = _solutionGraph;

			NetworkHelper.ReplaceConnector(solutionGraph, port, plug, new List<PhysicalConnection> {physicalConnection});
		}

		/// <summary>
		/// Runs the actions in the order they were queued. An exception propagates and the
		/// remaining actions are not run.
		/// </summary>
		private void Rectify()
		{
			if (null == _repairActions || !_repairActions.Any())
				return;

			foreach (var action in _repairActions)
			{
				action();
			}
		}

		private void RemoveExistingNetworkInterfaces(IEnumerable<NetworkInterface> existingNetworkInterfaces)
		{
			RemoveNetworkInterfaces(existingNetworkInterfaces);
		}

		/// <summary>
		/// Only interfaces at position -1 are removed.
		/// </summary>
		private void RemoveInvalidNetworkInterfaces(IEnumerable<NetworkInterface> existingNetworkInterfaces)
		{
			var invalidNetworkInterfaces = existingNetworkInterfaces.Where(ni => ni.PositionInArticle == -1 && ni.PositionInArticle != null).ToList();

			RemoveNetworkInterfaces(invalidNetworkInterfaces);
		}

		private void RemoveNetworkInterfaces(IEnumerable<NetworkInterface> networkInterfaces)
		{
			foreach (var networkInterface in networkInterfaces)
			{
				NetworkHelper.RemoveNetworkInterface(_solutionGraph, networkInterface);
			}
		}

		/// <summary>
		/// With no matching interface, a new one is created from the catalog entry and added with
		/// its ports. Otherwise name, type and position are overwritten, and IsVirtual is left
		/// unchanged.
		/// </summary>
		private NetworkInterface RepairNetworkInterface(Article article, NetworkInterface networkInterfaceFromDb, NetworkInterface existingNetworkInterface)
		{
			if (null == existingNetworkInterface)
			{
				var networkInterface = SolutionFactory.CreateNetworkInterface(networkInterfaceFromDb.Name, networkInterfaceFromDb.NetworkType, networkInterfaceFromDb.PositionInArticle,
					networkInterfaceFromDb.IsVirtual);

				_solutionGraph.AddNetworkInterfaceAndPorts(article, networkInterface);

				existingNetworkInterface = networkInterface;
			}
			else
			{
				existingNetworkInterface.Name = networkInterfaceFromDb.Name;
				existingNetworkInterface.NetworkType = networkInterfaceFromDb.NetworkType;
				existingNetworkInterface.PositionInArticle = networkInterfaceFromDb.PositionInArticle;
			}

			return existingNetworkInterface;
		}

		/// <summary>
		/// Ports are matched by Sort. A catalog port with no match is created, and a matched one
		/// gets the catalog name and plug type group. existingPorts is a snapshot, so ports created
		/// here are not matched again.
		/// </summary>
		private void RepairPort(NetworkInterface existingNetworkInterface, IEnumerable<Port> existingPorts, Port networkPortFromDb)
		{
			var port = existingPorts.FirstOrDefault(p => p.Sort == networkPortFromDb.Sort);

			if (null == port)
			{
				var newPort = SolutionFactory.CreatePort(networkPortFromDb.Name, existingNetworkInterface, networkPortFromDb.PlugTypeGroup, networkPortFromDb.Sort);

				_solutionGraph.AddPorts(existingNetworkInterface, newPort.Yield());
			}
			else
			{
				port.Name = networkPortFromDb.Name;
				port.PlugTypeGroup = networkPortFromDb.PlugTypeGroup;
			}
		}

		private void SetArticleMlfb(Article article, string newMlfb)
		{
			article.Mlfb = newMlfb;
		}

		/// <summary>
		/// Repeatedly fixes the first invalid order-number position. It tries each option of the
		/// matching option group until one moves the first invalid index. A position with no option
		/// group falls back to the master number. Any index below zero ends the loop. If no option
		/// moves the index, the article keeps the number reached so far.
		/// </summary>
		private void SetIpcMlfbToCurrentVersion(IXGraph ipcTypeStructure, Article article)
		{
			var options = _ipcService.GetIpcOptions(ipcTypeStructure);
			//get first invalid code
			var mlfbPosition = _ipcService.GetFirstInvalidMlfbIndexForMlfb(ipcTypeStructure, article.Mlfb);
			// A position of -1 means the order number has no invalid position left.
			while (mlfbPosition > -1)
			{
				var keyValuePair = GetOptionGroupByMlfbPosition(ipcTypeStructure, options, mlfbPosition);
				//No option group is assigned to this mlfb position
				if (keyValuePair == null)
				{
					article.Mlfb = _ipcService.GetIpcMasterMlfb(ipcTypeStructure);
					return;
				}

				//create copy of options from this key value pair
				var ipcOptions = options[keyValuePair].ToList();
				var previousPosition = mlfbPosition;
				// Options are tried in list order, and the first one that moves the invalid
				// position is kept. An option that leaves the position unchanged is skipped.
				for (var i = 0; i < ipcOptions.Count(); i++)
				{
					var option = ipcOptions.Skip(i).FirstOrDefault();
					//get current article mlfb and set new option mlfb
					var mlfb = _ipcService.UpdateIpcMlfbByOption(ipcTypeStructure, option, keyValuePair);
					//get new invalid mlfb position
					var invalidPosition = _ipcService.GetFirstInvalidMlfbIndexForMlfb(ipcTypeStructure, mlfb);

					if (invalidPosition == mlfbPosition) continue;
					article.Mlfb = mlfb;
					mlfbPosition = invalidPosition;
					break;
				}

				// If no option moved the position, the method stops here, since another pass would
				// try the same options.
				if (mlfbPosition == previousPosition) return;
			}
		}

		private void SetIpcNetworkInterfaces(Article article)
		{
			_ipcService.UpdateNetworkInterfaces(_solutionGraph, article);
		}

		/// <summary>
		/// Rebuilds an article's interfaces and ports from catalog data. When the catalog lists
		/// none, all repair candidates are removed. Otherwise, within each network type, catalog
		/// interfaces are paired in order with existing ones of that type. Example: the catalog has
		/// two Profibus interfaces and the graph has one, so the first is updated and the second is
		/// created. Surplus existing interfaces are kept.
		/// </summary>
		private void SetNetworkInterfacesAndPorts(Article article)
		{
			var articleNetworkPortsWithNetworkInterface = _productService.GetNetworkInterfacesWithNetworkPorts(article.Mlfb).ToList();
			var existingNetworkInterfaces = GetExistingNetworkInterfaces(article);

			if (!articleNetworkPortsWithNetworkInterface.Any())
			{
				RemoveExistingNetworkInterfaces(existingNetworkInterfaces);
				return;
			}

			// The -1 interfaces are removed from the graph and from the list, so they are not
			// paired below.
			RemoveInvalidNetworkInterfaces(existingNetworkInterfaces);
			existingNetworkInterfaces = existingNetworkInterfaces.Where(ni => ni.PositionInArticle != -1).ToList();

			foreach (var item in articleNetworkPortsWithNetworkInterface.GroupBy(ni => ni.Key.NetworkType))
			{
				var networkType = item.Key;

				// One enumerator per network type hands out existing interfaces one by one, so no
				// existing interface is paired twice.
				var existingNetworkInterfacesWithSameType = existingNetworkInterfaces.Where(ni => ni.NetworkType == networkType).GetEnumerator();

				foreach (var networkInterfaceFromDb in item)
				{
					var networkInterfaceFromDbKey = networkInterfaceFromDb.Key;
					var networkPortsFromDb = networkInterfaceFromDb.Value;

					NetworkInterface existingNetworkInterface = null;

					// When the existing interfaces of this type run out, existingNetworkInterface
					// stays null and RepairNetworkInterface creates a new one.
					if (existingNetworkInterfacesWithSameType.MoveNext())
					{
						existingNetworkInterface = existingNetworkInterfacesWithSameType.Current;
					}

					existingNetworkInterface = RepairNetworkInterface(article, networkInterfaceFromDbKey, existingNetworkInterface);

					var existingPorts = _solutionGraph.GetPorts(existingNetworkInterface).ToList();

					foreach (var networkPortFromDb in networkPortsFromDb)
					{
						RepairPort(existingNetworkInterface, existingPorts, networkPortFromDb);
					}
				}
			}
		}
	}
}

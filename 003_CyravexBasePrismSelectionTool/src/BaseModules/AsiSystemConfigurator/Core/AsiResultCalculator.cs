/*
 * Turns the AS-Interface system compositions of a user-selection model into devices, modules and
 * networks in a solution graph. CreateDevicesAndNetworks runs the same steps for each composition:
 * it resolves the target project, gets or creates the master, builds the slave list (adding a data
 * decoupling module when needed) and creates the slave devices. It then creates a network and
 * connects the master and slaves only when at least two participants exist. Devices come from
 * factories supplied by the device factory service, and their accessories are then reconciled
 * against those already present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.Helper;
using Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.DeviceCreation;
using Cyravex.Base.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.AsInterface;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.Core
{
    public class AsiResultCalculator
    {
        private readonly IDeviceFactoryService _deviceFactoryService;
        private readonly ILocaleAppComponent _localeAppComponent;
        private readonly IProductService _productService;

        public AsiResultCalculator(IProductService productService, ILocaleAppComponent localeAppComponent, IDeviceFactoryService deviceFactoryService)
        {
            _productService = productService;
            _localeAppComponent = localeAppComponent;
            _deviceFactoryService = deviceFactoryService;
        }

        /// <summary>
        /// Set only when a standalone master device is created. It is not cleared, so it keeps the
        /// value from an earlier composition when a later one has an integrated master or no
        /// master.
        /// </summary>
        public Device MasterDevice { get; private set; }

        #region AddAccessories

        /// <summary>
        /// Reconciles the article's accessories with the requested list. Example: present {A, B}
        /// and requested {B, C} remove A, keep B and add C.
        /// </summary>
        private void AddAccessories(ISolutionGraph targetGraph, IEnumerable<String> accessories, IDeviceFactory factory, Article article)
        {
            // Rack-based factories first add their default accessories, so the defaults are part
            // of the reconciliation below.
            if (factory is WithRackDeviceFactory)
                ((WithRackDeviceFactory) factory).AddDefaultAccessories(article);

            // Articles in the BaseUnit group are excluded, so they are never removed and never
            // count as already present.
            var accs = ModuleHelper.GetAccessories(targetGraph, article).Where(item => !_productService.IsMemberOfArticleGroup(item.Mlfb, "BaseUnit")).ToList();
            foreach (var acc in accs.Where(acc => accessories.All(item => item != acc.Mlfb)).ToList())
                targetGraph.Remove(acc);

            // Except is set-based, so duplicate requested MLFBs are added only once, and MLFBs
            // that are already present are skipped.
            factory.AddAccessories(article, accessories.Except(accs.Select(item => item.Mlfb)));
        }

        #endregion

        #region Create Network

        /// <summary>
        /// A device that has no AS-Interface interface and cannot be given one is skipped without
        /// error.
        /// </summary>
        private static void ConnectDevices(ISolutionGraph targetGraph, IEnumerable<Device> devices, Network network)
        {
            foreach (var device in devices)
            {
                var ni = GetOrCreateNetworkInterface(targetGraph, device);
                if (null == ni)
                    continue;

                NetworkHelper.Connect(targetGraph, ni, network);
            }
        }

        /// <summary>
        /// A master module without an AsInterface network interface stays unconnected, although the
        /// network has already been created.
        /// </summary>
        private static void ConnectMaster(ISolutionGraph targetGraph, Module master, Network network)
        {
            var networkInterface = NetworkHelper.GetNetworkInterfaces(targetGraph, master).FirstOrDefault(ni => ni.NetworkType == "AsInterface");
            if (null == networkInterface)
                return;

            NetworkHelper.Connect(targetGraph, networkInterface, network);
        }

        #endregion

        #region Create Device

        /// <summary>
        /// The name is built from the devices already in the target project. The article is then
        /// added to the new device, and its accessories are reconciled.
        /// </summary>
        private Device CreateDevice(ISolutionGraph targetGraph, Project target, String mlfb, String deviceType, IEnumerable<String> accessories)
        {
            var name = CreateDeviceName(targetGraph, target, deviceType);
            var factory = _deviceFactoryService.GetFactory(deviceType, targetGraph);
            var device = factory.CreateDevice(target, name);
            var article = factory.AddArticle(mlfb);
            AddAccessories(targetGraph, accessories, factory, article);
            return device;
        }

        /// <summary>
        ///     Creates valid device Name
        /// </summary>
        private String CreateDeviceName(ISolutionGraph targetGraph, Project target, String deviceType)
        {
            var deviceShortName = _productService.GetTextShort(deviceType, _localeAppComponent.CurrentCulture);
            // Produces a name following the "{0}_{1}" pattern, based on the short text of the
            // device type in the current culture.
            return ModelHelper.CreateGraphElementName(targetGraph.GetDevices(target), "{0}_{1}", deviceShortName, true);
        }

        private IEnumerable<Device> CreateDevices(ISolutionGraph targetGraph, Project target, List<ArticleWithAccessories> articlesWithAccessorieses)
        {
            // Select is lazy, so devices are created only when the result is enumerated. The
            // caller's ToList forces their creation.
            return articlesWithAccessorieses.Select(articleAccessory => CreateDevice(targetGraph, target, articleAccessory.Mlfb, "AsInterface", articleAccessory.AccessoryMlfbs));
        }

        /// <summary>
        /// Each composition gets its own master, slaves and network, and nothing is shared between
        /// compositions apart from MasterDevice.
        /// </summary>
        public void CreateDevicesAndNetworks(IGraph model, IAsiConfiguratorHost host, ISolutionGraph targetGraph)
        {
            var compositions = host.GetAsiSystemCompositions(model);
            foreach (var composition in compositions)
            {
                var target = host.GetTargetProject(model, composition, targetGraph);
                var master = GetOrCreateMaster(model, host, targetGraph, composition, target);
                var slavesAndDataMlfbs = GetSlavesAndDataCouplingMlfbs(host, model, composition, master, targetGraph);
                var slaves = CreateDevices(targetGraph, target, slavesAndDataMlfbs).ToList();

                // Slave devices already exist at this point, so a composition that is too small
                // leaves its devices in the graph without a network. Example: one slave and no
                // master count as 1 and are skipped, while one slave plus a master count as 2 and
                // get a network.
                if (slaves.Count + (null == master ? 0 : 1) < 2)
                    continue;

                var network = CreateNetwork(targetGraph);
                if (null != master)
                    ConnectMaster(targetGraph, master, network);
                ConnectDevices(targetGraph, slaves, network);
            }
        }

        #endregion

        #region Create Network

        /// <summary>
        /// Names the network from the AsInterface product text in the current culture and registers
        /// it in the solution before returning it.
        /// </summary>
        private Network CreateNetwork(ISolutionGraph targetGraph)
        {
            var solution = targetGraph.GetSolution();
            var network = SolutionFactory.CreateNetwork("AsInterface");
            network.Name = SolutionProductHelper.CreateNetworkName(targetGraph, _productService, "AsInterface", _localeAppComponent.CurrentCulture);
            SolutionHelper.AddNetwork(targetGraph, solution, network);
            return network;
        }

        #endregion

        #region Get
        
        /// <summary>
        /// Returns null when no master MLFB is selected.
        /// </summary>
        private Module GetOrCreateMaster(IGraph model, IAsiConfiguratorHost host, ISolutionGraph targetGraph, UserSelectionConfiguratorComposition composition, Project target)
        {
            var deviceType = host.GetDeviceTypeForAsiMaster(model, composition);

            var masterMlfbOption = AsiStructureHelper.GetAsiMasterMlfbOption(model, composition);
            if (!masterMlfbOption.HasValue)
                return null;

            var masterMlfb = masterMlfbOption.Value;

            var asiPowerMlfbOption = AsiStructureHelper.GetAsiPowerSupplyMlfbOption(model, composition);
            var asiPowerMlfb = asiPowerMlfbOption.HasValue ? asiPowerMlfbOption.Value : String.Empty;

            var optionaDecmouplingMlfbOption = AsiStructureHelper.GetAsiDecouplingMlfbOption(model, composition);
            var dataDecouplingMlfb = optionaDecmouplingMlfbOption.HasValue ? optionaDecmouplingMlfbOption.Value : String.Empty;

            // Options without a value produce empty strings, which are filtered out here so that
            // only real MLFBs become master accessories.
            var accessories = new List<String> { asiPowerMlfb, dataDecouplingMlfb }.Where(item => !string.IsNullOrEmpty(item));

            // An integrated master is looked up through the host and nothing is created.
            if (host.IsAsiMasterIntegrated(deviceType))
            {
                return host.GetExistingAsiMaster(targetGraph, target, deviceType, masterMlfb);
            }
            MasterDevice = CreateDevice(targetGraph, target, masterMlfb, deviceType, accessories);
            // First throws if the new device has no rack. The module search can return null, and
            // in that case the composition is treated as having no master.
            var rack = DeviceHelper.GetRacks(targetGraph, MasterDevice).First();
            return RackHelper.GetPluggedModules(targetGraph, rack).FirstOrDefault(m => m.Mlfb == masterMlfb);
        }

        /// <summary>
        /// An existing AsInterface interface is reused. Otherwise only devices of type AsInterface
        /// get a new slave interface, placed on the first module plugged into any of their racks.
        /// </summary>
        private static NetworkInterface GetOrCreateNetworkInterface(ISolutionGraph targetGraph, Device device)
        {
            var networkInterface = NetworkHelper.GetNetworkInterfaces(targetGraph, device).FirstOrDefault(ni => ni.NetworkType == "AsInterface");
            if (null != networkInterface)
                return networkInterface;

            if (device.DeviceTypeId != "AsInterface")
                return null;

            var slaveModule = DeviceHelper.GetRacks(targetGraph, device).SelectMany(rack => RackHelper.GetPluggedModules(targetGraph, rack)).FirstOrDefault();
            if (null == slaveModule)
                return null;

            return AsInterfaceHelper.CreateSlaveNetworkInterface(targetGraph, slaveModule);
        }

        /// <summary>
        /// Accessory rows without an MLFB are dropped.
        /// </summary>
        private static IEnumerable<String> GetSlaveAccessories(IGraph model, UserSelectionConfiguratorListElement row)
        {
            return AsiStructureHelper.GetSlaveAccessoriesRows(model, row)
                .Select(accessoryRow => AsiStructureHelper.GetSlaveAccessoryMlfb(model, accessoryRow))
                .ToList().Where(option => option.HasValue)
                .Select(option => option.Value);
        }

        /// <summary>
        /// Returns the row's MLFB repeated count times, or an empty sequence when the MLFB is
        /// missing or the count is below 1. Example: a count of 3 gives three copies.
        /// </summary>
        private static IEnumerable<String> GetSlaveMlfbsForRow(IGraph model, UserSelectionConfiguratorListElement row)
        {
            var articleMlfbOption = AsiStructureHelper.GetSlaveMlfbOption(model, row);
            if (!articleMlfbOption.HasValue)
                return Enumerable.Empty<String>();

            var countOption = AsiStructureHelper.GetSlaveCountOption(model, row);
            if (!countOption.HasValue || countOption.Value < 1)
                return Enumerable.Empty<String>();

            return Enumerable.Repeat(articleMlfbOption.Value, countOption.Value);
        }

        /// <summary>
        /// An iterator, so rows are read only during enumeration. Each repetition calls
        /// GetSlaveAccessories again, giving every slave its own accessory sequence. Example: a row
        /// with count 2 yields two entries with the same MLFB.
        /// </summary>
        private static IEnumerable<ArticleWithAccessories> GetSlaves(IGraph model, UserSelectionConfiguratorComposition composition)
        {
            var slaveRows = AsiStructureHelper.GetSlaveRows(model, composition);
            foreach (var row in slaveRows)
            {
                var articleMlfbOption = AsiStructureHelper.GetSlaveMlfbOption(model, row);
                if (!articleMlfbOption.HasValue)
                    continue;

                var countOption = AsiStructureHelper.GetSlaveCountOption(model, row);
                if (!countOption.HasValue || countOption.Value < 1)
                    continue;

                foreach (var articleMlfb in Enumerable.Repeat(articleMlfbOption.Value, countOption.Value))
                {
                    var accessories = GetSlaveAccessories(model, row);
                    yield return new ArticleWithAccessories(articleMlfb, accessories);
                }
            }
        }

        /// <summary>
        /// The decoupling MLFB was already offered to a created master as an accessory. It is added
        /// as a separate slave only when the master is not integrated and its device still has no
        /// data decoupling module.
        /// </summary>
        private List<ArticleWithAccessories> GetSlavesAndDataCouplingMlfbs(IAsiConfiguratorHost host, IGraph model, UserSelectionConfiguratorComposition composition,
            Module master, ISolutionGraph targetGraph)
        {
            var slavesAndDataMlfbs = GetSlaves(model, composition).ToList();

            if (null == master)
                return slavesAndDataMlfbs;

            var deviceType = targetGraph.GetDevice(master).DeviceTypeId;
            if (host.IsAsiMasterIntegrated(deviceType))
                return slavesAndDataMlfbs;

            var datadecouplingOption = AsiStructureHelper.GetAsiDecouplingMlfbOption(model, composition);
            if (datadecouplingOption.HasValue && false == IsDataCouplingInDevice(master, targetGraph))
                slavesAndDataMlfbs.Add(new ArticleWithAccessories(datadecouplingOption.Value, Enumerable.Empty<String>()));
            return slavesAndDataMlfbs;
        }
        #endregion

        /// <summary>
        /// Checks every article of the master module's parent device for membership in the
        /// DataDecouplingModule group.
        /// </summary>
        private bool IsDataCouplingInDevice(Module master, ISolutionGraph targetGraph)
        {
            var device = targetGraph.GetParent<Device>(master);
            return targetGraph.GetArticles(device).Any(module => _productService.IsMemberOfArticleGroup(module.Mlfb, "DataDecouplingModule"));
        }
    }
}

/*
 * Chooses and builds the DeviceFactory for a device type id. Plugins found through the service
 * locator at construction are asked first, and the first plugin whose SupportedDeviceTypes
 * contains the id supplies the factory. Otherwise the product, locale, IPC and accessory-type
 * services are resolved, and the id is tested in turn against IPC detection, the Scalance, panel
 * and software id sets, and a switch of fixed ids, with DefaultDeviceFactory as the fallback.
 * GetFactory hands out a fresh factory for creating a device. GetDeviceModifier binds a factory,
 * built with existDevice set to true, to an existing device and wraps it in a DeviceModifier.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.DeviceCreation.WithRackDeviceFactories;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;
using Helper = Cyravex.Business.SelectionTool.Model.ProjectHelper;
using AsInterface = Cyravex.Base.Prism.SelectionTool.DeviceCreation.WithRackDeviceFactories.AsInterfaceDeviceFactory;
using Et200 = Cyravex.Base.Prism.SelectionTool.DeviceCreation.WithRackDeviceFactories.Et200AlDeviceFactory;
using Hcs = Cyravex.Base.Prism.SelectionTool.DeviceCreation.WithRackDeviceFactories.Hcs4300DeviceFactory;
using Et200Eco = Cyravex.Base.Prism.SelectionTool.DeviceCreation.WithRackDeviceFactories.Et200EcoDeviceFactory;
using Et200EcoPn = Cyravex.Base.Prism.SelectionTool.DeviceCreation.WithRackDeviceFactories.Et200EcoPnDeviceFactory;
using Et200M = Cyravex.Base.Prism.SelectionTool.DeviceCreation.WithRackDeviceFactories.Et200MDeviceFactory;
using Et200Mp = Cyravex.Base.Prism.SelectionTool.DeviceCreation.WithRackDeviceFactories.Et200MpDeviceFactory;
using Et200Pro = Cyravex.Base.Prism.SelectionTool.DeviceCreation.WithRackDeviceFactories.Et200ProDeviceFactory;
using Et200S = Cyravex.Base.Prism.SelectionTool.DeviceCreation.WithRackDeviceFactories.Et200SDeviceFactory;
using Et200Sp = Cyravex.Base.Prism.SelectionTool.DeviceCreation.WithRackDeviceFactories.Et200SpDeviceFactory;
using ET200Isp = Cyravex.Base.Prism.SelectionTool.DeviceCreation.WithRackDeviceFactories.Et200IspDeviceFactory;
using IoLink = Cyravex.Base.Prism.SelectionTool.DeviceCreation.WithRackDeviceFactories.IoLinkDeviceFactory;
using S7_1200 = Cyravex.Base.Prism.SelectionTool.DeviceCreation.WithRackDeviceFactories.S71200DeviceFactory;
using S7_1500 = Cyravex.Base.Prism.SelectionTool.DeviceCreation.WithRackDeviceFactories.S71500DeviceFactory;
using S7_300 = Cyravex.Base.Prism.SelectionTool.DeviceCreation.WithRackDeviceFactories.S7300DeviceFactory;
using S7_400 = Cyravex.Base.Prism.SelectionTool.DeviceCreation.WithRackDeviceFactories.S7400DeviceFactory;
using SitopPsu8600 = Cyravex.Base.Prism.SelectionTool.DeviceCreation.WithRackDeviceFactories.SitopPsu8600DeviceFactory;
using Hcs4200 = Cyravex.Base.Prism.SelectionTool.DeviceCreation.WithRackDeviceFactories.Hcs4200DeviceFactory;
using Cms1200 = Cyravex.Base.Prism.SelectionTool.DeviceCreation.WithRackDeviceFactories.Cms1200DeviceFactory;

namespace Cyravex.Base.Prism.SelectionTool.DeviceCreation
{
    public class DeviceFactoryService : IDeviceFactoryService
    {
        /// <summary>
        /// Snapshot of the plugins registered with the service locator when this service was
        /// constructed.
        /// </summary>
        private readonly ICollection<IDeviceFactoryPlugin> _factoryPlugins;

        public DeviceFactoryService()
        {
            // ToList runs the query once, here. The order of this list decides which plugin wins
            // when several claim the same id.
            _factoryPlugins = ServiceLocator.Current.GetAllInstances<IDeviceFactoryPlugin>().ToList();
        }

        /// <summary>
        /// The factory is chosen by the device's own type id and built with existDevice true.
        /// SetDeviceInternal attaches the device before the factory reaches the modifier, so
        /// FactoryHasDevice passes and CreateDevice would throw on this factory.
        /// </summary>
        public IDeviceModifier GetDeviceModifier(ISolutionGraph solutionGraph, Device device)
        {
            var productService = ServiceLocator.Current.GetInstance<IProductService>();
            var factory = GetFactoryInternal(solutionGraph, device.DeviceTypeId, true);
            factory.SetDeviceInternal(device);
            return new DeviceModifier(device, factory, productService);
        }

        /// <summary>
        /// The returned factory has no device yet. The caller must call CreateDevice before adding
        /// articles, accessories or properties.
        /// </summary>
        public IDeviceFactory GetFactory(string deviceTypeId, ISolutionGraph solutionGraph)
        {
            return GetFactoryInternal(solutionGraph, deviceTypeId, false);
        }

        /// <summary>
        /// Once one check matches, no later check is tried, so an id found in an earlier set never
        /// reaches a later set or the switch.
        /// </summary>
        private DeviceFactory GetFactoryInternal(ISolutionGraph solutionGraph, string deviceTypeId, bool existDevice)
        {
            // A plugin takes precedence even over ids that have a built-in case below. Its factory
            // is built without existDevice and without the services resolved here.
            foreach (var plugin in _factoryPlugins)
            {
                if (plugin.SupportedDeviceTypes.Contains(deviceTypeId))
                {
                    return plugin.GetDeviceFactory(solutionGraph, deviceTypeId);
                }
            }

            // These services are resolved on every call that no plugin handles.
            var productService = ServiceLocator.Current.GetInstance<IProductService>();
            var localeAppComponent = ServiceLocator.Current.GetInstance<ILocaleAppComponent>();
            var ipcService = ServiceLocator.Current.GetInstance<IIpcService>();
            var accessoryTypeService = ServiceLocator.Current.GetInstance<IAccessoryTypeService>();

            // IPC detection asks the product service about the id instead of checking a fixed
            // list. It is the only check here that also needs the IIpcService.
            if (IpcHelper.IsIpc(productService, deviceTypeId))
            {
                return new IpcDeviceFactory(localeAppComponent, accessoryTypeService, productService, solutionGraph, deviceTypeId, ipcService, existDevice);
            }

            // One Scalance factory class serves every id in GetAllScalance, so the id is passed
            // on. The panel and software factories below receive the id in the same way.
            if (DeviceTypes.IndustrialCommunication.GetAllScalance().Contains(deviceTypeId))
            {
                return new WithRackDeviceFactories.ScalanceDeviceFactory(localeAppComponent, accessoryTypeService, productService, solutionGraph, deviceTypeId, existDevice);
            }

            if (DeviceTypes.Panel.GetAllPanels().Contains(deviceTypeId))
            {
                return new PanelDeviceFactory(localeAppComponent, accessoryTypeService, productService, solutionGraph, deviceTypeId, existDevice);
            }

            if (DeviceTypes.Software.GetAll().Contains(deviceTypeId))
            {
                return new SoftwareDeviceFactory(localeAppComponent, accessoryTypeService, productService, solutionGraph, deviceTypeId, existDevice);
            }

            // Remaining ids are compared exactly and case-sensitively. "S7_1500" builds
            // S71500DeviceFactory through its alias, while "s7_1500" falls through to the default
            // case. Short names such as Et200, Hcs and S7_300 are using aliases for classes in
            // WithRackDeviceFactories.
            switch (deviceTypeId)
            {
                case "ET200_S":
                    return new Et200S(localeAppComponent, accessoryTypeService, productService, solutionGraph, existDevice);
                case "ET200_AL":
                    return new Et200(localeAppComponent, accessoryTypeService, productService, solutionGraph, existDevice);
                case "ET200_ECO":
                    return new Et200Eco(localeAppComponent, accessoryTypeService, productService, solutionGraph, existDevice);
                case "ET200_ECOPN":
                    return new Et200EcoPn(localeAppComponent, accessoryTypeService, productService, solutionGraph, existDevice);
                case "ET200_PRO":
                    return new Et200Pro(localeAppComponent, accessoryTypeService, productService, solutionGraph, existDevice);
                case "ET200_SP":
                    return new Et200Sp(localeAppComponent, accessoryTypeService, productService, solutionGraph, existDevice);
                case "ET200_M":
                    return new Et200M(localeAppComponent, accessoryTypeService, productService, solutionGraph, existDevice);
                case "S7_300":
                    return new S7_300(localeAppComponent, accessoryTypeService, productService, solutionGraph, existDevice);
                case "S7_400":
                    return new S7_400(localeAppComponent, accessoryTypeService, productService, solutionGraph, existDevice);
                case "S7_1200":
                    return new S7_1200(localeAppComponent, accessoryTypeService, productService, solutionGraph, existDevice);
                case "S7_1500":
                    return new S7_1500(localeAppComponent, accessoryTypeService, productService, solutionGraph, existDevice);
                case "ET200_MP":
                    return new Et200Mp(localeAppComponent, accessoryTypeService, productService, solutionGraph, existDevice);
                case "ET200_ISP":
                    return new ET200Isp(localeAppComponent, accessoryTypeService, productService, solutionGraph, existDevice);
                // The two SIPLUS ids map to different factories: SIPLUS_HCS4300 goes to
                // Hcs4300DeviceFactory through the Hcs alias, and SIPLUS_HCS4200 goes to
                // Hcs4200DeviceFactory.
                case "SIPLUS_HCS4300":
                    return new Hcs(localeAppComponent, accessoryTypeService, productService, solutionGraph, existDevice);
                case "SIPLUS_HCS4200":
                    return new Hcs4200(localeAppComponent, accessoryTypeService, productService, solutionGraph, existDevice);
                case "AsInterface":
                    return new AsInterface(localeAppComponent, accessoryTypeService, productService, solutionGraph, existDevice);
                // This factory adds a rack to each device it creates and places articles into free
                // slots of that rack.
                case "NetworkTransitions":
                    return new NetworkTransitionsDeviceFactory(localeAppComponent, accessoryTypeService, productService, solutionGraph, existDevice);
                case "IoLink":
                    return new IoLink(localeAppComponent, accessoryTypeService, productService, solutionGraph, existDevice);
                case "SimaticNetSoftware":
                    return new SimaticNetSoftwareDeviceFactory(localeAppComponent, accessoryTypeService, productService, solutionGraph, existDevice);
                // This factory accepts articles by ScalanceS or ScalanceM group membership, not by
                // type code.
                case "NetworkSecurity":
                    return new NetworkSecurityDeviceFactory(localeAppComponent, accessoryTypeService, productService, solutionGraph, existDevice);
                case "TelecontrolDevice":
                    return new TelecontrolDeviceFactory(localeAppComponent, accessoryTypeService, productService, solutionGraph, existDevice);
                // CompactRtu, RemoteNetworksDevice and, further down, HandheldSystems,
                // MoldedCaseCircuitBreakers3Va and ThermalOverloadRelay all get BasicDeviceFactory
                // subclasses that differ only in their fixed DeviceType.
                case "CompactRtu":
                    return new CompactRtuDeviceFactory(localeAppComponent, accessoryTypeService, productService, solutionGraph, existDevice);
                case "RemoteNetworksDevice":
                    return new RemoteNetworksDeviceFactory(localeAppComponent, accessoryTypeService, productService, solutionGraph, existDevice);
                case "SinemaRemoteConnect":
                    return new SinemaRemoteConnectDeviceFactory(localeAppComponent, accessoryTypeService, productService, solutionGraph, existDevice);
                case "IdentTransponder":
                    return new TransponderIdentDeviceFactory(localeAppComponent, accessoryTypeService, productService, solutionGraph, existDevice);
                case "HandheldSystems":
                    return new HandheldSystemsDeviceFactory(localeAppComponent, accessoryTypeService, productService, solutionGraph, existDevice);
                case "MoldedCaseCircuitBreakers3Va":
                    return new MoldedCaseCircuitBreakers3VaDeviceFactory(localeAppComponent, accessoryTypeService, productService, solutionGraph, existDevice);
                case "SizerDriveSystem":
                    return new SizerDriveSystemDeviceFactory(localeAppComponent, accessoryTypeService, productService, solutionGraph, existDevice);
                case "SitopPsu8600":
                    return new SitopPsu8600(localeAppComponent, accessoryTypeService, productService, solutionGraph, existDevice);
                // Four Sitop ids share SitopDeviceFactory, which keeps the id as its DeviceType;
                // SitopPsu8600 above has its own factory.
                case "SitopCompact":
                case "SitopLite":
                case "SitopModular":
                case "SitopSmart":
                    return new SitopDeviceFactory(localeAppComponent, accessoryTypeService, productService, solutionGraph, deviceTypeId, existDevice);
                case "SiriusActConfigurator":
                    return new SiriusActDeviceFactory(localeAppComponent, accessoryTypeService, productService, solutionGraph, existDevice);
                case "Contactor":
                    return new ContactorDeviceFactory(localeAppComponent, accessoryTypeService, productService, solutionGraph, existDevice);
                case "MotorStarterProtector":
                    return new MotorStarterProtectorDeviceFactory(localeAppComponent, accessoryTypeService, productService, solutionGraph, existDevice);
                case "ElectronicOverloadRelay":
                    return new ElectronicOverloadRelayDeviceFactory(localeAppComponent, accessoryTypeService, productService, solutionGraph, existDevice);
                case "ThermalOverloadRelay":
                    return new ThermalOverloadRelayDeviceFactory(localeAppComponent, accessoryTypeService, productService, solutionGraph, existDevice);
                // CMS1200 has its own factory, while CMS1000 and CMS2000 share CmsDeviceFactory.
                // That constructor takes existDevice before the device type id.
                case "CMS1200":
                    return new Cms1200(localeAppComponent, accessoryTypeService, productService, solutionGraph, existDevice);
                case "CMS1000":
                case "CMS2000":
                    return new CmsDeviceFactory(localeAppComponent, accessoryTypeService, productService, solutionGraph, existDevice, deviceTypeId);
                // Any id not matched above gets DefaultDeviceFactory, which is given the id.
                default:
                    return new DefaultDeviceFactory(localeAppComponent, accessoryTypeService, productService, solutionGraph, deviceTypeId, existDevice);
            }
        }
    }
}

/*
 * Turns the user's plant-configurator selections into devices in the solution graph: controllers,
 * distributed I/O stations, IPCs, panels, connection boxes, software controllers and software
 * packages. Callers obtain a concrete subclass through Create, which looks up the creator type
 * registered for a device-type key, and then call CreateDevices. The subclasses use the protected
 * helpers here. These helpers read options from the selection Model, build devices with module
 * builders or directly in the SolutionGraph, copy runtime-option choices onto them, and register
 * each result with the shared DeviceCollector. Problems are reported through exceptions when an
 * interface module or CPU cannot be plugged, and through error ids added to the result calculator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.RuntimeOptions.Core;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Services;
using Cyravex.Base.ValueObjects.ModuleAccessories;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.SelectionTool.Product.PlantConfigurator.ValueObjects;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects;
using MlfbHelper = Cyravex.SelectionTool.Product.PlantConfigurator.Helper.MlfbHelper;
using StructureHelper = Cyravex.SelectionTool.Product.PlantConfigurator.Helper.StructureHelper;
using RuntimeOptionStructureHelper = Cyravex.Base.Prism.SelectionTool.BaseModules.RuntimeOptions.Core.StructureHelper;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.DeviceBuilder
{
    /// <summary>
    /// Base for the per-device-type creators; it holds the services and graphs taken from one
    /// result calculator plus the collector that gathers every created device.
    /// </summary>
    internal abstract class DeviceCreator
    {
        /// <summary>
        /// Maps each concrete creator type to the device-type keys it handles; filled once by the
        /// static constructor and afterwards only read by Create.
        /// </summary>
        private static readonly Dictionary<Type, IEnumerable<string>> SupportedDeviceTypes = new Dictionary<Type, IEnumerable<string>>();

        /// <summary>
        /// Records which project was created for which unit and copy number; written only through
        /// AddCompositionToProjectMapping.
        /// </summary>
        private readonly CompositionToProjectMapping _compositionToProjectMapping;
        private readonly IConfigurationWizardService _configurationWizardService;
        /// <summary>
        /// Kept so error ids can be appended to its ErrorMessages list; the model, graphs and
        /// services below are copied from it once in the constructor.
        /// </summary>
        private readonly ResultCalculatorBase _resultCalculator;
        
        /// <summary>
        /// Each registration pairs one creator type with its keys; a key must not appear under two
        /// types, because Create selects with Single and would then return null.
        /// </summary>
        static DeviceCreator()
        {
            SupportedDeviceTypes.Add(new KeyValuePair<Type, IEnumerable<string>>[]{
                new KeyValuePair<Type, IEnumerable<string>>(typeof(S71200DeviceCreator), EnumerableExtensions.Yield("S7_1200")),
            });

            SupportedDeviceTypes.Add(new KeyValuePair<Type, IEnumerable<string>>[]{
                new KeyValuePair<Type, IEnumerable<string>>(typeof(S71500DeviceCreator), EnumerableExtensions.Yield("S7_1500")),
            });

            SupportedDeviceTypes.Add(new KeyValuePair<Type, IEnumerable<string>>[]{
                new KeyValuePair<Type, IEnumerable<string>>(typeof(S71500SoftwareControllerDeviceCreator), EnumerableExtensions.Yield("S7_1500_Software_Controller")),
            });
            
            SupportedDeviceTypes.Add(new KeyValuePair<Type, IEnumerable<string>>[]{
                new KeyValuePair<Type, IEnumerable<string>>(typeof(Et200SpDeviceCreator), EnumerableExtensions.Yield("ET200_SP")),
            });
            
            SupportedDeviceTypes.Add(new KeyValuePair<Type, IEnumerable<string>>[]{
                new KeyValuePair<Type, IEnumerable<string>>(typeof(Et200MpDeviceCreator), EnumerableExtensions.Yield("ET200_MP")),
            });

            SupportedDeviceTypes.Add(new KeyValuePair<Type, IEnumerable<string>>[]{
                new KeyValuePair<Type, IEnumerable<string>>(typeof(Et200AlDeviceCreator), EnumerableExtensions.Yield("ET200_AL")),
            });

            SupportedDeviceTypes.Add(new KeyValuePair<Type, IEnumerable<string>>[]{
                new KeyValuePair<Type, IEnumerable<string>>(typeof(Et200ProDeviceCreator), EnumerableExtensions.Yield("ET200_PRO")),
            });

            SupportedDeviceTypes.Add(new KeyValuePair<Type, IEnumerable<string>>[]{
                new KeyValuePair<Type, IEnumerable<string>>(typeof(WinCcV14DeviceCreator), EnumerableExtensions.Yield("WinCCV14")),
            });
            
            SupportedDeviceTypes.Add(new KeyValuePair<Type, IEnumerable<string>>[]{
                new KeyValuePair<Type, IEnumerable<string>>(typeof(Step7V14DeviceCreator), EnumerableExtensions.Yield("STEP7V14")),
            });
            
            // The power-supply creator is the only entry registered for several keys, so any of
            // these six product families leads to the same creator.
            SupportedDeviceTypes.Add(new KeyValuePair<Type, IEnumerable<string>>[]{
                new KeyValuePair<Type, IEnumerable<string>>(typeof(PowerSupplyDeviceCreator), new []{"SitopCompact", "LogoPower", "SitopLite", "SitopSmart", "SitopModular", "SitopPsu8600"}),
            });
        }
        
        /// <summary>
        /// Caches references from the result calculator. The device collector is passed in rather
        /// than created, so creators given the same collector add to, and read from, the same
        /// device lists.
        /// </summary>
        protected DeviceCreator(ResultCalculatorBase resultCalculator, CompositionToProjectMapping compositionToProjectMapping, DeviceCollector deviceCollector)
        {
            _resultCalculator = resultCalculator;
            _compositionToProjectMapping = compositionToProjectMapping;
            Model = resultCalculator.Model;
            ServiceWrapper = resultCalculator.ServiceWrapper;
            SolutionGraph = resultCalculator.SolutionGraph;
            _configurationWizardService = _resultCalculator.ConfigurationWizardService;
            DeviceCollector = deviceCollector;
        }
        
        /// <summary>
        /// Shared store of everything created; the public Devices, Ipcs, Panels and software-device
        /// properties below read straight from it and so also show devices added by other creators
        /// using this collector.
        /// </summary>
        protected DeviceCollector DeviceCollector { get; }

        public IEnumerable<Device> Devices
        {
            get { return DeviceCollector.Devices; }
        }

        public IEnumerable<Device> Ipcs
        {
            get { return DeviceCollector.Ipcs; }
        }

        protected IGraph Model { get; }

        public IEnumerable<Device> Panels
        {
            get { return DeviceCollector.Panels; }
        }

        protected ServiceWrapper ServiceWrapper { get; }

        public Device SoftwareControllerDevice
        {
            get { return DeviceCollector.SoftwareControllerDevice; }
        }

        protected ISolutionGraph SolutionGraph { get; }

        public Device Step7SoftwareDevice
        {
            get { return DeviceCollector.Step7SoftwareDevice; }
        }

        public Device WinCcSoftwareDevice
        {
            get { return DeviceCollector.WinCcSoftwareDevice; }
        }

        /// <summary>
        /// Entry point each subclass implements to build its devices; the worker parameter is not
        /// used by the helpers in this class.
        /// </summary>
        public abstract void CreateDevices(IResultWorker worker);

        protected void AddCompositionToProjectMapping(UserSelectionConfiguratorListElement unit, int copyNumber, Project project)
        {
            _compositionToProjectMapping.Add(unit, copyNumber, project);
        }

        protected void AddErrorMessage(string errorId)
        {
            _resultCalculator.ErrorMessages.Add(errorId);
        }

        /// <summary>
        /// Creates a device and attaches it under the parent project only; it does not register the
        /// device with the collector, so each caller does that with the matching Add or Set method.
        /// </summary>
        protected Device AddNewDevice(string deviceType, string deviceName, Project parent)
        {
            Device device = SolutionFactory.CreateDevice(deviceName, deviceType);

            ProjectHelper.AddDevice(SolutionGraph, parent, device);

            return device;
        }

        /// <summary>
        /// Finds the single creator type whose keys contain deviceType and instantiates it with the
        /// three arguments. For "LogoPower" the power-supply creator is chosen; an unknown key
        /// makes Single throw, the exception is caught and null is returned, so callers must handle
        /// null.
        /// </summary>
        public static DeviceCreator Create(string deviceType, ResultCalculatorBase resultCalculator, CompositionToProjectMapping compositionToProjectMapping, DeviceCollector deviceCollector)
        {
            try
            {
                Type deviceCreatorType = SupportedDeviceTypes
                    .Where(item => item.Value.Contains(deviceType))
                    .Select(i => i.Key).Single();


                // Activator.CreateInstance with arguments uses only public constructors, so each
                // registered type needs a public constructor taking these three arguments;
                // otherwise the exception is caught and null is returned.
                return (DeviceCreator) Activator.CreateInstance(deviceCreatorType, resultCalculator, compositionToProjectMapping, deviceCollector);
            }
            catch (Exception)
            {
                
                return null;
            }
            
        }
        
        /// <summary>
        /// Builds a user-selection configurator core bound to the panel device, so runtime options
        /// are stored on that device under the "RuntimeOptions" selection key and catalog articles
        /// for the given article number are kept.
        /// </summary>
        private UserSelectionConfiguratorCore CreateCore(Device panelDevice, string mlfb)
        {
            RuntimeOptionModelInitializer modelInitializer = new RuntimeOptionModelInitializer();
            RuntimeOptionFactory runtimeFactory = new RuntimeOptionFactory(modelInitializer, mlfb, panelDevice);
            LocalGraphUserSelectionService userSelectionService = new LocalGraphUserSelectionService(SolutionGraph, ServiceWrapper.ProductService, panelDevice);
            IUserSelectionPersistenceManager userSelectionPersistenceManager = UserSelectionPersistenceManager.CreateManagerWithPersistence(
                ServiceWrapper.Logger, panelDevice, userSelectionService);
            
            userSelectionPersistenceManager.UserSelectionsKey = "RuntimeOptions";
            userSelectionPersistenceManager.SetMlfbsToKeepFromCatalog(
                ServiceWrapper.ProductService, SolutionGraph, ServiceWrapper.LocaleAppComponent.CurrentCulture, mlfb);
            
            return new UserSelectionConfiguratorCore(userSelectionPersistenceManager,
                ServiceWrapper.ChangeTrackingService, runtimeFactory, modelInitializer, 
                ServiceWrapper.TextAppComponent,
                ServiceWrapper.CommercialService, ServiceWrapper.InfoWaitingPopUpService,
                ServiceWrapper.LocaleAppComponent, ServiceWrapper.DialogService,
                ServiceWrapper.UserSelectionService);
        }

        /// <summary>
        /// Gives the device info the network type and failsafe flag currently selected in the
        /// model, so every device built from the same model shares them.
        /// </summary>
        private DeviceInfo CreateDeviceInfo(string name, int maxWidth, DeviceType deviceType)
        {
            string networkType = StructureHelper.GetSelectedNetworkType(Model);
            bool failsafe = StructureHelper.IsFailsafeSelected(Model);

            return new DeviceInfo(name, maxWidth, failsafe, networkType, deviceType);
        }

        /// <summary>
        /// Same as the private overload but with a maximum width of 0, for callers that have no
        /// width limit to pass.
        /// </summary>
        protected DeviceInfo CreateDeviceInfo(string name, DeviceType deviceType)
        {
            string networkType = StructureHelper.GetSelectedNetworkType(Model);
            bool failsafe = StructureHelper.IsFailsafeSelected(Model);

            return new DeviceInfo(name, 0, failsafe, networkType, deviceType);
        }

        protected string CreateDeviceName(Project parent, string deviceTypeId)
        {
            return BusinessCommandHelper.CreateDeviceName(ServiceWrapper.ProductService, SolutionGraph, parent, deviceTypeId, ServiceWrapper.CurrentCulture, null);
        }

        /// <summary>
        /// Builds an ET 200AL station with an unlimited width (int.MaxValue), plugs the interface
        /// module first and throws if that fails. The device is registered with the collector only
        /// after a successful plug.
        /// </summary>
        private Et200AlBuilder CreateEt200AlBuilder(string name, string imMlfb, string cableLength, Project parent)
        {
            DeviceInfo deviceInfo = CreateDeviceInfo(name, int.MaxValue, Constants.DeviceTypeInstances.Et200Al);

            Et200AlBuilder et200AlBuilder = new Et200AlBuilder(ServiceWrapper, SolutionGraph, deviceInfo, cableLength, parent);

            if (!et200AlBuilder.AddModule(imMlfb))
            {
                throw new PlantConfiguratorException("Could not plug IM into ET 200AL: " + imMlfb);
            }

            DeviceCollector.AddDevice(et200AlBuilder.Device);

            return et200AlBuilder;
        }
        
        /// <summary>
        /// Chooses the interface module automatically: the first member of the ET200_AL
        /// interface-module group that suits the selected network type. First throws if no module
        /// matches, and the cable length is taken from the unit's module-distance option.
        /// </summary>
        protected Et200AlBuilder CreateEt200AlBuilderWithIm(UserSelectionConfiguratorListElement unit, Project parent)
        {
            IEnumerable<string> availableInterfaceModules = ServiceWrapper.GetArticleGroupMembers("ET200_AL", "Interfacemodule");
            string networkType = StructureHelper.GetSelectedNetworkType(Model);
            string imMlfb = MlfbHelper.FilterByNetworkType(ServiceWrapper, availableInterfaceModules, networkType).First();
            string name = CreateDeviceName(parent, "ET200_AL");
            UserSelectionConfiguratorOptionalString cableLength = StructureHelper.GetUnitModuleDistanceOption(Model, unit);

            return CreateEt200AlBuilder(name, imMlfb, cableLength.Value, parent);
        }
        
        /// <summary>
        /// Creates an ET 200AL builder that works inside an existing ET 200SP device instead of a
        /// project. No IM is plugged and nothing is registered, because the host device already
        /// exists.
        /// </summary>
        protected Et200AlBuilder CreateEt200AlInEt200SpBuilder(string cableLength, Device device)
        {
            DeviceInfo deviceInfo = CreateDeviceInfo(device.Name, int.MaxValue, Constants.DeviceTypeInstances.Et200Sp);

            return new Et200AlBuilder(ServiceWrapper, SolutionGraph, deviceInfo, cableLength, device);
        }
        
        /// <summary>
        /// Plugs the interface module before returning, throwing if it cannot be placed; the unit's
        /// maximum width limits how many modules the builder accepts.
        /// </summary>
        protected BuilderBase CreateEt200MpBuilder(string name, string imMlfb, int unitMaxWidth, Project target)
        {
            DeviceInfo deviceInfo = CreateDeviceInfo(name, unitMaxWidth, Constants.DeviceTypeInstances.Et200Mp);

            Et200MpBuilder et200MpBuilder = new Et200MpBuilder(ServiceWrapper, SolutionGraph, deviceInfo, target);

            if (!et200MpBuilder.AddModule(imMlfb))
            {
                throw new PlantConfiguratorException("Could not plug IM into ET 200MP: " + imMlfb);
            }
            
            DeviceCollector.AddDevice(et200MpBuilder.Device);

            return et200MpBuilder;
        }

        /// <summary>
        /// Order matters: the IM must be plugged before runtime options are applied, because those
        /// options add accessories and graph path values to the builder that holds the IM. The
        /// device is registered last.
        /// </summary>
        private Et200ProBuilder CreateEt200ProBuilder(string name, string imMlfb, int maxWidth, Project parent, UserSelectionConfiguratorListElement unit)
        {
            DeviceInfo deviceInfo = CreateDeviceInfo(name, maxWidth, Constants.DeviceTypeInstances.Et200Pro);

            Et200ProBuilder et200ProBuilder = new Et200ProBuilder(ServiceWrapper, SolutionGraph, deviceInfo, parent);

            if (!et200ProBuilder.AddModule(imMlfb))
            {
                throw new PlantConfiguratorException("Could not plug IM into ET 200Pro: " + imMlfb);
            }

            SetRuntimeOptionsInDevice(imMlfb, unit, et200ProBuilder);
                
            DeviceCollector.AddDevice(et200ProBuilder.Device);

            return et200ProBuilder;
        }
       
        /// <summary>
        /// Looks up the unit's IM pair among the pairs placed outside, and First throws if the unit
        /// has none. The IM composition, not the unit, is passed on, so runtime options are read
        /// from the IM's page.
        /// </summary>
        protected Et200ProBuilder CreateEt200ProBuilderWithIm(UserSelectionConfiguratorListElement unit, Project parent)
        {
            UnitImPair unitImPair = StructureHelper.GetUnitImPairsOutside(Model).First(pair => pair.Unit == unit);
            UserSelectionConfiguratorOptionalString imMlfbOption = StructureHelper.GetImMlfbOption(Model, unitImPair.Im);
            string name = CreateDeviceName(parent, "ET200_PRO");
            UserSelectionConfiguratorOptionalInt unitMaxWIdthOption = StructureHelper.GetUnitMaxWidthOption(Model, unit);
            
            return CreateEt200ProBuilder(name, imMlfbOption.Value, unitMaxWIdthOption.Value, parent, unitImPair.Im);
        }
        
        /// <summary>
        /// Steps run in this order: plug the IM (throw on failure), apply runtime options read from
        /// the IM composition, attach a bus adapter to the plugged IM module if its accessory data
        /// offers one, and finally register the device.
        /// </summary>
        protected Et200SpBuilder CreateEt200SpBuilder(string name, string imMlfb, int unitMaxWidth, Project parent, UnitImPair unitImPair)
        {
            DeviceInfo deviceInfo = CreateDeviceInfo(name, unitMaxWidth, Constants.DeviceTypeInstances.Et200Sp);

            Et200SpBuilder et200SpBuilder = new Et200SpBuilder(ServiceWrapper, SolutionGraph, deviceInfo, imMlfb, parent);

            if (!et200SpBuilder.AddModule(imMlfb))
            {
                throw new PlantConfiguratorException("Could not plug IM into ET 200SP: " + imMlfb);
            }
            
            SetRuntimeOptionsInDevice(imMlfb, unitImPair.Im, et200SpBuilder);
            
            AddBusAdapterIfNecessary(imMlfb, et200SpBuilder);

            DeviceCollector.AddDevice(et200SpBuilder.Device);

            return et200SpBuilder;
        }

        /// <summary>
        /// Each lookup can fail, and each failure makes the method return without change: the IM
        /// module missing from the device, no accessory-type reader, or no article in the
        /// "BusAdapter" group. Only the first such article is attached, to the IM module itself.
        /// </summary>
        private void AddBusAdapterIfNecessary(string imMlfb, Et200SpBuilder builder)
        {
            Device device = builder.Device;
            
            Module module = DeviceHelper.GetModules(SolutionGraph, device, false).FirstOrDefault(p => p.Mlfb == imMlfb);
            if (null == module)
            {
                return;
            }

            IAccessoryTypeReader accessoryTypeReader = ServiceWrapper.AccessoryTypeService.GetAccessoryTypeReader(imMlfb);
            if (null == accessoryTypeReader)
            {
                return;
            }

            IArticle busAdapterArticle = accessoryTypeReader.GetArticles().Where(p => ServiceWrapper.ProductService.IsMemberOfArticleGroup(p.Mlfb, "BusAdapter")).FirstOrDefault();
            if (null == busAdapterArticle)
            {
                return;
            }
            
            ArticleHelper.AddAccessory(SolutionGraph, module, new Accessory(busAdapterArticle.Mlfb));
        }

        /// <summary>
        /// Creates an IPC device with one ordered article. Its network interfaces are updated
        /// through the IPC service before the device is registered as an IPC, which
        /// CreateS71500SoftwareControllerDevice later reads.
        /// </summary>
        protected void CreateIpc(string deviceType, string mlfb, Project parent)
        {
            string name = CreateDeviceName(parent, deviceType);
            Device ipcDevice = AddNewDevice(deviceType, name, parent);
            Article ipcArticle = SolutionProductHelper.CreateArticle(mlfb, ServiceWrapper.ProductService, deviceType);
            ipcArticle.IsOrder = true;
            DeviceHelper.AddArticle(SolutionGraph, ipcDevice, ipcArticle);
            ServiceWrapper.IpcService.UpdateNetworkInterfaces(SolutionGraph, ipcArticle);
            DeviceCollector.AddIpc(ipcDevice);
        }

        /// <summary>
        /// Adds a companion connection-box device only for panels whose device type id is
        /// "MobilePanel2nd" and only when a connection-box article is configured (a null or empty
        /// article number skips it). The box is linked to its panel in the collector.
        /// </summary>
        private void CreateMobilePanel2NdConnectionBoxDevice(Project parent, Device panelDevice)
        {
            if (panelDevice.DeviceTypeId != "MobilePanel2nd")
            {
                return;
            }

            string connectionBoxMlfb = ServiceWrapper.GetMobilePanel2NdConnectionBoxArticle();
            if (string.IsNullOrEmpty(connectionBoxMlfb))
            {
                return;
            }

            string name = CreateDeviceName(parent, "ConnectionBox");
            Device connectionBox = AddNewDevice("ConnectionBox", name, parent);
            Article connectionBoxArticle = SolutionProductHelper.CreateArticle(connectionBoxMlfb, ServiceWrapper.ProductService, "ConnectionBox");
            connectionBoxArticle.IsOrder = true;
            DeviceHelper.AddArticle(SolutionGraph, connectionBox, connectionBoxArticle);
            SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(connectionBoxArticle, SolutionGraph, ServiceWrapper.ProductService);
            DeviceCollector.AddConnectionBox(panelDevice, connectionBox);
        }

        /// <summary>
        /// Expands each row into ModuleCount identical entries that share one accessory. A row with
        /// ModuleCount 3 yields three entries and a row with 0 yields none; evaluation is deferred,
        /// so the accessory lookups run as the result is enumerated.
        /// </summary>
        protected IEnumerable<ModuleWithAccessories> CreateModulesWithOneAccessory(IEnumerable<ModuleRowData> moduleRows,
            string articleGroup, string fallbackArticleGroup)
        {
            foreach (ModuleRowData row in moduleRows)
            {
                string accessory = GetFirstAccessory(row.Mlfb, articleGroup, fallbackArticleGroup);

                for (int i = 0; i < row.ModuleCount; ++i)
                {
                    yield return new ModuleWithAccessories(row.Mlfb, accessory);
                }
            }
        }

        /// <summary>
        /// Creates a panel only when both the placement option and the panel article option are
        /// visible and set, and the article maps to at least one device type. Any missing piece
        /// makes the method return silently.
        /// </summary>
        protected void CreatePanel(UserSelectionConfiguratorComposition panelComposition, Project parent, UserSelectionConfiguratorComposition cpuComposition)
        {
            UserSelectionConfiguratorOptionalString selectedPanelOption = PanelStructureHelper.GetPanelPlacementOption(Model, panelComposition);
            if (!selectedPanelOption.Visible || !selectedPanelOption.HasValue)
            {
                return;
            }
            
            UserSelectionConfiguratorOptionalString panelOption = PanelStructureHelper.GetPanelMlfbOption(Model, panelComposition);
            if (!panelOption.Visible || !panelOption.HasValue)
            {
                return;
            }
            
            string panelMlfb = panelOption.Value;
            
            string panelDeviceType = ServiceWrapper.GetArticleDeviceTypes(panelMlfb).FirstOrDefault();
            if (null == panelDeviceType)
            {
                return;
            }

            
            IEnumerable<string> panelAccessories = GetPanelAccessories(panelComposition, panelMlfb);

            // The connection box must be created after the panel device exists. Runtime options
            // are then applied only for the two product types checked below.
            Device panel = CreatePanel(panelDeviceType, panelMlfb, panelAccessories, parent);

            CreateMobilePanel2NdConnectionBoxDevice(parent, panel);
            if (panel.ProductType == "MobilePanel2nd" || panel.ProductType == "ComfortPanel")
            {
                SetRuntimeOptionsInPanel(cpuComposition, panelMlfb, panel);
            }
            
        }

        /// <summary>
        /// Every accessory is marked as ordered and gets its network interfaces and ports, and the
        /// panel article gets its own after all accessories are attached.
        /// </summary>
        private Device CreatePanel(string deviceType, string mlfb, IEnumerable<string> accessories, Project parent)
        {
            string name = CreateDeviceName(parent, deviceType);

            Device panelDevice = AddNewDevice(deviceType, name, parent);
            Article panelArticle = SolutionProductHelper.CreateArticle(mlfb, ServiceWrapper.ProductService, deviceType);

            panelArticle.IsOrder = true;

            DeviceHelper.AddArticle(SolutionGraph, panelDevice, panelArticle);

            foreach (string accessory in accessories)
            {
                Accessory panelAccessory = SolutionFactory.CreateAccessory(accessory);

                panelAccessory.IsOrder = true;

                ArticleHelper.AddAccessory(SolutionGraph, panelArticle, panelAccessory);

                SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(panelAccessory, SolutionGraph, ServiceWrapper.ProductService);
            }
            
            SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(panelArticle, SolutionGraph, ServiceWrapper.ProductService);
            DeviceCollector.AddPanel(panelDevice);

            return panelDevice;
        }

        /// <summary>
        /// Names the unit project from the selected unit name and copy number, places it under the
        /// control project, and records the unit/copy to project mapping so later steps can find
        /// it.
        /// </summary>
        protected Project CreateProjectForUnit(UserSelectionConfiguratorListElement unit, int copyNumber, int totalCopies)
        {
            string unitName = StructureHelper.GetSelectedUnitName(Model, unit);
            Project unitProject = SolutionFactory.CreateProject(CreateUnitProjectName(unitName, copyNumber, totalCopies));
            Project projectForControl = GetProjectForControl();

            SolutionHelper.AddProject(SolutionGraph, projectForControl, unitProject);

            AddCompositionToProjectMapping(unit, copyNumber, unitProject);

            return unitProject;
        }
        
        /// <summary>
        /// The controller is always named after the localized device-type text with suffix "_1".
        /// The CPU is plugged first and throws on failure, then the selected control memory card is
        /// added when one is set.
        /// </summary>
        protected BuilderBase CreateS71200Builder(int systemMaxWidth, string cpuMlfb, Project parent)
        {
            string controlName = ServiceWrapper.GetDeviceTypeText("S7_1200");
            DeviceInfo deviceInfo = CreateDeviceInfo(controlName + "_1", systemMaxWidth, Constants.DeviceTypeInstances.S71200);
            
            S71200Builder s71200Builder = new S71200Builder(ServiceWrapper, SolutionGraph, deviceInfo, parent);

            if (!s71200Builder.AddModule(cpuMlfb))
            {
                throw new PlantConfiguratorException("Could not plug CPU into Controller 1200: " + cpuMlfb);
            }

            UserSelectionConfiguratorOptionalString controlMemoryCardMlfb = StructureHelper.GetControlMemoryCardMlfbOption(Model);
            if (controlMemoryCardMlfb.HasValue)
            {
                s71200Builder.AddAccessory(controlMemoryCardMlfb.Value);
            }
            
            DeviceCollector.AddDevice(s71200Builder.Device);

            return s71200Builder;
        }

        /// <summary>
        /// Unlike the S7-1200 variant, runtime options (including the control memory card) are
        /// applied from the "CpuIm" page after the CPU is plugged.
        /// </summary>
        protected BuilderBase CreateS71500Builder(int systemMaxWidth, string cpuMlfb, Project parent)
        {
            string controlName = ServiceWrapper.GetDeviceTypeText("S7_1500");
            DeviceInfo deviceInfo = CreateDeviceInfo(controlName + "_1", systemMaxWidth, Constants.DeviceTypeInstances.S71500);
            
            S71500Builder s71500Builder = new S71500Builder(ServiceWrapper, SolutionGraph, deviceInfo, parent);

            if (!s71500Builder.AddModule(cpuMlfb))
            {
                throw new PlantConfiguratorException("Could not plug CPU into Controller 1500: " + cpuMlfb);
            }
            UserSelectionConfiguratorComposition page = UserSelectionStructureHelper.GetPage(Model, "CpuIm");
            SetRuntimeOptionsInDevice(cpuMlfb, page, s71500Builder);
            
            DeviceCollector.AddDevice(s71500Builder.Device);

            return s71500Builder;
        }

        /// <summary>
        /// Builds a software-controller device whose user-selection values are derived from its
        /// article number and the first collected IPC. The IPC is null if none has been added
        /// through CreateIpc yet, so IPCs should be created first.
        /// </summary>
        protected void CreateS71500SoftwareControllerDevice(string deviceType, string mlfb, Project parent)
        {
            string name = ServiceWrapper.GetDeviceTypeText(deviceType);
            Device device = AddNewDevice(deviceType, name, parent);
            
            Device ipcDevice = DeviceCollector.Ipcs.FirstOrDefault();

            IEnumerable<KeyValuePair<string, string>> userSelectionValues = UserSelectionPlantConfiguratorHelper.CreateUserSelectionValuesS71500SoftwareController(SolutionGraph, device, ipcDevice, mlfb);
            
            UserSelectionPlantConfiguratorHelper.SetUserSelectionValues(SolutionGraph, userSelectionValues, device);

            Module module = SolutionFactory.CreateModule(mlfb);
            // The module copies the device's order flag so its ordering follows the device.
            module.IsOrder = device.IsOrder;
            DeviceHelper.AddArticle(SolutionGraph, device, module);

            DeviceCollector.SetSoftwareController(device);
        }

        /// <summary>
        /// Adds every article the configuration wizard reports for the graph to the device, each
        /// inheriting the device's order flag and getting its network interfaces and ports.
        /// </summary>
        private void CreateSoftwareArticles(IXGraph graph, Device device)
        {
            IEnumerable<string> articles = _configurationWizardService.GetArticles(graph).Select(article => article.Mlfb);

            foreach (string articleMlfb in articles)
            {
                Article softwareArticle = SolutionFactory.CreateArticle(articleMlfb);
                softwareArticle.IsOrder = device.IsOrder;
                    
                DeviceHelper.AddArticle(SolutionGraph, device, softwareArticle);

                SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(softwareArticle, SolutionGraph, ServiceWrapper.ProductService);
            }
        }

        /// <summary>
        /// Steps run in this order: create the device, attach and load its product-definition
        /// graph, flag the device when that configuration is incomplete, add the resulting
        /// articles, then register it as the STEP 7 or WinCC software device if its type id matches
        /// either.
        /// </summary>
        protected void CreateSoftwareDevice(IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> graphPathValues, string deviceType, Project parent)
        {
            string name = ServiceWrapper.GetDeviceTypeText(deviceType);
            Device device = AddNewDevice(deviceType, name, parent);

            IXGraph graph = LoadGraph(graphPathValues, device);
            bool isIncomplete = _configurationWizardService.IsConfigurationIncomplete(graph, device);
            device.SetProperty("ConfigurationIncomplete", isIncomplete, true);

            CreateSoftwareArticles(graph, device);

            if (device.DeviceTypeId == "STEP7V14")
            {
                DeviceCollector.SetStep7Software(device);
            }
            
            if (device.DeviceTypeId == "WinCCV14")
            {
                DeviceCollector.SetWinCcSoftware(device);
            }
        }

        /// <summary>
        /// copyNumber is zero-based. With unitName "Line", copyNumber 0 and totalCopies 3 the
        /// result is "Line_1". With totalCopies 1 the plain "Line" is returned, so a single unit
        /// carries no suffix.
        /// </summary>
        public string CreateUnitProjectName(string unitName, int copyNumber, int totalCopies)
        {
            if (totalCopies == 1)
            {
                return unitName;
            }

            return string.Format("{0}_{1}", unitName, copyNumber + 1);
        }

        /// <summary>
        /// Materialises the available accessories once because they may be scanned twice. The first
        /// accessory in articleGroup wins, otherwise the first in fallbackArticleGroup, otherwise
        /// null.
        /// </summary>
        protected string GetFirstAccessory(string mlfb, string articleGroup, string fallbackArticleGroup)
        {
            IEnumerable<string> availableAccessories = ServiceWrapper.GetAvailableAccessories(mlfb);
            IEnumerable<string> accessoryList = availableAccessories as IList<string> ?? availableAccessories.ToList();

            return accessoryList.FirstOrDefault(acc => ServiceWrapper.IsMemberOfArticleGroup(acc, articleGroup)) ??
                accessoryList.FirstOrDefault(acc => ServiceWrapper.IsMemberOfArticleGroup(acc, fallbackArticleGroup));
        }
        
        /// <summary>
        /// Returns at most one connection-box article for the panel. Without a visible, ticked
        /// cable option on a Profinet network it returns nothing; otherwise it prefers the box that
        /// matches the network type and then falls back to Profibus before Profinet.
        /// </summary>
        private IEnumerable<string> GetPanelAccessories(UserSelectionConfiguratorComposition parent, string panelMlfb)
        {
            string networkType = StructureHelper.GetSelectedNetworkType(Model); 

            UserSelectionConfiguratorOptionalBool cableOption = PanelStructureHelper.GetPanelCableOption(Model, parent);

            // With the cable option off, only a Profinet network stops here; on Profibus or any
            // other network type the search below still runs.
            if (!cableOption.Visible || !cableOption.Value)
            {
                if(networkType == "Profinet")
                {
                    yield break;
                }

            }

            List<string> connectionBoxPlusForPanel = ServiceWrapper.GetArticlesInCatalog(panelMlfb).Where(IsConnectionBoxPlus).ToList();
            string profinetBox = connectionBoxPlusForPanel.FirstOrDefault(boxMlfb => ServiceWrapper.IsMemberOfArticleGroup(boxMlfb, "Profinet"));
            string profibusBox = connectionBoxPlusForPanel.FirstOrDefault(boxMlfb => ServiceWrapper.IsMemberOfArticleGroup(boxMlfb, "Profibus"));

            if (networkType == "Profibus" && profibusBox != null)
            {
                yield return profibusBox;

                yield break;
            }
            

            if (networkType == "Profinet" && profinetBox != null)
            {
                yield return profinetBox;

                yield break;
            }

            // Fallback when no box matches the network type. For example, a Profinet network whose
            // panel offers only a Profibus box still yields that Profibus box.
            if (profibusBox != null)
            {
                yield return profibusBox;

                yield break;
            }

            if (profinetBox != null)
            {
                yield return profinetBox;
            }
        }

        /// <summary>
        /// The first project of the solution acts as the control project; First throws if the
        /// solution has none.
        /// </summary>
        protected Project GetProjectForControl()
        {
            return SolutionHelper.GetProjects(SolutionGraph, SolutionGraph.GetSolution()).First();
        }

        /// <summary>
        /// A device is needed when the software group is visible and its "UpToDate" property
        /// converts to false. A null property value converts to false and therefore also counts as
        /// needing a device.
        /// </summary>
        protected bool HaveToCreateDeviceForSoftwareGroup(string groupName)
        {
            UserSelectionConfiguratorComposition group = SoftwareStructureHelper.GetSoftwareOptionGroup(Model, groupName);

            return group.Visible && Convert.ToBoolean(group.GetProperty("UpToDate")) == false;
        }
        
        public bool IsBusAdapter(string mlfb)
        {
            return ServiceWrapper.IsMemberOfArticleGroup(mlfb, "BusAdapter");
        }

        private bool IsConnectionBoxPlus(string mlfb)
        {
            return ServiceWrapper.IsMemberOfArticleGroup(mlfb, "ConnectionBoxPlus");
        }

        /// <summary>
        /// Links the device to itself through an association stored as a device extension. It then
        /// asks the wizard service for the product-definition graph built from the given values and
        /// writes the processed path values back onto that association.
        /// </summary>
        private IXGraph LoadGraph(IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> graphPathValues, Device device)
        {
            IdentifiableAssociation association = SolutionFactory.CreateIdentifiableAssociation(device, device);

            DeviceHelper.AddDeviceExtension(SolutionGraph, device, association);
            
            bool createdNew;
            IProcessableGraph graphContainer = _configurationWizardService.GetProductDefinitionGraph(device, graphPathValues, out createdNew);
            IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> processedValues = _configurationWizardService.GetGraphPathValues(graphContainer);

            IdentifiableAssociationHelper.SetGraphPathProperties(association, processedValues);

            return graphContainer.Graph;
        }

        /// <summary>
        /// Delegates to the collector, so devices collected after this call fall into a new
        /// networking group.
        /// </summary>
        protected void ResetNetworkingGroupId()
        {
            DeviceCollector.StartNewNetworkingGroup();
        }

        /// <summary>
        /// Copies the runtime-option choices from the page into the accessory-type item. The module
        /// article and delivery form are always written, while the ProDiag and energy-suite options
        /// (and their counts) are written only when the OPC UA option is visible and their own
        /// option is visible.
        /// </summary>
        private void RestoreRuntimeOptionSelection(IGraph model, UserSelectionConfiguratorComposition page, AccessoryTypeItem accessoryTypeItem, string cpuMlfb)
        {
            UserSelectionConfiguratorOptionalBool opcUaOption = (UserSelectionConfiguratorOptionalBool)StructureHelper.GetRuntimeOptionOptionOfParent(model, page, "OpcUaOption");
            UserSelectionConfiguratorOptionalBool proDiagOption = (UserSelectionConfiguratorOptionalBool)StructureHelper.GetRuntimeOptionOptionOfParent(model, page, "ProDiagOption");
            UserSelectionConfiguratorOptionalInt numberTags = (UserSelectionConfiguratorOptionalInt)StructureHelper.GetRuntimeOptionOptionOfParent(model, page, "NumberTags");
            UserSelectionConfiguratorOptionalBool energySuiteOption = (UserSelectionConfiguratorOptionalBool)StructureHelper.GetRuntimeOptionOptionOfParent(model, page, "EnergySuiteOption");
            UserSelectionConfiguratorOptionalInt numberEnergyObjects = (UserSelectionConfiguratorOptionalInt)StructureHelper.GetRuntimeOptionOptionOfParent(model, page, "NumberEnergyObjects");
            UserSelectionConfiguratorOptionalString selectedDeliveryForm = (UserSelectionConfiguratorOptionalString)StructureHelper.GetRuntimeOptionOptionOfParent(model, page, "SelectedDeliveryForm");
            
            accessoryTypeItem
                .EditOption("ModuleMlfb", cpuMlfb, EditOptionMode.DirectStrings);
            
            if (opcUaOption.Visible)
            {
                accessoryTypeItem
                    .EditOption("RuntimeOption_Opc_Ua", opcUaOption.Value, EditOptionMode.DirectOptionsWithoutHardware);
                
                if (proDiagOption.Visible)
                {
                    accessoryTypeItem
                        .EditOption("RuntimeOption_Simatic_ProDiag", proDiagOption.Value, EditOptionMode.DirectOptionsWithoutHardware);
                    
                    accessoryTypeItem
                        .EditOption("RuntimeOption_SimaticProDiag_AnzahlTags", numberTags.Value, EditOptionMode.DirectOptionsWithoutHardware);
                }

                if (energySuiteOption.Visible)
                {
                    accessoryTypeItem
                        .EditOption("RuntimeOption_Simatic_EnergySuiteRt", energySuiteOption.Value,
                            EditOptionMode.DirectOptionsWithoutHardware);
                    
                    accessoryTypeItem
                        .EditOption("RuntimeOption_SimaticEnergySuiteRt_verbundeneEnergyObjects", numberEnergyObjects.Value, EditOptionMode.DirectOptionsWithoutHardware);
                }
            }
            
            accessoryTypeItem
                .EditOption("RuntimeOption_Lieferform", selectedDeliveryForm.Value, EditOptionMode.DirectOptionsWithoutHardware);
        }
        
        /// <summary>
        /// Applies runtime options only to articles in the "RuntimeOptions" group that have a valid
        /// accessory-type reader. It restores selections into an accessory-type item, edits the
        /// options from the page, then adds every resulting article as an accessory and passes the
        /// reader's graph path values to the builder.
        /// </summary>
        public void SetRuntimeOptionsInDevice(string imMlfb, UserSelectionConfiguratorComposition unit, BuilderBase builder)
        {
            bool isRuntimeOptionArticle = ServiceWrapper.GroupService.GetGroupMembers("RuntimeOptions").Contains(imMlfb);

            if (!isRuntimeOptionArticle)
            {
                return;
            }
            
            AccessoryTypeItem accessoryTypeItem = new AccessoryTypeItem(ServiceWrapper.AccessoryTypeService.GetAccessoryTypeReader(imMlfb));
            
            if (accessoryTypeItem.AccessoryTypeReader.IsValid)
            {
                // This fixed article number is restored only when some available accessory of the
                // article belongs to the "BusAdapter" group.
                if (ServiceWrapper.GetAvailableAccessories(imMlfb).Any(IsBusAdapter))
                {
                    accessoryTypeItem.RestoreSelection("6ES7193-6AR00-0AA0".Yield());
                }
                
                UserSelectionConfiguratorOptionalString memoryCardMlfbOption = StructureHelper.GetPeripheryMemoryCardMlfbOption(Model, unit);
                // The periphery memory card applies only to ET200_SP devices, and only when the
                // option exists, is set and is visible.
                if (builder.Device.DeviceTypeId == "ET200_SP" && memoryCardMlfbOption != null && memoryCardMlfbOption.HasValue && memoryCardMlfbOption.Visible)
                {
                    accessoryTypeItem.RestoreSelection(memoryCardMlfbOption.Value.Yield());
                }
                
                UserSelectionConfiguratorOptionalString controlMemoryCardMlfb = StructureHelper.GetControlMemoryCardMlfbOption(Model);
                // The control memory card is restored only for S7_1500 devices, under the same
                // set-and-visible conditions.
                if (builder.Device.DeviceTypeId == "S7_1500" && controlMemoryCardMlfb != null && controlMemoryCardMlfb.HasValue && controlMemoryCardMlfb.Visible)
                {
                    accessoryTypeItem.RestoreSelection(controlMemoryCardMlfb.Value.Yield());
                }

                UserSelectionConfiguratorComposition page = unit;
                // Options must be restored before the articles are read below, because GetArticles
                // reflects the selections made so far.
                RestoreRuntimeOptionSelection(Model, page, accessoryTypeItem, imMlfb);
                
                foreach (string article in accessoryTypeItem.GetArticles())
                {
                    builder.AddAccessory(article);
                }
                
                IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> graphPathValues = accessoryTypeItem.AccessoryTypeReader.GetGraphPathValues();
                builder.AddGraphPathValues(graphPathValues, accessoryTypeItem);
            }
        }

        /// <summary>
        /// Stores ProDiag runtime options on a panel. It does nothing unless the CPU's ProDiag
        /// option is visible, ticked and has a tag count above 0; a count of 0 leaves the panel
        /// unchanged.
        /// </summary>
        public void SetRuntimeOptionsInPanel(UserSelectionConfiguratorComposition cpuComposition, string mlfb, Device panelDevice)
        {
            UserSelectionConfiguratorOptionalBool proDiagOption = (UserSelectionConfiguratorOptionalBool)StructureHelper.GetRuntimeOptionOptionOfParent(Model, cpuComposition, "ProDiagOption");

            if (proDiagOption == null || !proDiagOption.Visible)
            {
                return;
            }

            if (proDiagOption.Visible && proDiagOption.Value )
            {
                UserSelectionConfiguratorOptionalInt numberTags = (UserSelectionConfiguratorOptionalInt)StructureHelper.GetRuntimeOptionOptionOfParent(Model, cpuComposition, "NumberTags");
                UserSelectionConfiguratorOptionalString selectedDeliveryForm = (UserSelectionConfiguratorOptionalString)StructureHelper.GetRuntimeOptionOptionOfParent(Model, cpuComposition, "SelectedDeliveryForm");
                if (proDiagOption.Visible && proDiagOption.Value && numberTags.HasValue && numberTags.Value > 0)
                {
                    // A configurator core bound to the panel persists the panel article and the
                    // serialized graph path values as the panel's own runtime-option selection.
                    UserSelectionConfiguratorCore configuratorCore = CreateCore(panelDevice, mlfb);
                    IGraph model = configuratorCore.Model;
                    UserSelectionConfiguratorOptionalString panelMlfbOption = RuntimeOptionStructureHelper.GetPanelMlfbOption(model);
                    UserSelectionConfiguratorOptionalString graphPathValuesOption = RuntimeOptionStructureHelper.GetGraphPathValues(model);

                    panelMlfbOption.Value = mlfb;

                    AccessoryTypeItem accessoryTypeItem = new AccessoryTypeItem(ServiceWrapper.AccessoryTypeService.GetAccessoryTypeReader(mlfb));
                    // Only ProDiag and the delivery form are set for panels; the OPC UA and
                    // energy-suite options used for devices are not applied here.
                    accessoryTypeItem.EditOption("RuntimeOption_ProDiag", true, EditOptionMode.DirectOptionsWithoutHardware);
                    accessoryTypeItem.EditOption("RuntimeOption_Lieferform", selectedDeliveryForm.Value, EditOptionMode.DirectOptionsWithoutHardware);
                    
                    IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> graphPathValues = accessoryTypeItem.AccessoryTypeReader.GetGraphPathValues();

                    // The graph path values are stored as one serialized string in the option, not
                    // as separate entries.
                    string serializedGraphPathValues = new GraphPathSerializer().Serialize(graphPathValues);
                    graphPathValuesOption.Value = serializedGraphPathValues;
                }
            }
        }
    }
}

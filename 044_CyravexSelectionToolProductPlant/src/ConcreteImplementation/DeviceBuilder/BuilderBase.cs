/*
 * Builds one ordered device in the solution graph by plugging modules one at a time into slots
 * that subclasses supply, rolling each addition back when it breaks a limit. AddModule first adds
 * any required left-hand module by recursion, then plugs the module, checks module count, device
 * width and address space, and, while load power is exceeded, swaps in ever larger 24V power
 * modules. Limit values come from a calculation service that is resolved on first use.
 * CurrentModule is the module from the last successful AddModule, and AddAccessory,
 * AddGraphPathValues and the rollback of left modules depend on that.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.Base.ValueObjects.ModuleAccessories;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.ValueObjects;
using Cyravex.ServiceLocation;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.DeviceBuilder
{
    internal abstract class BuilderBase
    {
        private ICalculationService _calculationService;
        /// <summary>
        /// Modules accepted by this builder, including the current power supply; racks and
        /// accessories are not listed here.
        /// </summary>
        private readonly IList<Module> _modules = new List<Module>();
        /// <summary>
        /// Stays null until the first successful power supply upgrade.
        /// </summary>
        private Module _powerSupply;

        protected abstract int RackOrderQuantity { get; }

        protected abstract void CreateSlots(Rack rack);

        /// <summary>
        /// Returning null makes TryPlug fail, so AddModule rejects the module.
        /// </summary>
        protected abstract Slot GetPlugableSlot(Module module);

        /// <summary>
        /// Checked after each accepted module and again after every power supply upgrade.
        /// </summary>
        protected abstract bool LoadPowerExceeded();

        protected BuilderBase(ServiceWrapper serviceWrapper, ISolutionGraph solutionGraph, DeviceInfo deviceInfo,
            Project parent)
            : this(serviceWrapper, solutionGraph, deviceInfo, CreateDevice(solutionGraph, parent, deviceInfo))
        {
        }

        protected BuilderBase(ServiceWrapper serviceWrapper, ISolutionGraph solutionGraph, DeviceInfo deviceInfo,
            Device device)
        {
            ServiceWrapper = serviceWrapper;
            SolutionGraph = solutionGraph;
            DeviceInfo = deviceInfo;
            Device = device;
            // Runs in the base constructor, so DeviceInfo and ServiceWrapper must already be
            // assigned, and it runs before any derived constructor body.
            MaxWidth = CalculateMaxWidth();
            CatalogFilter = new CatalogFilterWrapper(serviceWrapper.ProductService, solutionGraph, Device);
        }

        protected ICalculationService CalculationService
        {
            // Resolved through the service locator on first access and cached for all later
            // calculations.
            get { return _calculationService ?? (_calculationService = GetCalculationService()); }
        }

        protected CatalogFilterWrapper CatalogFilter { get; private set; }

        public Module CurrentModule { get; private set; }

        public Slot CurrentSlot { get; set; }

        public Device Device { get; private set; }

        protected DeviceInfo DeviceInfo { get; private set; }

        private double MaxWidth { get; set; }

        public ReadOnlyCollection<Module> Modules
        {
            // Wraps the live list in a new read-only view on each call, so later changes to the
            // list show through it.
            get { return new ReadOnlyCollection<Module>(_modules); }
        }

        protected ServiceWrapper ServiceWrapper { get; private set; }

        public ISolutionGraph SolutionGraph { get; private set; }

        public Accessory AddAccessory(string mlfb)
        {
            // Accessories attach to CurrentModule, so at least one AddModule call must have
            // succeeded.
            if (null == CurrentModule)
            {
                throw new PlantConfiguratorException("Tried to add accessory before adding module.");
            }

            var accessory = SolutionGraph.CreateAccessory(CurrentModule, mlfb);
            CreateNetworkInterfaces(accessory);
            return accessory;
        }

        protected void AddFailsafeProperty()
        {
            var failsafeValue = DeviceInfo.Failsafe ? "StandardAndFailsafe" : "Standard";
            Device.Properties.Add("Failsafe", failsafeValue);
        }

        protected void AddFailsafeTypeProperty()
        {
            if (DeviceInfo.Failsafe)
            {
                Device.Properties.Add("FailsafeType", "ProfiSafe");
            }
        }

        public void AddGraphPathValues(IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> graphPathValues,
            AccessoryTypeItem ati)
        {
            var graphPathSerializer = new GraphPathSerializer();
            var value = graphPathSerializer.Serialize(graphPathValues);

            // The serialized graph paths are stored as one property on the last added module,
            // keyed by the accessory type.
            CurrentModule.SetProperty(ati.AccessoryType, value, true);
        }

        public bool AddModule(string mlfb)
        {
            var addedNecessaryLeftModule = false;
            // A required left-hand module is added first by recursion; when it succeeds it becomes
            // CurrentModule, which RemoveNecessaryLeftModule relies on during rollback.
            var necessaryLeftModuleMlfb = GetNecessaryLeftModule(mlfb);
            if (!String.IsNullOrEmpty(necessaryLeftModuleMlfb))
            {
                addedNecessaryLeftModule = AddModule(necessaryLeftModuleMlfb);
            }

            if (!CanPlugModule(mlfb))
            {
                if (addedNecessaryLeftModule)
                    RemoveNecessaryLeftModule();
                return false;
            }

            var module = CreateModule(mlfb);

            // TryPlug adds the module to the graph only when a slot was found, so this failure
            // path has no graph entry to remove.
            if (!TryPlug(module))
            {
                if (addedNecessaryLeftModule)
                    RemoveNecessaryLeftModule();
                return false;
            }

            _modules.Add(module);
            // From this point the module is in both the list and the graph, so each rejection
            // below undoes both before removing the left module.
            if (ConfigurationIsIllegal())
            {
                _modules.Remove(module);
                SolutionGraph.Remove(module);
                if (addedNecessaryLeftModule)
                    RemoveNecessaryLeftModule();
                return false;
            }

            // Each pass moves to the next larger power module; the loop ends once the load fits or
            // no larger one exists, and in that case the module is rejected.
            while (LoadPowerExceeded())
            {
                if (!(CanUpgradePowerSupply() && TryUpgradePowerSupply()))
                {
                    _modules.Remove(module);
                    SolutionGraph.Remove(module);
                    if (addedNecessaryLeftModule)
                        RemoveNecessaryLeftModule();
                    return false;
                }
            }

            CreateNetworkInterfaces(module);

            // CurrentModule changes only on success, so a failed call leaves the earlier module
            // current.
            CurrentModule = module;
            OnModulePlugged(module);
            return true;
        }

        protected void AddModuleUserSelection(IEnumerable<KeyValuePair<string, string>> userSelections)
        {
            var formattedUserSelections = UserSelectionPersistenceHelper.GetFormattedUserSelections(userSelections);
            UserSelectionPersistenceHelper.SetUserSelectionsProperty(CurrentModule, formattedUserSelections);
        }

        protected virtual bool AddressSpaceExceeded()
        {
            // The limit is broken if either the input or the output address space is above its
            // maximum.
            var adressIOIn = CalculateIntValue("Limits.AdressSpaceIn.Current");
            var adressIOInMax = CalculateIntValue("Limits.AdressSpaceIn.Max");
            var adressIOOut = CalculateIntValue("Limits.AdressSpaceOut.Current");
            var adressIOOutMax = CalculateIntValue("Limits.AdressSpaceOut.Max");

            return adressIOIn > adressIOInMax || adressIOOut > adressIOOutMax;
        }

        protected double CalculateDoubleValue(string calculationType)
        {
            return CalculationService.CalculateValueWithUnit(calculationType, Device, SolutionGraph).AsDouble();
        }

        protected int CalculateIntValue(string calculationType)
        {
            return CalculationService.CalculateValueWithUnit(calculationType, Device, SolutionGraph).AsInt();
        }

        private double CalculateMaxWidth()
        {
            // Takes the longest usable rack length for the device type, times 1000; for example, a
            // largest length of 0.48 gives 480, and with DeviceInfo.MaxWidth of 400 the limit is
            // 400.
            var widths = Mlfbs.GetRacksForDeviceType(DeviceInfo.DeviceType.Name, ServiceWrapper.ProductService).Max(mlfb => GetRackLength(mlfb)) * 1000.0;
            return Math.Min(widths, DeviceInfo.MaxWidth);
        }

        protected bool CanPlugInto(Slot slot, Module module)
        {
            // A slot is usable only when it is empty, the product service allows the module there,
            // and the subclass restriction passes.
            var slotFree = !SlotHelper.HasModule(SolutionGraph, slot);
            var allowed = ServiceWrapper.ProductService.AllowToSelectSlot(slot, module.Mlfb, true, DeviceInfo.DeviceType.Name, SolutionGraph);
            return slotFree && allowed && CanPlugWithAdditionalPlugRestrictions(slot, module);
        }

        protected virtual bool CanPlugModule(string mlfb)
        {
            return true;
        }

        protected virtual bool CanPlugWithAdditionalPlugRestrictions(Slot slot, Module module)
        {
            return true;
        }

        protected virtual bool CanUpgradePowerSupply()
        {
            return true;
        }

        private bool ConfigurationIsIllegal()
        {
            // Short-circuits, so the checks after the first failing one are not calculated.
            return ModuleCountExceeded() || IsDeviceTooLong() || AddressSpaceExceeded();
        }

        private static Device CreateDevice(ISolutionGraph solutionGraph, Project target, DeviceInfo deviceInfo)
        {

            var device = SolutionFactory.CreateDevice(deviceInfo.Name, deviceInfo.DeviceType.Name);
            device.IsOrder = true;
            ProjectHelper.AddDevice(solutionGraph, target, device);
            return device;
        }

        private static Module CreateModule(string mlfb)
        {
            var module = SolutionFactory.CreateModule(mlfb);
            module.IsOrder = true;
            return module;
        }

        private void CreateNetworkInterfaces(Article article)
        {
            SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(article, SolutionGraph,
                ServiceWrapper.ProductService);
        }

        private Tuple<string, double> CreatePowerSupplyData(string mlfb)
        {
            // Pairs each power module MLFB with its CurrentSupplyBackplaneBus value, which is used
            // to rank them.
            return Tuple.Create(mlfb, ServiceWrapper.GetDoublePropertyValue(mlfb, "CurrentSupplyBackplaneBus"));
        }

        protected Rack CreateRack(bool isOrder = true, string rackType = "Central", int rackPositionInDevice = 0)
        {
            // Uses the first rack listed for the device type, adds it to the device at the given
            // position, and only then lets the subclass create its slots.
            var rack =
                SolutionFactory.CreateRack(
                    Mlfbs.GetRacksForDeviceType(DeviceInfo.DeviceType.Name, ServiceWrapper.ProductService)
                        .FirstOrDefault());
            rack.Properties.Add("RackLength", "Auto");
            rack.IsOrder = isOrder;
            rack.ProposedOrderQuantity = RackOrderQuantity;
            rack.RackType = rackType;
            DeviceHelper.AddRack(SolutionGraph, Device, rack, rackPositionInDevice);
            CreateNetworkInterfaces(rack);
            CreateSlots(rack);
            return rack;
        }

        private ICalculationService GetCalculationService()
        {
            var calculationServiceLocator =
                ServiceLocator.Current.GetInstance<ICalculationServiceLocator>();
            return calculationServiceLocator.GetCalculationService(DeviceInfo.DeviceType,
                ServiceWrapper.ProductService);
        }

        private string GetLargerPowerSupplyMlfb()
        {
            var data = GetPowerSupplyData().ToList();
            // With no power module plugged yet, the weakest candidate is chosen.
            if (null == _powerSupply && data.Any()) return data.First().Item1;
            var currentPowerValue = data.First(entry => entry.Item1 == _powerSupply.Mlfb).Item2;
            // Candidates are sorted ascending by supply, so this picks the next stronger one; with
            // supplies 25, 50 and 100 and the 50 module plugged, it returns the 100 module, and
            // with the 100 module plugged it returns null.
            var result = data.FirstOrDefault(entry => entry.Item2 > currentPowerValue);
            if (null == result)
            {
                return null;
            }

            return result.Item1;
        }

        protected virtual string GetNecessaryLeftModule(string currentModuleMlfb)
        {
            return null;
        }

        private IEnumerable<Tuple<string, double>> GetPowerSupplyData()
        {
            return
                ServiceWrapper.GetArticleGroupMembers(DeviceInfo.DeviceType.Name, "PowerModule24V")
                    .Select(CreatePowerSupplyData)
                    .OrderBy(data => data.Item2);
        }

        private double GetRackLength(string mlfb)
        {
            // LengthUsable is preferred, then Width; -1 means neither is known.
            if (ServiceWrapper.HasProperty(mlfb, "LengthUsable"))
            {
                return ServiceWrapper.GetDoublePropertyValue(mlfb, "LengthUsable");
            }

            return ServiceWrapper.HasProperty(mlfb, "Width")
                ? ServiceWrapper.GetDoublePropertyValue(mlfb, "Width")
                : -1;
        }

        protected virtual bool IsDeviceTooLong()
        {
            return CalculateDoubleValue("Limits.DeviceDimensionModules.Width") > MaxWidth;
        }

        protected virtual bool ModuleCountExceeded()
        {
            var maxModules = CalculationService.CalculateValueWithUnit("Limits.ModuleCount.Max", Device, SolutionGraph);
            var currentModules = CalculationService.CalculateValueWithUnit("Limits.ModuleCount.Current", Device,
                SolutionGraph);
            return currentModules > maxModules;
        }

        protected virtual void OnModulePlugged(Module module)
        {
        }

        protected void RemoveCurrentModule()
        {
            _modules.Remove(CurrentModule);
            // CurrentModule is left unchanged here.
            SolutionGraph.Remove(CurrentModule);
        }

        private void RemoveNecessaryLeftModule()
        {
            // The left module is the module added by the last successful AddModule call.
            var modulToRemove = CurrentModule;
            if (modulToRemove == null) return;
            _modules.Remove(modulToRemove);
            SolutionGraph.Remove(modulToRemove);
        }

        private bool TryPlug(Module module)
        {
            CurrentSlot = GetPlugableSlot(module);
            if (null == CurrentSlot)
            {
                return false;
            }

            SlotHelper.AddArticle(SolutionGraph, CurrentSlot, module);
            return true;
        }

        private bool TryUpgradePowerSupply()
        {
            var largerPowerSupplyMlfb = GetLargerPowerSupplyMlfb();
            if (null == largerPowerSupplyMlfb) return false;
            // The old supply leaves the graph first so that its slot can be offered to the larger
            // one.
            if (null != _powerSupply)
                SolutionGraph.Remove(_powerSupply);
            var currentModule = CreateModule(largerPowerSupplyMlfb);
            if (!TryPlug(currentModule))
            {
                throw new PlantConfiguratorException("Could not plug PowerSupply.");
            }

            if (ConfigurationIsIllegal())
            {
                // A rejected upgrade takes the new module out and plugs the old supply back, so
                // the device returns to its earlier state.
                SolutionGraph.Remove(currentModule);
                if (null == _powerSupply) return false;
                if (!TryPlug(_powerSupply))
                {
                    throw new PlantConfiguratorException("Could not restore old PowerSupply.");
                }

                return false;
            }

            CreateNetworkInterfaces(currentModule);

            // The old supply leaves the list only now, after the new one is accepted.
            if (null != _powerSupply)
                _modules.Remove(_powerSupply);
            _powerSupply = currentModule;
            _modules.Add(_powerSupply);
            return true;
        }
    }
}

/*
 * Imports an AutomationML PC device into the solution graph and rebuilds its order number.
 * ConvertDevice creates the device, then runs three steps in order. ChangeMlfb derives the final
 * order number from the AutomationML type identifier: it sets the characters chosen by the
 * "Prozessor" option for the device's network type, then fills the remaining x, y and z
 * placeholders from the base order number. It then swaps the base module for one carrying that
 * number. AddRackWithItems then plugs the items. Finally, a CPU 1507S or CPU 1507S F item, if
 * present, becomes a separate software controller device connected to this one.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Business.Model;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.ServiceLocation;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;
using Device = Cyravex.Business.SelectionTool.Model.Device;
using IpcHelper = Cyravex.SelectionTool.Platform.AutomationMl.Helpers.IpcHelper;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Import.Devices
{
    internal class IpcDeviceImportConverter : DefaultDeviceImportConverter
    {
        /// <summary>
        /// The base converter's DeviceFactory serves this device's own type. This service is kept
        /// to obtain a factory for the software controller device type.
        /// </summary>
        private readonly IDeviceFactoryService _deviceFactoryService;
        private readonly IIpcService _ipcService;

        public IpcDeviceImportConverter(ISolutionGraph localSolutionGraph, IProductService productService,
            IAccessoryTypeService accessoryTypeService, IDeviceFactoryService deviceFactoryService,
            IAutomationProject automationProject, string deviceTypeId) : base(localSolutionGraph, productService,
            accessoryTypeService, deviceFactoryService, automationProject, deviceTypeId)
        {
            _deviceFactoryService = deviceFactoryService;
            // The IPC service is resolved from the global service locator rather than injected.
            // ChangeMlfb depends on it for both the type structure and the network interface
            // update.
            _ipcService = ServiceLocator.Current.GetInstance(typeof(IIpcService)) as IIpcService;
        }

        /// <summary>
        ///     If it is necessary create the SoftwareController to the Ipc
        /// </summary>
        private void AddSoftwareControllerIfNecessary(IDevice automationDevice, Device tstDevice)
        {
            // A device item is turned into a software controller only when GetSoftwareController
            // finds a matching type name; otherwise the device stays without one.
            var softwareController = GetSoftwareController(automationDevice);
            if (null == softwareController)
            {
                return;
            }

            CreateSoftwareControllerDeviceWithUserSelection(tstDevice, softwareController);
        }

        /// <summary>
        /// The order of steps matters. The option-driven characters are written first, and only the
        /// positions still holding x, z or y are then copied from the base order number.
        /// </summary>
        private string CalculateNewMlfb(string baseMlfb, string networkType, string newMlfb, string deviceTypeId)
        {
            newMlfb = SetNewMlfbNetworkType(newMlfb, deviceTypeId, networkType);
            newMlfb = FillNewMlfbWithBaseMlfb(newMlfb, baseMlfb);

            return newMlfb;
        }

        private void ChangeMlfb(Device tstDevice, IDevice automationDevice)
        {
            var deviceTypeId = tstDevice.DeviceTypeId;
            // The formatted type identifier serves twice: as the source of the network type and as
            // the template whose placeholders get filled.
            var typeIdentifier = FormatTypeIdentifier(automationDevice.TypeIdentifier);
            var baseMlfb = GetBaseMlfb(deviceTypeId);
            var networkType = IpcHelper.GetNetworkType(typeIdentifier);
            var newMlfb = typeIdentifier;

            newMlfb = CalculateNewMlfb(baseMlfb, networkType, newMlfb, deviceTypeId);
            SetNewMlfb(tstDevice, automationDevice, newMlfb, baseMlfb);
        }

        /// <summary>
        /// ChangeMlfb runs before AddRackWithItems. Then the device's module already carries the
        /// final order number, with its network interfaces and ports built, when the rack items are
        /// added.
        /// </summary>
        public override void ConvertDevice(IDevice automationDevice, Project tstProject)
        {
            var ipc = DeviceFactory.CreateDevice(tstProject, automationDevice.Name);
            ipc.SetAutomationMlIdProperty(automationDevice.ID);

            ChangeMlfb(ipc, automationDevice);
            AddRackWithItems(automationDevice, ipc);
            AddSoftwareControllerIfNecessary(automationDevice, ipc);
        }

        private void CreateSoftwareControllerDeviceWithUserSelection(Device tstDevice, IDeviceItem softwareController)
        {
            // A separate factory is fetched for this device type. The controller is created in the
            // same project as the PC and named after the AutomationML item.
            const string softwareControllerDevice = "S7_1500_Software_Controller";
            var factory = _deviceFactoryService.GetFactory(softwareControllerDevice, LocalSolutionGraph);
            var controller = factory.CreateDevice(LocalSolutionGraph.GetProject(tstDevice), softwareController.Name);

            SetSoftwareControllerConnection(controller, tstDevice);

            var formattedSoftwareControllerMlfb =
                AutomationMlStructureHelper.GetTstFormattedMlfb(softwareController.TypeIdentifier);
            // The article is added through the same factory that created the controller, after the
            // connection to the PC is in place.
            factory.AddArticle(formattedSoftwareControllerMlfb);
        }

        /// <summary>
        /// Example: newMlfb "AB-x1z" with baseMlfb "CD-7189" gives "AB-718", since index 3 takes
        /// '7' and index 5 takes '8'. baseMlfb must be at least as long as the last placeholder
        /// index, or indexing it throws.
        /// </summary>
        private string FillNewMlfbWithBaseMlfb(string newMlfb, string baseMlfb)
        {
            for (var i = 0; i < newMlfb.Length; i++)
            {
                switch (newMlfb[i])
                {
                    case 'x':
                    case 'z':
                    case 'y':
                        var baseChar = baseMlfb[i].ToString();
                        newMlfb = SetNewCharAtMlfbIndex(newMlfb, i, baseChar);
                        break;
                }
            }

            return newMlfb;
        }

        private string FormatTypeIdentifier(string automationDeviceTypeIdentifier)
        {
            // For example, "OrderNumber:AB-12x//Device/1" is cut to "OrderNumber:AB-12x" and then
            // becomes "AB-12x". The identifier must contain "//Device"; otherwise IndexOf returns
            // -1 and Remove throws.
            var indexToRemove = automationDeviceTypeIdentifier.IndexOf("//Device", System.StringComparison.Ordinal);

            return automationDeviceTypeIdentifier.Remove(indexToRemove).Replace("OrderNumber:", string.Empty);
        }

        private string GetBaseMlfb(string deviceTypeId)
        {
            // The base order number comes from the device type's "BasicMlfb" article property.
            // SetNewMlfb uses it to find the module to replace.
            return ProductService.GetArticlePropertyValue(deviceTypeId, "BasicMlfb").AsString();
        }

        private static IEnumerable<ICommunicationInterface> GetCommunicationInterfaces(
            IDevice automationDevice)
        {
            // Only device items that implement ICommunicationInterface are kept. These feed
            // BuildNetworkInterfacesAndPorts after the module swap.
            return AutomationMlStructureHelper.GetDeviceItems(automationDevice).ToList().OfType<ICommunicationInterface>();
        }

        private IEnumerable<NetworkInterface> GetNetworkInterfaceForOption(IXNode option, IXGraph structure)
        {
            return structure.GetNodesFromOutgoingEdges<NetworkInterface>(option);
        }

        private OptionListValue GetOptionToTake(string networkType, IXGraph structure, OptionList optionList)
        {
            //Choose default value
            var values = structure.GetNodesFromOutgoingEdges<OptionListValue>(optionList);
            // Among the options offering an interface of the requested network type, the one with
            // the lowest Sorting value wins. The result is null if none qualifies.
            return GetPossibleOptions(networkType, structure, values).OrderBy(p => p.Sorting)
                .FirstOrDefault();
        }

        private IEnumerable<OptionListValue> GetPossibleOptions(string networkType, IXGraph structure,
            IEnumerable<OptionListValue> values)
        {
            // Evaluation is lazy. Each option's interfaces are read from the graph only when the
            // iterator is consumed, and options without any interface are never yielded.
            var networkInterfaces = values
                .Select(option => new {Option = option, Interfaces = GetNetworkInterfaceForOption(option, structure).ToList()});

            foreach (var x in networkInterfaces)
            {
                if (x.Interfaces.Any() && x.Interfaces.Any(networkInterface => networkType == networkInterface.NetworkType))
                {
                    yield return x.Option;
                }
            }
        }

        private IDeviceItem GetSoftwareController(IDevice automationDevice)
        {
            var automationInstance = automationDevice.Elements.FirstOrDefault();

            // A match requires the TypeName to equal "CPU 1507S" or "CPU 1507S F" exactly. The
            // result is null when the device has no instance or no such item.
            return null == automationInstance
                ? null
                : automationInstance.Elements.OfType<IDeviceItem>().FirstOrDefault(p =>
                    "CPU 1507S" == p.TypeName || "CPU 1507S F" == p.TypeName);
        }

        private string SetMlfbForOption(string newMlfb, IXGraph structure, OptionListValue optionToTake)
        {
            // The helper yields pairs of character index and replacement text for the chosen
            // option. Each pair is written into newMlfb in turn.
            var ipcCharactersSetByConfigurableIpcOption = Cyravex.Business.ProductDefinition.Helper.Ipc.IpcHelper
                .CharactersAtIndexSetByConfigurableIpcOption(structure as IProductDefinitionGraph, optionToTake);
            
            foreach (var valueAtCharIndex in ipcCharactersSetByConfigurableIpcOption)
            {
                newMlfb = SetNewCharAtMlfbIndex(newMlfb, valueAtCharIndex.Key, valueAtCharIndex.Value);
            }
            
            return newMlfb;
        }

        private static string SetNewCharAtMlfbIndex(string newMlfb, int index, string fillChar)
        {
            // A replacement longer than one character lengthens the string and shifts every later
            // index by the same amount.
            newMlfb = newMlfb.Remove(index, 1);
            newMlfb = newMlfb.Insert(index, fillChar);
            return newMlfb;
        }

        private void SetNewMlfb(Device tstDevice, IDevice automationDevice, string newMlfb, string baseMlfb)
        {
            // The module is found by the base order number. If none carries it, the method returns
            // before any network interfaces or ports are built.
            var oldModule = LocalSolutionGraph.GetModules(tstDevice)
                .FirstOrDefault(p => p.Mlfb == baseMlfb);
            if (oldModule == null)
            {
                return;
            }

            // newModule and oldModule are the same object. Its Mlfb is changed, the instance is
            // removed from the graph, and it is added back under the new order number.
            var newModule = oldModule;
            newModule.Mlfb = newMlfb;

            LocalSolutionGraph.Remove(oldModule);

            DeviceHelper.AddArticle(LocalSolutionGraph, tstDevice, newModule);
            // Network interfaces are updated for the re-added module before ports from the
            // AutomationML communication interfaces are built on it.
            _ipcService.UpdateNetworkInterfaces(LocalSolutionGraph, newModule);

            var communicationInterfaces = GetCommunicationInterfaces(automationDevice);

            BuildNetworkInterfacesAndPorts(tstDevice, communicationInterfaces, newModule);
        }

        private string SetNewMlfbNetworkType(string newMlfb, string deviceTypeId, string networkType)
        {
            var structure = _ipcService.GetIpcTypeStructure(deviceTypeId);
            // The option list is looked up by the name "Prozessor"; SingleOrDefault throws if more
            // than one list has that name. A missing structure, list or matching option leaves
            // newMlfb unchanged.
            var optionList = structure?.Nodes?.OfType<OptionList>()
                .SingleOrDefault(p => p.Name == "Prozessor");

            if (structure == null || optionList == null)
            {
                return newMlfb;
            }

            var optionToTake = GetOptionToTake(networkType, structure, optionList);
            if (null == optionToTake)
            {
                return newMlfb;
            }

            newMlfb = SetMlfbForOption(newMlfb, structure, optionToTake);

            return newMlfb;
        }

        private void SetSoftwareControllerConnection(Identifiable softwareController, Identifiable ipc)
        {
            // The connection links the new controller to the PC with the connection type
            // "SoftwareControllerIpc", using the same local solution graph.
            var connection = new Connection {ConnectionType = "SoftwareControllerIpc"};

            ConnectionHelper.Add(LocalSolutionGraph, connection, softwareController, ipc);
        }

        private void SetUserSelectionValues(IEnumerable<KeyValuePair<string, string>> userSelections, Device device)
        {
            var value = UserSelectionPersistenceHelper.GetFormattedUserSelections(userSelections);
            UserSelectionPersistenceHelper.SetUserSelectionsProperty(device, value);
        }
    }
}

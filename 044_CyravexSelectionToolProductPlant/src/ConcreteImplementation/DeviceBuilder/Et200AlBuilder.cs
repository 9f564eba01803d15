/*
 * Builds ET 200AL stations on top of BuilderBase, which calls these overrides to create slots,
 * find a slot for a module and react after plugging. A station has a central rack (slot "0" plus
 * 16 open slots) and an extension rack (16 open slots), or only the extension rack when built onto
 * an existing device. After each plug, matching M8 accessories of the chosen cable length are
 * added. Outside Et200Sp mode, the interface module is also remembered and modules at fixed slots
 * are connected to it.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.SelectionTool.Product.PlantConfigurator.ValueObjects;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.DeviceBuilder
{
    internal class Et200AlBuilder : BuilderBase
    {
        /// <summary>
        /// Creates the central rack at index 0 and the extension rack at index 1; cableLength is
        /// kept to filter accessories by their Length property.
        /// </summary>
        public Et200AlBuilder(ServiceWrapper serviceWrapper, ISolutionGraph solutionGraph,
            DeviceInfo deviceInfo, string cableLength, Project parent) : base(serviceWrapper, solutionGraph, deviceInfo, parent)
        {
            _cableLength = cableLength;
            _centralRack = CreateRack(false, "Central", 0);
            _extensionRack = CreateRack(false, "Extension", 1);
        }

        /// <summary>
        /// With this constructor _centralRack stays null, so rack lookups have to go through the Et200Sp
        /// branches.
        /// </summary>
        public Et200AlBuilder(ServiceWrapper serviceWrapper, ISolutionGraph solutionGraph,
            DeviceInfo deviceInfo, string cableLength, Device device) : base(serviceWrapper, solutionGraph, deviceInfo, device)
        {
            _cableLength = cableLength;
            _extensionRack = CreateRack(false, "Extension", 1);
        }

        protected override int RackOrderQuantity
        {
            get { return 0; }
        }

        /// <summary>
        /// The comparison is strict, so a current value equal to its maximum still passes.
        /// </summary>
        protected override bool AddressSpaceExceeded()
        {
            var maxAddressSpaceIn = CalculateIntValue("Limits.AdressSpaceIn.Max");
            var currentAddressSpaceIn = CalculateIntValue("Limits.AdressSpaceIn.Current");
            var currentAddressSpaceOut = CalculateIntValue("Limits.AdressSpaceOut.Current");
            var maxAddressSpaceOut = CalculateIntValue("Limits.AdressSpaceOut.Max");
            // Input and output are each compared with their own maximum.
            return currentAddressSpaceIn > maxAddressSpaceIn || currentAddressSpaceOut > maxAddressSpaceOut;
        }

        /// <summary>
        /// Connects the remembered interface module to the given module on the named port, with
        /// AutoGenerate set to false before the connection is added.
        /// </summary>
        private void CreateConnection(Module module, string interfaceModulePortName)
        {
            var connection = SolutionFactory.CreateEt200AlConnection(interfaceModulePortName, "0");
            connection.SetBooleanProperty("AutoGenerate", false);
            ConnectionHelper.Add(SolutionGraph, connection, _interfaceModule, module);
        }

        /// <summary>
        /// A central rack gets slot "0" in front of the sixteen "?" slots, so it has 17 slots and
        /// the extension rack has 16.
        /// </summary>
        protected override void CreateSlots(Rack rack)
        {
            if (rack.RackType == "Central")
            {
                SolutionGraph.CreateSlots(rack, new[] {"0"});
            }

            SolutionGraph.CreateSlots(rack, Enumerable.Repeat("?", 16));
        }

        /// <summary>
        /// Keeps the module's available accessories whose Length property equals cableLength and
        /// that belong to one of the two M8 article groups; the query is lazy and runs when
        /// OnModulePlugged enumerates it.
        /// </summary>
        private IEnumerable<string> GetAccessories(string moduleMlfb, string cableLength)
        {
            return from accessoryMlfb in ServiceWrapper.GetAvailableAccessories(moduleMlfb)
                   where HasMatchingLength(accessoryMlfb, cableLength)
                   where HasMatchingArticleGroup(accessoryMlfb)
                   select accessoryMlfb;
        }

        protected override Slot GetPlugableSlot(Module module)
        {
            if (DeviceInfo.DeviceType == Constants.DeviceTypeInstances.Et200Sp)
            {
                return GetPlugableSlot(_extensionRack, module);
            }
            // The central rack is searched first; the extension rack is used only when no central
            // slot accepts the module.
            return GetPlugableSlot(_centralRack, module) ?? GetPlugableSlot(_extensionRack, module);
        }

        /// <summary>
        /// Returns the first slot, by ascending SlotPositionInRack, that CanPlugInto accepts, or
        /// null if none does.
        /// </summary>
        private Slot GetPlugableSlot(Rack rack, Module module)
        {
            var orderedSlots =
                SolutionGraph.GetSlots(rack).OrderBy(slot => slot.SlotPositionInRack);
            return orderedSlots.FirstOrDefault(slot => CanPlugInto(slot, module));
        }

        private bool HasMatchingArticleGroup(string mlfb)
        {
            return ServiceWrapper.IsMemberOfAnyArticleGroup(mlfb, _accessoryArticleGroups);
        }

        private bool HasMatchingLength(string mlfb, string cableLength)
        {
            return ServiceWrapper.HasProperty(mlfb, "Length") &&
                   ServiceWrapper.GetStringPropertyValue(mlfb, "Length") == cableLength;
        }

        protected override bool IsDeviceTooLong()
        {
            return false; // Et 200AL doesn't have a limitation
        }

        /// <summary>
        /// Compares by reference: true only when the module plugged at that position is this same
        /// module object.
        /// </summary>
        private bool IsModuleInSlot(Module module, Rack rack, int slotPosition)
        {
            Slot slot = SolutionGraph.GetSlot(rack, slotPosition);
            return SolutionGraph.GetModule(slot) == module;
        }

        protected override bool LoadPowerExceeded()
        {
            return false; // Et 200AL doesn't have a limitation
        }

        protected override void OnModulePlugged(Module module)
        {
            foreach (var accessoryMlfb in GetAccessories(module.Mlfb, _cableLength))
            {
                AddAccessory(accessoryMlfb);
            }

            if (DeviceInfo.DeviceType == Constants.DeviceTypeInstances.Et200Sp)
            {
                return;
            }

            // An interface module is stored but not connected. Other modules are connected only at
            // central slot 1 (port "1") or extension slot 0 (port "0"); modules in any other slot
            // get no connection.
            if (ServiceWrapper.IsMemberOfArticleGroup(module.Mlfb, ArticleProperties.Values.ArticleGroup.Interfacemodule))
            {
                _interfaceModule = module;
            }
            else
            {
                if (IsModuleInSlot(module, _centralRack, 1))
                {
                    CreateConnection(module, "1");
                }
                else if (IsModuleInSlot(module, _extensionRack, 0))
                {
                    CreateConnection(module, "0");
                }
            }
        }

        private readonly string[] _accessoryArticleGroups =
        {
            ArticleProperties.Values.ArticleGroup.PowerCableM8,
            ArticleProperties.Values.ArticleGroup.EtConnectionM8
        };

        private readonly string _cableLength;
        private readonly Rack _centralRack;
        private readonly Rack _extensionRack;
        private Module _interfaceModule;
    }
}

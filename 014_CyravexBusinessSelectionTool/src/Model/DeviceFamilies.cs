using System.Collections.Generic;

namespace Cyravex.Business.SelectionTool.Model
{
    /// <summary>
    /// Result for S15nodeType 'Products' in combination with S18nodeType 'Device' tells you to what physical device the product belongs.
    /// Every DeviceType belongs to exactly one DeviceFamily. Every V Ware Product belongs to a DeviceType.
    /// Mapping here is 1:1
    /// </summary>
    public struct DeviceFamilies
    {
        public const string Accessories = "Accessories";
        public const string DriveTechnology = "DriveTechnology";
        public const string IoSystems = "IoSystems";
        public const string Ipc = "Ipc";
        public const string Panel = "Panel";
        public const string PowerSupplies = "PowerSupplies";
        public const string Controller = "Controller";
        public const string Software = "Software";
        public const string IndustrialCommunication = "IndustrialCommunication";
        public const string IndustrialControls = "IndustrialControls";
        public const string IdentificationSystems = "IdentificationSystems";
        public const string UnknownDeviceFamily = "UnknownDeviceFamily";
        public const string OtherDevices = "OtherDevices";
        public const string PlantConfigurations = "PlantConfigurations";
        public const string PowerDistribution = "PowerDistribution";
        public const string Sirius = "Sirius";
        public const string ModuleAccessories = "ModuleAccessories";

        /// <summary>
        /// Yields the family names in declaration order.
        /// </summary>
        public static IEnumerable<string> GetConstants()
        {
            yield return Accessories;
            yield return DriveTechnology;
            yield return IoSystems;
            yield return Ipc;
            yield return Panel;
            yield return PowerSupplies;
            yield return Controller;
            yield return Software;
            yield return IndustrialCommunication;
            yield return IndustrialControls;
            yield return IdentificationSystems;
            yield return UnknownDeviceFamily;
            yield return OtherDevices;
            yield return PlantConfigurations;
            yield return PowerDistribution;
            yield return Sirius;
            yield return ModuleAccessories;
        }

        /// <summary>
        /// Result found under S15nodeType 'Products', S18nodeType 'Device' and combined with <see cref="DeviceFamilies.Ipc"/> tells you the specific sub
        /// device family of that device. e.g Panel device.
        /// FYI: Rack pc, Box pc, Panel PC A and IndustrialMonitorThinClients are also DeviceFamilies for Panel devices, but they are not the closest
        /// to IPC devices.
        /// </summary>
        public struct IpcSubDeviceFamilies
        {
            private const string RackPc = "Rack PC";
            private const string BoxPc = "Box PC";
            private const string PanelPc = "Panel PC";
            private const string FieldPg = "FieldPg";
            private const string IndustrialMonitorThinClients = "IndustrialMonitorThinClients";

            /// <summary>
            /// The members are private, so this sequence is the only way to read these names. They
            /// are display-style strings with spaces, e.g. "Rack PC", unlike the identifier-style
            /// family constants.
            /// </summary>
            public static IEnumerable<string> GetAll()
            {
                yield return RackPc;
                yield return BoxPc;
                yield return PanelPc;
                yield return FieldPg;
                yield return IndustrialMonitorThinClients;
            }
        }
    }
}

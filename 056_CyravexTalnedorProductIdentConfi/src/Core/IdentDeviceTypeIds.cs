using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Core
{
    /// <summary>
    /// Device type ids of the identification systems the configurators are opened for.
    /// </summary>
    internal struct IdentDeviceTypeIds
    {
        public const string HandheldSystems = DeviceTypes.IdentificationSystems.HandheldSystems;
        public const string IdentPlantConfiguration = DeviceTypes.IdentificationSystems.IdentPlantConfiguration;
        public const string IdentTransponder = DeviceTypes.IdentificationSystems.IdentTransponder;
        public const string RfidSystems = DeviceTypes.IdentificationSystems.RfidSystems;
    }
}

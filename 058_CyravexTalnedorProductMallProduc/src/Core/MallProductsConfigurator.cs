/*
 * Repeats selected constants of DeviceTypes under one class, covering drive technology, power
 * distribution, power supplies and industrial controls.
 */
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Talnedor.Product.MallProductsConfigurator.Core
{
    /// <summary>
    /// The device types whose articles are configured in the mall's product configurators.
    /// </summary>
    public static class MallProductsConfigurator
    {
        /// <summary>
        /// Being const, each value is copied in at compile time, so a changed DeviceTypes value
        /// appears here only after recompiling.
        /// </summary>
        public const string Drives = DeviceTypes.DriveTechnology.Drives;
        public const string Motors = DeviceTypes.DriveTechnology.Motors;
        public const string MoldedCaseCircuitBreakers3Va = DeviceTypes.PowerDistribution.MoldedCaseCircuitBreakers3Va;
        public const string OpenPowerSwitches3Wl = DeviceTypes.PowerDistribution.OpenPowerSwitches3Wl;
        public const string SitopSystem = DeviceTypes.PowerSupplies.SitopSystem;
        public const string SiriusActConfigurator = DeviceTypes.IndustrialControls.SiriusActConfigurator;
    }
}

/*
 * Provides a category key and a fixed, ordered sequence of module names taken from ModuleNames.
 * The two members are independent, and nothing in this struct ties the key to the sequence.
 */
using System.Collections.Generic;

namespace Cyravex.Base.SelectionTool
{
    public struct AppModuleTypes
    {
        /// <summary>
        /// Because the value is const, it is copied into each calling assembly at compile time, so
        /// changing it means rebuilding those callers.
        /// </summary>
        public const string Configurator = "Configurator";

        /// <summary>
        /// Each enumeration restarts and yields the names in this order. Membership is by explicit
        /// listing, so a new configurator constant in ModuleNames does not appear here until it is
        /// added.
        /// </summary>
        public static IEnumerable<string> GetConfigurators()
        {
            yield return ModuleNames.ModularDeviceConfigurator;
            yield return ModuleNames.IpcConfigurator;
            yield return ModuleNames.PanelControlConfigurator;
            yield return ModuleNames.ConfigurationWizard;
            yield return ModuleNames.SizerConfigurator;
            yield return ModuleNames.PlantConfigurator;
            yield return ModuleNames.WlanDistanceCalculator;
            yield return ModuleNames.IdentConfigurator;
            yield return ModuleNames.IwlanConfigurator;
            yield return ModuleNames.OtherDeviceConfigurator;
            yield return ModuleNames.SitopConfigurator;
            yield return ModuleNames.SimaticNetSoftwareConfigurator;
            yield return ModuleNames.FieldPgStarterKitConfigurator;
            yield return ModuleNames.MallProductsConfigurator;
            yield return ModuleNames.TelecontrolConfigurator;
            yield return ModuleNames.RemoteNetworksConfigurator;
            yield return ModuleNames.SiriusConfigurator;
            yield return ModuleNames.SiriusPlantConfigurator;
            yield return ModuleNames.SitopAccessoryConfigurator; 
        }
    }
}

/*
 * Three navigation model names kept as string constants on an empty struct, so callers avoid
 * repeating the literals.
 */
namespace Cyravex.SelectionTool.Program.Navigation.ModuleNavigation.Model
{
    public struct ModuleNavigationModels
    {
        #region Public properties

        public const string PortalDeviceFamilySelector = "DeviceFamilySelector";
        public const string PortalDevicePortalSelector = "DeviceTypeSelector";
        public const string Assistent = "Assistent";

        #endregion
    }
}

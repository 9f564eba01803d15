/*
 * Holds shared constants: the two kinds of additional info and three string message keys.
 */
namespace Cyravex.Product.ConfigurationWizardAssistent.Core
{
    public struct ConfigurationWizardAssistentConstants
    {
        public enum AdditionalInfoTypes
        {
            TechnicalCompare,
            OptionDescription
        }

        #region Messages
        /// <summary>
        /// Each key's string equals its constant's name, so rename both together.
        /// </summary>
        public const string SelectedDeviceTypeChanged = "SelectedDeviceTypeChanged";

        public const string CurrentDeviceFamilyChanged = "CurrentDeviceFamilyChanged";

        public const string CreateDeviceTypeCommand = "CreateDeviceTypeCommand";
        #endregion
    }
}

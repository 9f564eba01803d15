/*
 * Bundles the criteria for finding a connector: the contactor's and protector's connection types
 * and sizes, plus the voltage type and current options. SiriusConnectors.GetRightConnector
 * compares these criteria with each connector's lists.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.StructureHelpers;
using Cyravex.Units;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.Model
{
    internal class ConnectorSearchObject
    {
        public ConnectorSearchObject(string contactorConnection, string protectorConnection,
            string contactorSize, string protectorSize,
            UserSelectionConfiguratorOptionalString voltageTypeOption, CatUserSelectionConfiguratorOptionalString currentOption)
        {
            ContactorConnection = contactorConnection;
            ProtectorConnection = protectorConnection;

            ContactorSize = contactorSize;
            ProtectorSize = protectorSize;

            VoltageTypeOption = voltageTypeOption;

            CurrentOption = currentOption;
        }

        public CatUserSelectionConfiguratorOptionalString CurrentOption { get; set; }

        /// <summary>
        /// Reads the selected value through the generic optional-value base each time it is
        /// accessed, so it follows the current selection.
        /// </summary>
        public string VoltageType => (VoltageTypeOption as UserSelectionConfiguratorOptionalValue<string>).Value;
        public UserSelectionConfiguratorOptionalString VoltageTypeOption { get; set; }
        public string ContactorConnection { get; set; }
        public string ContactorSize { get; set; }
        /// <summary>
        /// The constructor does not set this, so callers must assign it.
        /// </summary>
        public ValueWithUnit MaxCurrent { get; set; }
        public string ProtectorConnection { get; set; }
        public string ProtectorSize { get; set; }

        /// <summary>
        /// Recomputed through the helper from CurrentOption on every read.
        /// </summary>
        public double CurrentInAmpere => GlobalSettingsStructureHelper.GetCurrentOptionDoubleValue(CurrentOption);
    }
}

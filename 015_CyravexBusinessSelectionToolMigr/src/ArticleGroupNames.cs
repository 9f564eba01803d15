/*
 * Holds the article group names that the migration passes to the product service. Each value is
 * the member's own name spelled exactly, casing included, such as "Interfacemodule" beside
 * "PowermoduleElectronic".
 */
namespace Cyravex.Business.SelectionTool.Migration
{
    /// <summary>
    /// Names of the article groups the migration asks the product service about.
    /// </summary>
    public static class ArticleGroupNames
    {
        /// <summary>
        /// These are const strings, so assemblies that use them keep copies made at build time. A
        /// changed value only takes effect there after those assemblies are rebuilt.
        /// </summary>
        public const string AnalogInput = "AnalogInput";
        public const string AnalogOutput = "AnalogOutput";
        public const string AsiModule = "AsiModule";
        public const string BaseUnitCover = "BaseUnitCover";
        public const string CommunicationModule = "CommunicationModule";
        public const string CommunicationProcessor = "CommunicationProcessor";
        public const string Cpu = "Cpu";
        public const string DigitalInput = "DigitalInput";
        public const string DigitalOutput = "DigitalOutput";
        public const string DigitalOutputRelay = "DigitalOutputRelay";
        public const string EnergyMeter = "EnergyMeter";
        public const string Failsafe = "Failsafe";
        public const string FrontConnectorCrimpContacts = "FrontConnectorCrimpContacts";
        public const string FrontConnectorPushIn = "FrontConnectorPushIn";
        public const string FrontConnectorScrewContacts = "FrontConnectorScrewContacts";
        public const string FrontConnectorSpringContacts = "FrontConnectorSpringContacts";
        public const string Interfacemodule = "Interfacemodule";
        public const string MotorStarter = "MotorStarter";
        public const string PowerSupply = "PowerSupply";
        public const string Powermodule = "Powermodule";
        public const string PowermoduleElectronic = "PowermoduleElectronic";
        public const string PowermodulePmeFpm = "PowermodulePmeFpm";
        public const string SupportsVoltageUpTo230V = "SupportsVoltageUpTo230V";
        public const string TechnologyModulePulse = "TechnologyModulePulse";
    }
}

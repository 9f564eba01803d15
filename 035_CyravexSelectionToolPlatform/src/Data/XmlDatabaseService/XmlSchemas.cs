/*
 * Compile-time string constants naming the XML schemas of the data layer. Each value equals its
 * member name, so nameof(XmlSchemas.Texts) gives the same string.
 */
namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService
{
    /// <summary>
    /// Being const, each value is copied at compile time into every assembly that uses it, so
    /// changing one requires rebuilding those assemblies. The struct holds no instance data and
    /// need not be created.
    /// </summary>
    public struct XmlSchemas
    {
        public const string ApplicationProperties = "ApplicationProperties";

        public const string AreasAssignments = "AreasAssignments";

        public const string ArticleImages = "ArticleImages";

        public const string Articles = "Articles";

        public const string ArticlesDeviceTypes = "ArticlesDeviceTypes";

        public const string Catalogs = "Catalogs";

        public const string DeviceTypes = "DeviceTypes";

        public const string GraphicAreasTypes = "GraphicAreasTypes";

        public const string GraphicProperties = "GraphicProperties";

        public const string GraphicTemplates = "GraphicTemplates";

        public const string GraphicTemplatesAreas = "GraphicTemplatesAreas";

        public const string Groups = "Groups";

        public const string GroupTypes = "GroupTypes";

        public const string NetworkInterfaces = "NetworkInterfaces";

        public const string NetworkPorts = "NetworkPorts";

        public const string PinAssignments = "PinAssignments";

        public const string Properties = "Properties";

        public const string PropertyKeys = "PropertyKeys";

        public const string RackInfos = "RackInfos";

        public const string SlotAssignments = "SlotAssignments";

        public const string SlotProperties = "SlotProperties";

        public const string Substitutes = "Substitutes";

        public const string Texts = "Texts";

        /// <summary>
        /// TextsProgram and Texts are two separate names, and the Technical entries that follow sit
        /// outside the otherwise alphabetical order.
        /// </summary>
        public const string TextsProgram = "TextsProgram";

        public const string TechnicalValues = "TechnicalValues";

        public const string TechnicalValueUnits = "TechnicalValueUnits";

        public const string TechnicalValueTexts = "TechnicalValueTexts";

        public const string TechnicalHeaderTexts = "TechnicalHeaderTexts";
    }
}

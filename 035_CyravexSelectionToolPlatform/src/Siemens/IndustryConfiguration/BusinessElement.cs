/*
 * Builds the business element of an industry configuration document from plain properties and
 * writes them as attributes in a fixed order: configurator name, configurator version,
 * configuration status, check status and XML version. Optional text attributes are left out when
 * null or empty, while configurationStatus and checkStatus are always written. The nested Xml
 * structs hold the tag, attribute and value strings, and the deserializer matches business tags
 * against the same tag constant.
 */
using System.Diagnostics;
using System.Xml;
using System.Xml.Linq;
using static Cyravex.Base.SelectionTool.Services.IndustryConfigurationValues;

namespace Cyravex.SelectionTool.Platform.Siemens.IndustryConfiguration
{
    [DebuggerDisplay("CheckStatus={CheckStatus}, ConfiguratorName={ConfiguratorName}, ConfiguratorVersion={" +
                     "ConfiguratorVersion}, XmlVersion={XmlVersion}")]
    public class BusinessElement : BaseIndustryConfigurationElement
    {
        /// <summary>
        /// Sets the default configurator name. IndustryConfigurationFactory.CreateBusinessElement
        /// overwrites it with its argument, so passing null there drops the attribute.
        /// </summary>
        public BusinessElement()
        {
            ConfiguratorName = Xml.AttributeValues.ConfiguratorName.TiaSelectionTool;
        }

        public CheckStates CheckStatus { get; set; }
        public string ConfiguratorName { get; set; }
        public string ConfiguratorVersion { get; set; }
        public string ConfigurationStatus { get; set; }

        public override XElement ToXElement(bool includeNamespaceAttribute = false)
        {
            XElement element = CreateXElement(Xml.Elements.Business, includeNamespaceAttribute);
            if (!string.IsNullOrEmpty(ConfiguratorName))
            {
                element.Add(new XAttribute(Xml.Attributes.ConfiguratorName, ConfiguratorName));
            }
            if (!string.IsNullOrEmpty(ConfiguratorVersion))
            {
                element.Add(new XAttribute(Xml.Attributes.ConfiguratorVersion, ConfiguratorVersion));
            }
            // A missing status is written as complete, never omitted; any other text is copied
            // unchecked.
            if (string.IsNullOrEmpty(ConfigurationStatus))
            {
                element.Add(new XAttribute(Xml.Attributes.ConfigurationStatus, Xml.AttributeValues.ConfigurationStatus.Complete));
            }
            else
            {
                element.Add(new XAttribute(Xml.Attributes.ConfigurationStatus, ConfigurationStatus));
            }
            // The attribute holds the enum member name in lower case.
            element.Add(new XAttribute(Xml.Attributes.CheckStatus, CheckStatus.ToString().ToLower()));
            if (!string.IsNullOrEmpty(XmlVersion))
            {
                element.Add(new XAttribute(Xml.Attributes.XmlVersion, XmlVersion));
            }

            return element;
        }

        /// <summary>
        /// Written last, and only when non-empty.
        /// </summary>
        public string XmlVersion { get; set; }

        /// <summary>
        /// Constants shared with the deserializer, which checks the business tag name against
        /// Elements.Business.
        /// </summary>
        public struct Xml
        {
            public struct AttributeValues
            {
                public struct ConfigurationStatus
                {
                    public const string Complete = "complete";
                    public const string Empty = "empty";
                }

                public struct ConfiguratorName
                {
                    public const string TiaSelectionTool = "TIA Selection Tool";
                }
            }

            public struct Attributes
            {
                public const string CheckStatus = "checkStatus";
                public const string ConfigurationStatus = "configurationStatus";
                public const string ConfiguratorName = "configuratorName";
                public const string ConfiguratorVersion = "configuratorVersion";
                public const string XmlVersion = "xmlVersion";
            }

            public struct Elements
            {
                public const string Business = "business";
            }
        }
    }
}

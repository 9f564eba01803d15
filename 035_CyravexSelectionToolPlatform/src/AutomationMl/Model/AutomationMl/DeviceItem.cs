/*
 * Device item element and base of the communication interface and port types, exposing its
 * attributes as typed properties through the base helpers. The string properties return the raw
 * attribute text or null. BuiltIn and PositionNumber parse the text on each read and fall back to
 * false and 0 when it is missing or does not parse. Writes go into the Attribute array, where the
 * base marks them as xs:boolean, xs:int or xs:string.
 */
using System;
using System.Xml.Serialization;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Schema.AutomationMl;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl
{
    [Serializable]
    [RefRoleClass("AutomationProjectConfigurationRoleClassLib/DeviceItem")]
    internal class DeviceItem : AutomationMlModelBase, IDeviceItem
    {
        public DeviceItem()
        {
            Attribute = new AttributeType[0];
            SupportedRoleClass = new[]
            {
                new SystemUnitClassTypeSupportedRoleClass
                {
                    RefRoleClassPath = "AutomationProjectConfigurationRoleClassLib/DeviceItem"
                }
            };
            InternalElement = new InternalElementType[0];
        }

        [XmlIgnore]
        public bool BuiltIn
        {
            get
            {
                // Parsing ignores case, so the "True" text written by the setter reads back as
                // true, while "yes" reads as false.
                bool.TryParse(TryGetAttributeValue("BuiltIn"), out bool result);
                return result;
            }
            set => SetAttributeValue("BuiltIn", value);
        }

        [XmlIgnore]
        public string Comment
        {
            get => TryGetAttributeValue("Comment");
            set => SetAttributeValue("Comment", value);
        }

        [XmlIgnore]
        public string DeviceItemType
        {
            get => TryGetAttributeValue("DeviceItemType");
            set => SetAttributeValue("DeviceItemType", value);
        }

        [XmlIgnore]
        public string FirmwareVersion
        {
            get => TryGetAttributeValue("FirmwareVersion");
            set => SetAttributeValue("FirmwareVersion", value);
        }

        [XmlIgnore]
        public int PositionNumber
        {
            get
            {
                // For example, "3" reads as 3, while "" or "abc" reads as 0, the same as a missing
                // attribute.
                int.TryParse(TryGetAttributeValue("PositionNumber"), out int result);
                return result;
            }
            set => SetAttributeValue("PositionNumber", value);
        }

        [XmlIgnore]
        public string TypeIdentifier
        {
            get => TryGetAttributeValue("TypeIdentifier");
            set => SetAttributeValue("TypeIdentifier", value);
        }

        [XmlIgnore]
        public string TypeName
        {
            get => TryGetAttributeValue("TypeName");
            set => SetAttributeValue("TypeName", value);
        }

        [XmlIgnore]
        public string PlantDesignation
        {
            // The attribute key is "PlantDesignation IEC", with a space, not the property name.
            get => TryGetAttributeValue("PlantDesignation IEC");
            set => SetAttributeValue("PlantDesignation IEC", value);
        }
    }
}

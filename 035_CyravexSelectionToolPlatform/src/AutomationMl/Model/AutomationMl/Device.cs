/*
 * Device element whose constructor sets empty attribute and child arrays and the Device role class
 * path. Comment and TypeIdentifier read and write the attributes of the same names. A read returns
 * null when the attribute is missing, and writing null keeps the old value. Unlike DeviceItem, it
 * has no position or built-in properties.
 */
using System;
using System.Xml.Serialization;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Schema.AutomationMl;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl
{
    [Serializable]
    [RefRoleClass("AutomationProjectConfigurationRoleClassLib/Device")]
    internal class Device : AutomationMlModelBase, IDevice
    {
        public Device()
        {
            Attribute = new AttributeType[0];
            SupportedRoleClass = new[]
            {
                new SystemUnitClassTypeSupportedRoleClass
                {
                    RefRoleClassPath = "AutomationProjectConfigurationRoleClassLib/Device"
                }
            };
            InternalElement = new InternalElementType[0];
        }

        [XmlIgnore]
        public string Comment
        {
            get => TryGetAttributeValue("Comment");
            set => SetAttributeValue("Comment", value);
        }

        [XmlIgnore]
        public string TypeIdentifier
        {
            get => TryGetAttributeValue("TypeIdentifier");
            set => SetAttributeValue("TypeIdentifier", value);
        }
    }
}

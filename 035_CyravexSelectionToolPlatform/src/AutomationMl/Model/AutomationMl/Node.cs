/*
 * Network node element with empty attribute and child arrays and the Node role class path. Its
 * string properties, such as network address, subnet mask and protocol selection, each map to the
 * attribute of the same name. Reads return null when the attribute is absent, and null writes are
 * ignored.
 */
using System;
using System.Xml.Serialization;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Schema.AutomationMl;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl
{
    [Serializable]
    [RefRoleClass("AutomationProjectConfigurationRoleClassLib/Node")]
    internal class Node : AutomationMlModelBase, INode
    {
        public Node()
        {
            Attribute = new AttributeType[0];
            SupportedRoleClass = new[]
            {
                new SystemUnitClassTypeSupportedRoleClass
                {
                    RefRoleClassPath = "AutomationProjectConfigurationRoleClassLib/Node"
                }
            };
            InternalElement = new InternalElementType[0];
        }

        /// <summary>
        /// Marked Obsolete, so each use produces a compiler warning, but it still reads and writes
        /// the DeviceNumber attribute.
        /// </summary>
        [Obsolete("Attribut darf in TIA Portal nicht mehr gesetzt werden.")]
        public string DeviceNumber
        {
            get => TryGetAttributeValue("DeviceNumber");
            set => SetAttributeValue("DeviceNumber", value);
        }

        public string IpProtocolSelection
        {
            get => TryGetAttributeValue("IpProtocolSelection");
            set => SetAttributeValue("IpProtocolSelection", value);
        }

        [XmlIgnore]
        public string NetworkAddress
        {
            get => TryGetAttributeValue("NetworkAddress");
            set => SetAttributeValue("NetworkAddress", value);
        }

        [XmlIgnore]
        public string SubnetMask
        {
            get => TryGetAttributeValue("SubnetMask");
            set => SetAttributeValue("SubnetMask", value);
        }

        /// <summary>
        /// Has the same name as Subnet.Type, but each reads only its own element's Type attribute.
        /// </summary>
        [XmlIgnore]
        public string Type
        {
            get => TryGetAttributeValue("Type");
            set => SetAttributeValue("Type", value);
        }
    }
}

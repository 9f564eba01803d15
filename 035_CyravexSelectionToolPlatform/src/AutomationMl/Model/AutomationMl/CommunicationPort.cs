/*
 * Communication port element built like the other DeviceItem subtypes: the base constructor runs
 * first, then this one swaps in the CommunicationPort role class path and new empty arrays. Label
 * is held in the Label attribute.
 */
using System;
using System.Xml.Serialization;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Schema.AutomationMl;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl
{
    [Serializable]
    [RefRoleClass("AutomationProjectConfigurationRoleClassLib/CommunicationPort")]
    internal class CommunicationPort : DeviceItem, ICommunicationPort
    {
        public CommunicationPort()
        {
            Attribute = new AttributeType[0];
            SupportedRoleClass = new[]
            {
                new SystemUnitClassTypeSupportedRoleClass
                {
                    RefRoleClassPath = "AutomationProjectConfigurationRoleClassLib/CommunicationPort"
                }
            };
            InternalElement = new InternalElementType[0];
        }

        /// <summary>
        /// A plain auto-property, unlike Label: it lives only on this object and is not written to
        /// any attribute or to the XML.
        /// </summary>
        [XmlIgnore]
        public ICommunicationPortInterface CommunicationPortInterface { get; set; }

        [XmlIgnore]
        public string Label
        {
            get => TryGetAttributeValue("Label");
            set => SetAttributeValue("Label", value);
        }
    }
}

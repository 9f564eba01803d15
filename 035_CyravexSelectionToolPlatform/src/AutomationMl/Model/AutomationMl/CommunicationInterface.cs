/*
 * Communication interface element. Because it derives from DeviceItem, it also exposes the device
 * item attributes. The DeviceItem constructor runs first; this constructor then replaces the
 * DeviceItem role class with the CommunicationInterface one and resets the attribute and child
 * arrays to empty. Label is read and written as the attribute named Label.
 */
using System;
using System.Xml.Serialization;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Schema.AutomationMl;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl
{
    [Serializable]
    [RefRoleClass("AutomationProjectConfigurationRoleClassLib/CommunicationInterface")]
    internal class CommunicationInterface : DeviceItem, ICommunicationInterface
    {
        public CommunicationInterface()
        {
            Attribute = new AttributeType[0];
            SupportedRoleClass = new[]
            {
                new SystemUnitClassTypeSupportedRoleClass
                {
                    RefRoleClassPath = "AutomationProjectConfigurationRoleClassLib/CommunicationInterface"
                }
            };
            InternalElement = new InternalElementType[0];
        }

        [XmlIgnore]
        public string Label
        {
            get => TryGetAttributeValue("Label");
            set => SetAttributeValue("Label", value);
        }
    }
}

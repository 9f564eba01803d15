/*
 * Subnet element with empty attribute and child arrays and the Subnet role class path. Its only
 * typed property, Type, reads the Type attribute as text or null and writes through
 * SetAttributeValue, which ignores null.
 */
using System;
using System.Xml.Serialization;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Schema.AutomationMl;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl
{
    [Serializable]
    [RefRoleClass("AutomationProjectConfigurationRoleClassLib/Subnet")]
    internal class Subnet : AutomationMlModelBase, ISubnet
    {
        public Subnet()
        {
            // Must be set before any setter runs, because SetAttributeValue copies this array.
            Attribute = new AttributeType[0];
            SupportedRoleClass = new[]
            {
                new SystemUnitClassTypeSupportedRoleClass
                {
                    RefRoleClassPath = "AutomationProjectConfigurationRoleClassLib/Subnet"
                }
            };
            InternalElement = new InternalElementType[0];
        }

        [XmlIgnore]
        public string Type
        {
            get => TryGetAttributeValue("Type");
            set => SetAttributeValue("Type", value);
        }
    }
}

/*
 * Typed project root element. Its constructor sets an empty attribute list, an empty child list
 * and the AutomationProject role class path, which is the same path as its RefRoleClass marker.
 * Its four string properties are stored as named attributes through the base helpers. XmlIgnore
 * keeps them out of direct XML serialization, so they reach the XML only as entries in the
 * Attribute array.
 */
using System;
using System.Xml.Serialization;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Schema.AutomationMl;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl
{
    [Serializable]
    [RefRoleClass("AutomationProjectConfigurationRoleClassLib/AutomationProject")]
    internal class AutomationProject : AutomationMlModelBase, IAutomationProject
    {
        public AutomationProject()
        {
            // Starts empty so that SetAttributeValue can copy and extend it.
            Attribute = new AttributeType[0];
            SupportedRoleClass = new[]
            {
                new SystemUnitClassTypeSupportedRoleClass
                {
                    RefRoleClassPath = "AutomationProjectConfigurationRoleClassLib/AutomationProject"
                }
            };
            InternalElement = new InternalElementType[0];
        }

        [XmlIgnore]
        public string ProjectInformation
        {
            get => TryGetAttributeValue("ProjectInformation");
            // Assigning null keeps the earlier value.
            set => SetAttributeValue("ProjectInformation", value);
        }

        [XmlIgnore]
        public string ProjectManufacturer
        {
            get => TryGetAttributeValue("ProjectManufacturer");
            set => SetAttributeValue("ProjectManufacturer", value);
        }

        [XmlIgnore]
        public string ProjectRevision
        {
            get => TryGetAttributeValue("ProjectRevision");
            set => SetAttributeValue("ProjectRevision", value);
        }

        [XmlIgnore]
        public string ProjectSign
        {
            get => TryGetAttributeValue("ProjectSign");
            set => SetAttributeValue("ProjectSign", value);
        }
    }
}

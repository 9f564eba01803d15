/*
 * IO system element with empty attribute and child arrays and the IoSystem role class path. It
 * exposes one integer, Number, which is stored as an xs:int attribute.
 */
using System;
using System.Xml.Serialization;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Schema.AutomationMl;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl
{
    [Serializable]
    [RefRoleClass("AutomationProjectConfigurationRoleClassLib/IoSystem")]
    internal class IoSystem : AutomationMlModelBase, IIoSystem
    {
        public IoSystem()
        {
            Attribute = new AttributeType[0];
            SupportedRoleClass = new[]
            {
                new SystemUnitClassTypeSupportedRoleClass
                {
                    RefRoleClassPath = "AutomationProjectConfigurationRoleClassLib/IoSystem"
                }
            };
            InternalElement = new InternalElementType[0];
        }

        [XmlIgnore]
        public int Number
        {
            get
            {
                // Parses the stored text on each read; a missing or non-numeric value gives 0, so
                // 0 cannot be told apart from an absent value.
                int.TryParse(TryGetAttributeValue("Number"), out var result);
                return result;
            }
            set => SetAttributeValue("Number", value);
        }
    }
}

/*
 * Writes a componentGroup element whose only attribute, description, is added when non-empty.
 */
using System.Diagnostics;
using System.Xml.Linq;

namespace Cyravex.SelectionTool.Platform.Siemens.IndustryConfiguration
{
    [DebuggerDisplay("Description={Description}")]
    public class ComponentGroupElement : BaseIndustryConfigurationElement
    {
        public string Description { get; set; }

        public override XElement ToXElement(bool includeNamespaceAttribute = false)
        {
            XElement element = CreateXElement(Xml.Elements.ComponentGroup, includeNamespaceAttribute);
            if (!string.IsNullOrEmpty(Description))
            {
                element.Add(new XAttribute(Xml.Attributes.Description, Description));
            }

            return element;
        }

        /// <summary>
        /// The deserializer matches component group tags against Elements.ComponentGroup, so
        /// renaming it affects reading as well as writing.
        /// </summary>
        public struct Xml
        {
            public struct AttributeValues
            {
                /// <summary>
                /// A fixed description value; ToXElement writes whatever Description holds, so
                /// nothing here selects it.
                /// </summary>
                public const string Accessories = "Accessories";
            }
            public struct Attributes
            {
                public const string Description = "description";
            }

            public struct Elements
            {
                public const string ComponentGroup = "componentGroup";
            }
        }
    }
}

/*
 * Writes a component element: one ordered article line with order number, description, quantity
 * and a fixed type id, optionally followed by a properties child that wraps each PropertyElement's
 * own XML. The nested Xml structs also carry the names the deserializer reads from component and
 * component group tags, such as name, type, referenceID, the two communication counts and the
 * ZOption child.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Linq;

namespace Cyravex.SelectionTool.Platform.Siemens.IndustryConfiguration
{
    [DebuggerDisplay("OrderNo={OrderNo}, Quantity={Quantity}, Description={Description}")]
    public class ComponentElement : BaseIndustryConfigurationElement
    {
        public string Description { get; set; }

        public string OrderNo { get; set; }

        /// <summary>
        /// Read-only reference to a list created together with the object; callers fill it in
        /// place, and it is never null.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
        public IList<PropertyElement> Properties
        {
            get { return _properties; }
        }

        public string Quantity { get; set; }

        public override XElement ToXElement(bool includeNamespaceAttribute = false)
        {
            XElement element = CreateXElement(Xml.Elements.Component, includeNamespaceAttribute);
            // orderNo and quantity are omitted when empty, whereas description is always present
            // (as an empty string when unset) and typeID is always "1".
            if (!string.IsNullOrEmpty(OrderNo))
            {
                element.Add(new XAttribute(Xml.Attributes.OrderNo, OrderNo));
            }
            element.Add(string.IsNullOrEmpty(Description)
                            ? new XAttribute(Xml.Attributes.Description, string.Empty)
                            : new XAttribute(Xml.Attributes.Description, Description));
            if (!string.IsNullOrEmpty(Quantity))
            {
                element.Add(new XAttribute(Xml.Attributes.Quantity, Quantity));
            }
            element.Add(new XAttribute(Xml.Attributes.TypeId, "1"));

            // With no properties the element has no children, so no empty properties wrapper is
            // written.
            if (!Properties.Any())
            {
                return element;
            }

            // The wrapper gets the same namespace choice as the component, while each property is
            // built with ToXElement's default argument.
            XElement propertiesElement = CreateXElement(Xml.Elements.Properties, includeNamespaceAttribute);
            element.Add(propertiesElement);

            foreach (PropertyElement propertyElement in Properties)
            {
                propertiesElement.Add(propertyElement.ToXElement());
            }

            return element;
        }

        private readonly IList<PropertyElement> _properties = new List<PropertyElement>();

        public struct Xml
        {
            public struct Attributes
            {
                public const string Description = "description";
                public const string OrderNo = "orderNo";
                public const string Quantity = "quantity";
                public const string TypeId = "typeID";
                public const string Value = "value";
                public const string Name = "name";
                public const string Type = "type";
                public const string ReferenceId = "referenceID";
                public const string CommunicationCountDp =  "communicationCountDP";
                public const string CommunicationCountPn = "communicationCountPN";
                public const string Status = "status";
            }

            public struct Elements
            {
                public const string Component = "component";
                public const string Properties = "properties";
                public const string ZOption = "ZOption";
            }

            /// <summary>
            /// The deserializer compares type only with S71500; any other value, these included,
            /// leads to the SizerDriveSystem device type.
            /// </summary>
            public struct TypeValues
            {
                public const string Drive = "DRIVE";
                public const string S7300 = "S7-300";
                public const string S71500 = "S7-1500";
                public const string Simotion = "DRIVE";
                public const string Sinumerik = "SINUMERIK";
            }
        }
    }
}

/*
 * Converts between CAEX XML and the generated schema classes. Deserialize hands the stream to
 * XmlSerializer. Serialize builds the tree itself with LINQ to XML: first the root attributes,
 * then the additional information entries, then each instance hierarchy. AddInternalElements
 * writes a hierarchy's internal elements recursively, using AddIdAndName and AddAttributes. Only
 * instance hierarchies are written; the file's role class and system unit class libraries do not
 * reach the output, and the result is a new MemoryStream the caller owns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Schema.AutomationMl;
using Cyravex.SelectionTool.Platform.AutomationMl.ValueObjects;
using Document = Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMlConstants.Attributes.Document;
using Elements = Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMlConstants.Elements;
using Values = Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMlConstants.Attributes.Values;

namespace Cyravex.SelectionTool.Platform.AutomationMl
{
    /// <summary>
    /// Writes a CAEX document (version 2.15, AutomationML 2.0, recommendation AR APC 1.0.0) with
    /// its writer header, and reads one back into the schema classes. The model elements are
    /// written by their schema properties, so the model's own helper properties stay out of the
    /// file.
    /// </summary>
    internal class AutomationMlSerializer
    {
        /// <summary>
        /// Used both to declare the xsi prefix on the root and to qualify the schema location
        /// attribute, so that attribute comes out with the xsi prefix.
        /// </summary>
        private static readonly XNamespace Xsi = Values.XmlSchemaNameSpace;

        /// <summary>
        /// Reads a CAEX document. A stream that does not hold one gives null.
        /// </summary>
        public static CAEXFile Deserialize(Stream amlStream)
        {
            if (amlStream == null)
            {
                throw new ArgumentNullException(nameof(amlStream));
            }

            // XmlSerializer wraps errors in the XML, such as malformed markup or an unexpected
            // root element, in InvalidOperationException, and those become null here.
            try
            {
                var serializer = new XmlSerializer(typeof(CAEXFile));
                return serializer.Deserialize(amlStream) as CAEXFile;
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the written document as a UTF-8 stream positioned at its start.
        /// </summary>
        public Stream Serialize(CAEXFile caexFile, WriterHeader writerHeader)
        {
            if (caexFile == null)
            {
                throw new ArgumentNullException(nameof(caexFile));
            }

            // A null FileName is written as an empty attribute and a null SchemaVersion as
            // Values.V215, so both attributes are always present.
            var root = new XElement("CAEXFile",
                new XAttribute(Document.FileName, caexFile.FileName ?? string.Empty),
                new XAttribute(Document.SchemaVersion, caexFile.SchemaVersion ?? Values.V215),
                new XAttribute(XNamespace.Xmlns + Document.Xsi, Xsi),
                new XAttribute(Xsi + Values.NnSchemaLocation, Values.Contract));

            // The writer header comes first, because readers take it from the first additional
            // information. The written entries are also kept on the file object, so the header can
            // be read back from it after the export.
            var additionalInformation = new List<XElement>();
            // Without a header, only the two version entries are written, and they become the
            // first additional information.
            if (writerHeader != null)
            {
                additionalInformation.Add(new XElement(Elements.AdditionalInformation, CreateWriterHeader(writerHeader)));
            }
            additionalInformation.Add(new XElement(Elements.AdditionalInformation, new XAttribute(Document.AutomationMlVersion, Values.V20)));
            additionalInformation.Add(new XElement(Elements.AdditionalInformation,
                new XAttribute(Document.DocumentVersions, Values.Recommendations),
                new XElement(Elements.Document,
                    new XAttribute(Document.DocumentIdentifier, Values.Arapc),
                    new XAttribute(Document.Version, Values.V100))));
            // Whatever AdditionalInformation the caller had set is replaced by these entries, so
            // earlier entries are not written.
            caexFile.AdditionalInformation = additionalInformation.Cast<object>().ToArray();
            root.Add(additionalInformation);

            // A null InstanceHierarchy writes no hierarchies, and a null hierarchy name is written
            // as empty.
            foreach (var instanceHierarchy in caexFile.InstanceHierarchy ?? Enumerable.Empty<CAEXFileInstanceHierarchy>())
            {
                var hierarchyElement = new XElement(Elements.InstanceHierarchy, new XAttribute(Document.Name, instanceHierarchy.Name ?? string.Empty));
                AddInternalElements(hierarchyElement, instanceHierarchy.InternalElement);
                root.Add(hierarchyElement);
            }

            var stream = new MemoryStream();
            // UTF8Encoding(false) leaves out the byte order mark. CloseOutput false keeps the
            // MemoryStream open when the writer is disposed, and disposing the writer flushes it
            // before the position is reset.
            using (var writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true, CloseOutput = false }))
            {
                new XDocument(new XDeclaration("1.0", "utf-8", null), root).Save(writer);
            }

            // Rewound so the caller can read from the start; the caller disposes the stream.
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Builds the WriterHeader element in this child order. Name, id, vendor and vendor URL
        /// come from writerHeader, while version, release and last write time are added by the
        /// helper without it.
        /// </summary>
        private static XElement CreateWriterHeader(WriterHeader writerHeader)
        {
            var header = new XElement(Elements.WriterHeaders.WriterHeader);
            AutomationMlSerializationHelper.AddWriterName(header, writerHeader);
            AutomationMlSerializationHelper.AddWriterId(header, writerHeader);
            AutomationMlSerializationHelper.AddWriterVendor(header, writerHeader);
            AutomationMlSerializationHelper.AddWriterVendorUrl(header, writerHeader);
            AutomationMlSerializationHelper.AddWriterVersion(header);
            AutomationMlSerializationHelper.AddWriterRelease(header);
            AutomationMlSerializationHelper.AddWriterLastWriteTime(header);
            return header;
        }

        /// <summary>
        /// Writes each element's children in the order Attribute, ExternalInterface, nested
        /// InternalElement, SupportedRoleClass, InternalLink, matching the property order of
        /// SystemUnitClassType. It recurses for nested elements, so the output's nesting matches
        /// the model. Null entries are skipped, and a null list writes nothing.
        /// </summary>
        private static void AddInternalElements(XElement parent, IEnumerable<InternalElementType> internalElements)
        {
            foreach (var internalElement in internalElements ?? Enumerable.Empty<InternalElementType>())
            {
                if (internalElement == null)
                {
                    continue;
                }

                var element = new XElement(Elements.InternalElement);
                AddIdAndName(element, internalElement.ID, internalElement.Name);
                AddAttributes(element, internalElement.Attribute);

                foreach (var externalInterface in internalElement.ExternalInterface ?? Enumerable.Empty<InterfaceClassType>())
                {
                    var interfaceElement = new XElement(Elements.ExternalInterface);
                    AddIdAndName(interfaceElement, externalInterface.ID, externalInterface.Name);
                    // RefBaseClassPath is written only when it has text; an empty one is left out
                    // rather than written empty.
                    if (!string.IsNullOrEmpty(externalInterface.RefBaseClassPath))
                    {
                        interfaceElement.Add(new XAttribute(AutomationMlConstants.Attributes.ExternalInterface.RefBaseClassPath, externalInterface.RefBaseClassPath));
                    }
                    AddAttributes(interfaceElement, externalInterface.Attribute);
                    element.Add(interfaceElement);
                }

                AddInternalElements(element, internalElement.InternalElement);

                foreach (var supportedRoleClass in internalElement.SupportedRoleClass ?? Enumerable.Empty<SystemUnitClassTypeSupportedRoleClass>())
                {
                    // Missing role paths, link names or link partners become empty attributes, so
                    // every link always carries all three.
                    element.Add(new XElement(Elements.SupportedRoleClass, new XAttribute(Document.RefRoleClassPath, supportedRoleClass.RefRoleClassPath ?? string.Empty)));
                }

                foreach (var internalLink in internalElement.InternalLink ?? Enumerable.Empty<SystemUnitClassTypeInternalLink>())
                {
                    element.Add(new XElement(Elements.InternalLink,
                        new XAttribute(AutomationMlConstants.Attributes.InternalLink.Name, internalLink.Name ?? string.Empty),
                        new XAttribute(AutomationMlConstants.Attributes.InternalLink.RefPartnerSideA, internalLink.RefPartnerSideA ?? string.Empty),
                        new XAttribute(AutomationMlConstants.Attributes.InternalLink.RefPartnerSideB, internalLink.RefPartnerSideB ?? string.Empty)));
                }

                parent.Add(element);
            }
        }

        /// <summary>
        /// ID is left out when null or empty, while Name is always written, as empty if null.
        /// </summary>
        private static void AddIdAndName(XElement element, string id, string name)
        {
            if (!string.IsNullOrEmpty(id))
            {
                element.Add(new XAttribute(Document.Id, id));
            }
            element.Add(new XAttribute(Document.Name, name ?? string.Empty));
        }

        /// <summary>
        /// Values read from a file come as XML nodes and are written back as their text.
        /// </summary>
        private static void AddAttributes(XElement parent, IEnumerable<AttributeType> attributes)
        {
            foreach (var attribute in attributes ?? Enumerable.Empty<AttributeType>())
            {
                if (attribute == null)
                {
                    continue;
                }

                var element = new XElement(Elements.Attribute, new XAttribute(Document.Name, attribute.Name ?? string.Empty));
                if (!string.IsNullOrEmpty(attribute.AttributeDataType))
                {
                    element.Add(new XAttribute(Document.AttributeDataType, attribute.AttributeDataType));
                }

                // A value read back by XmlSerializer is a node array, and only its first node's
                // text is kept. A Value holding only the text 42 gives one text node, which is
                // written as 42. If the first node is an element, its Value is null and no Value
                // element is written. Other objects use ToString, so an int 42 also gives 42.
                var value = attribute.Value is IEnumerable<XmlNode> nodes ? nodes.FirstOrDefault()?.Value : attribute.Value?.ToString();
                if (value != null)
                {
                    element.Add(new XElement(Elements.Value, value));
                }

                parent.Add(element);
            }
        }
    }
}

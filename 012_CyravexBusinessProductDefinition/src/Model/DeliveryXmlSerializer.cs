#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

using Cyravex.FrameworkExtension.Graph;
using Cyravex.Graph;
using Cyravex.Xml;

#endregion

namespace Cyravex.Business.ProductDefinition.Model
{
    /// <summary>
    ///     Serializes and deserializes the product definition graph for delivery.
    /// </summary>
    public class DeliveryXmlSerializer
    {
        /// <summary>Deserializes the given product definition delivery.</summary>
        /// <param name="file">The file that contains the delivery.</param>
        /// <param name="productLevel">
        ///     Determines what product definition should be returned. This might affect the number of
        ///     types that are loaded from the delivery file.
        /// </param>
        /// <exception cref="DeliveryXmlSerializerException">Thrown when the delivery does not match the expected format.</exception>
        /// <returns>A collection of product definition graphs.</returns>
        public IEnumerable<IProductDefinitionGraph> Deserialize(string file, ProductLevels productLevel)
        {
            var rootElement = LoadElement(file);

            return Deserialize(rootElement, productLevel);
        }

        /// <summary>Deserializes the given product definition delivery.</summary>
        /// <param name="stream">A stream that contains the delivery.</param>
        /// <param name="productLevel">
        ///     Determines what product definition should be returned. This might affect the number of
        ///     types that are loaded from the delivery file.
        /// </param>
        /// <exception cref="DeliveryXmlSerializerException">Thrown when the delivery does not match the expected format.</exception>
        /// <returns>A collection of product definition graphs.</returns>
        public IEnumerable<IProductDefinitionGraph> Deserialize(Stream stream, ProductLevels productLevel)
        {
            var xRoot = LoadElement(stream);

            return Deserialize(xRoot, productLevel);
        }

        /// <summary>Deserializes the given product definition delivery.</summary>
        /// <param name="rootElement">The root element that contains the delivery.</param>
        /// <param name="productLevel">
        ///     Determines what product definition should be returned. This might affect the number of
        ///     types that are loaded from the delivery file.
        /// </param>
        /// <exception cref="DeliveryXmlSerializerException">Thrown when the delivery does not match the expected format.</exception>
        /// <returns>A collection of product definition graphs.</returns>
        public IEnumerable<IProductDefinitionGraph> Deserialize(XElement rootElement, ProductLevels productLevel)
        {
            // The root must be the contexts element; any other root is rejected as an argument
            // error, not as a format error.
            if (Xml.Elements.Contexts != rootElement.Name.LocalName)
                throw new ArgumentOutOfRangeException("rootElement");

            var productLevelString = productLevel.ToString();

            // Descendants also finds context elements nested below the root, not only its direct
            // children.
            IEnumerable<XElement> elements = rootElement.Descendants(Xml.Elements.Context);

            // Evaluated lazily: format errors surface while the caller enumerates, not when this
            // method is called.
            foreach (var element in elements)
            {
                string productLevelAttribute = element.GetAttributeValue(Xml.Attributes.ProductLevel);
                // A context lacking a product level makes the whole delivery invalid, even if that
                // context would not have been selected.
                if (string.IsNullOrEmpty(productLevelAttribute))
                    throw new DeliveryXmlSerializerException("context has no product level");

                // Levels are compared by the enum's name text, e.g. "ProductType", as written by
                // SerializeGraph.
                if (productLevelAttribute != productLevelString)
                    continue;

                yield return DeserializeContext(element, productLevel);
            }
        }

        /// <summary>Deserializes the given product definition delivery.</summary>
        /// <param name="file">The file that contains the delivery.</param>
        /// <param name="id">The ProductLevel identifier of the product to deserialize.</param>
        /// <param name="productLevel">
        ///     The product level that should be deserialized.
        /// </param>
        /// <exception cref="DeliveryXmlSerializerException">Thrown when the delivery does not match the expected format.</exception>
        /// <returns>A product definition graph.</returns>
        public IProductDefinitionGraph Deserialize(string file, string id, ProductLevels productLevel)
        {
            // This path uses default reader settings, unlike LoadElement, so whitespace is not
            // ignored and DTDs are handled by the framework defaults.
            using (var reader = XmlReader.Create(file))
            {
                return Deserialize(reader, id, productLevel);
            }
        }

        /// <summary>Deserializes the given product definition delivery.</summary>
        /// <param name="stream">A stream that contains the delivery.</param>
        /// <param name="id">The ProductLevel identifier of the product to deserialize.</param>
        /// <param name="productLevel">
        ///     The product level that should be deserialized.
        /// </param>
        /// <exception cref="DeliveryXmlSerializerException">Thrown when the delivery does not match the expected format.</exception>
        /// <returns>A product definition graph.</returns>
        public IProductDefinitionGraph Deserialize(Stream stream, string id, ProductLevels productLevel)
        {
            using (var reader = XmlReader.Create(stream))
            {
                return Deserialize(reader, id, productLevel);
            }
        }

        /// <summary>Deserializes the given product definition delivery.</summary>
        /// <param name="xmlReader">The root element that contains the delivery.</param>
        /// <param name="id">The Id of the context to deserialize</param>
        /// <param name="productLevel">The product level that is loaded</param>
        /// <exception cref="DeliveryXmlSerializerException">Thrown when the delivery does not match the expected format.</exception>
        /// <returns>A product definition graph or null if no context is found.</returns>
        public IProductDefinitionGraph Deserialize(XmlReader xmlReader, string id, ProductLevels productLevel)
        {
            // Skips the declaration and moves onto the root element, then steps inside it, so the
            // search starts with the contexts' children.
            xmlReader.MoveToContent();
            xmlReader.ReadStartElement();

            while (xmlReader.ReadToFollowing(Xml.Elements.Context))
            {
                // Both Id and product level must match; a context with the right Id at another
                // level is skipped.
                if (xmlReader.GetAttribute(Xml.Attributes.Id) != id ||
                    xmlReader.GetAttribute(Xml.Attributes.ProductLevel) != productLevel.ToString())
                    continue;

                // Reads forward to the next graph element anywhere after the matching context,
                // which is expected to be that context's child.
                if (xmlReader.ReadToFollowing("graph"))
                {
                    using (var subtreeReader = xmlReader.ReadSubtree())
                    {
                        // The subtree reader confines the graph deserializer to the graph element
                        // and is disposed before returning.
                        return DeserializeGraph(subtreeReader, productLevel);
                    }
                }

                // A matching context without a following graph ends the search and returns null
                // instead of trying later contexts.
                break;
            }

            return null;
        }

        /// <exception cref="DeliveryXmlSerializerException">Thrown when the delivery does not match the expected format.</exception>
        private IProductDefinitionGraph DeserializeContext(XElement element, ProductLevels productLevel)
        {
            // Only called with context elements found by Deserialize, so this guards internal
            // misuse.
            if (Xml.Elements.Context != element.Name.LocalName)
                throw new ArgumentOutOfRangeException("element");

            // Only the first direct graph child is read; any further graph children are ignored.
            XElement graphElement = element.Element("graph");

            if (graphElement == null)
                throw new DeliveryXmlSerializerException("context has no graph child element");

            return DeserializeGraph(graphElement, productLevel);
        }

        private static IProductDefinitionGraph DeserializeGraph(XElement element, ProductLevels productLevel)
        {
            return
                (IProductDefinitionGraph)
                    XGraphXmlSerializer.Deserialize(element, new ProductDefinitionGraphFactory(productLevel));
        }

        private static IProductDefinitionGraph DeserializeGraph(XmlReader element, ProductLevels productLevel)
        {
            return
                (IProductDefinitionGraph)
                    XGraphXmlSerializer.Deserialize(element, new ProductDefinitionGraphFactory(productLevel));
        }

        /// <summary>Retrieves the value of the product family (i.e. the id) of a serialized product definition file, or null if none was found.</summary>
        /// <param name="file">The file.</param>
        /// <exception cref="DeliveryXmlSerializerException">Thrown when the delivery does not match the expected format.</exception>
        /// <returns></returns>
        public string GetProductFamily(string file)
        {
            var root = LoadElement(file);

            return GetProductFamily(root);
        }

        /// <summary>Retrieves the value of the product family (i.e. the id) of a serialized product definition file, or null if none was found.</summary>
        /// <param name="stream">The stream to get the data from.</param>
        /// <exception cref="DeliveryXmlSerializerException">Thrown when the delivery does not match the expected format.</exception>
        /// <returns></returns>
        public string GetProductFamily(Stream stream)
        {
            var root = LoadElement(stream);

            return GetProductFamily(root);
        }

        /// <summary>Retrieves the value of the product family (i.e. the id) of a serialized product definition file, or null if none was found.</summary>
        /// <param name="element">The contexts element to search in.</param>
        /// <returns></returns>
        public string GetProductFamily(XElement element)
        {
            // Unlike Deserialize, a wrong root here is reported as a format error.
            if (Xml.Elements.Contexts != element.Name.LocalName)
                throw new DeliveryXmlSerializerException("file has no contexts root element");

            var productLevelString = ProductLevels.ProductFamily.ToString();

            // Only direct children are searched, whereas Deserialize also looks at nested
            // contexts.
            var contexts = element.Elements(Xml.Elements.Context);

            foreach (XElement context in contexts)
            {
                string productLevelAttribute = context.GetAttributeValue(Xml.Attributes.ProductLevel);
                // A context without a product level aborts the lookup even if a family context
                // follows it.
                if (string.IsNullOrEmpty(productLevelAttribute))
                    throw new DeliveryXmlSerializerException("context has no ProductLevel attribute");

                if (productLevelAttribute != productLevelString)
                    continue;

                string idValue = context.GetAttributeValue(Xml.Attributes.Id);

                if (string.IsNullOrEmpty(idValue))
                    throw new DeliveryXmlSerializerException("context has no Id attribute");

                // The first product family context wins; later ones are not checked.
                return idValue;
            }

            return null;
        }

        /// <summary>Serializes the given graphs into the given target file.</summary>
        /// <param name="file">The target file.</param>
        /// <param name="graphs">The graphs.</param>
        /// <exception cref="DeliveryXmlSerializerException">Thrown when the delivery does not match the expected format.</exception>
        public void Serialize(string file, IEnumerable<IProductDefinitionGraph> graphs)
        {
            // FileMode.Create truncates an existing file, so a failure during writing leaves a
            // partial file.
            using (var stream = File.Open(file, FileMode.Create, FileAccess.Write))
            {
                Serialize(stream, graphs);
            }
        }

        /// <summary>Serializes the given graphs into the given stream.</summary>
        /// <param name="stream">The target stream.</param>
        /// <param name="graphs">The graphs.</param>
        /// <exception cref="DeliveryXmlSerializerException">Thrown when the delivery does not match the expected format.</exception>
        public void Serialize(Stream stream, IEnumerable<IProductDefinitionGraph> graphs)
        {
            // Graphs without a selected product type sort with an empty key, so the family context
            // comes before all product types.
            var sorted = graphs.OrderBy(GetSortOrder); // sort alphabetically, for consistant export
            var root = SerializeGraphs(sorted);
            root.Save(stream);
        }

        private static string GetSortOrder(IProductDefinitionGraph graph)
        {
            var group = graph.GetSelectedProductType();

            // A graph without a product type is the product family graph.
            if (null == group) 
                return "";

            return group.Name;
        }

        private XElement SerializeGraph(IProductDefinitionGraph graph)
        {
            ProductDefinition productDefinition = graph.GetProductDefinition();
            Structure.Group productType = graph.GetSelectedProductType();

            XAttribute idAttribute;
            XAttribute productLevelAttribute;

            if (null == productType)
            {
                // A family context is identified by the product family value, a product type
                // context by the type's group name.
                idAttribute = new XAttribute(Xml.Attributes.Id, productDefinition.ProductFamily.ToString());
                // The enum is stored by name, which Deserialize relies on when comparing with
                // ToString.
                productLevelAttribute = new XAttribute(Xml.Attributes.ProductLevel, ProductLevels.ProductFamily);
            }
            else
            {
                idAttribute = new XAttribute(Xml.Attributes.Id, productType.Name);
                productLevelAttribute = new XAttribute(Xml.Attributes.ProductLevel,
                                                                    ProductLevels.ProductType);
            }

            var element = new XElement(Xml.Elements.Context, idAttribute,
                                                   productLevelAttribute);

            XElement graphRoot = XGraphXmlSerializer.Serialize(graph);
            element.Add(graphRoot);

            return element;
        }

        private XElement SerializeGraphs(IEnumerable<IProductDefinitionGraph> graphs)
        {
            var stream = new XElement(Xml.Elements.Contexts);
            foreach (var graph in graphs)
            {
                XElement element = SerializeGraph(graph);
                stream.Add(element);
            }

            return stream;
        }

        /// <summary>
        /// DTDs are ignored and no external resources are resolved while loading; whitespace-only
        /// text is dropped.
        /// </summary>
        private static XmlReaderSettings CreateReaderSettings()
        {
            return new XmlReaderSettings
            {
                DtdProcessing = DtdProcessing.Ignore,
                XmlResolver = null,
                IgnoreWhitespace = true
            };
        }

        private static XElement LoadElement(string file)
        {
            using (var reader = XmlReader.Create(file, CreateReaderSettings()))
            {
                return XElement.Load(reader);
            }
        }

        private static XElement LoadElement(Stream stream)
        {
            using (var reader = XmlReader.Create(stream, CreateReaderSettings()))
            {
                return XElement.Load(reader);
            }
        }

        /// <summary>
        /// Element and attribute names are case-sensitive and must match the writer and the reader
        /// paths alike.
        /// </summary>
        private struct Xml
        {
            public struct Attributes
            {
                public const string Id = "Id";
                public const string ProductLevel = "ProductLevel";
            }

            public struct Elements
            {
                public const string Context = "context";
                public const string Contexts = "contexts";
            }
        }
    }
}

/*
 * Converts a sequence of named property dictionaries to and from a single-line XML string.
 * Serialize writes one element per pair, built by the base class's CreatePropertyElement, under a
 * root named "properties". Deserialize parses such a string and fills a temporary
 * IdentifiableAssociation through the base class's DeserializeProperties, then reads the pairs
 * back from it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Graph;

namespace Cyravex.Business.SelectionTool.Helper
{
    /// <summary>
    /// Provides methods for de- and serializing a list of graph properties to a string.
    /// </summary>
    public class GraphPathSerializer : GraphElementXmlSerializer
    {
        #region Public Methods

        public IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> Deserialize(string value)
        {
            // The association is only a carrier: DeserializeProperties fills it from the parsed
            // element and GetGraphPathProperties returns what was read; XElement.Parse throws an
            // XmlException on malformed input.
            var gpContainer = new IdentifiableAssociation();
            DeserializeProperties(XElement.Parse(value), gpContainer);
            return gpContainer.GetGraphPathProperties();
        }

        public string Serialize(IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> values)
        {
            IEnumerable<XElement> propertiesToBeSerialized = values.Select(value => CreatePropertyElement(value.Key, value.Value));
            // The elements are passed as an object array, so each becomes a child of the root; an
            // empty input yields an empty properties element.
            var graphPath = new XElement("properties", propertiesToBeSerialized.OfType<object>().ToArray());
            // DisableFormatting keeps the output free of indentation and line breaks.
            return graphPath.ToString((SaveOptions.DisableFormatting));
        }

        #endregion
    }
}

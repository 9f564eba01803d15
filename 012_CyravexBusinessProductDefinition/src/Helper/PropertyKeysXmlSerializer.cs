/*
 * Reads and writes lists of PropertyKey entries as XML attributes. Save builds a root Properties
 * element holding one PropertyKeys element, with a PropertyKey child per key, and replaces the
 * content of an existing file. Read accepts any root name, walks the children of its PropertyKeys
 * elements and yields a PropertyKey for each child whose attributes are complete, so a saved file
 * can be read back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Cyravex.Business.ProductDefinition.Model.Article;

namespace Cyravex.Business.ProductDefinition.Helper {
    public static class PropertyKeysXmlSerializer {
        private static void AddPropertyKeys(XElement rootElement, IEnumerable<PropertyKey> propertyKeys) {
            var element = new XElement("PropertyKeys");
            foreach (var propertyKey in propertyKeys) {
                var propertyKeyElement = new XElement("PropertyKey");
                propertyKeyElement.SetAttributeValue("Key", propertyKey.Key);
                propertyKeyElement.SetAttributeValue("Source", propertyKey.Source);
                propertyKeyElement.SetAttributeValue("Text", propertyKey.Text);
                // A key without a unit is written as an empty Unit attribute, so Read still finds
                // the attribute on such entries.
                propertyKeyElement.SetAttributeValue("Unit", propertyKey.Unit?.Symbol ?? string.Empty);
                element.Add(propertyKeyElement);
            }
            rootElement.Add(element);
        }

        /// <summary>
        /// Being an iterator, none of the checks below run until the result is first enumerated,
        /// and incomplete entries are skipped silently rather than failing the read.
        /// </summary>
        public static IEnumerable<PropertyKey> Read(string filePath) {
            if (!System.IO.File.Exists(filePath)) {
                throw new System.IO.FileNotFoundException("file not exist.");
            }

            var rootElement = XElement.Load(filePath);
            if (!rootElement.HasElements) {
                throw new System.IO.InvalidDataException("file is empty.");
            }

            var propertyKeys = rootElement.Elements("PropertyKeys").SelectMany(e => e.Elements());
            foreach (var propertyKey in propertyKeys) {
                var key = propertyKey.Attribute("Key");
                if (key == null) {
                    continue;
                }

                var source = propertyKey.Attribute("Source");
                // An entry whose source is not one of PropertyKey.SourceKeys is dropped, the same
                // as one with a missing attribute.
                if (source == null || !PropertyKey.SourceKeys.Contains(source.Value)) {
                    continue;
                }

                var text = propertyKey.Attribute("Text");
                if (text == null) {
                    continue;
                }

                var unit = propertyKey.Attribute("Unit");
                if (unit == null) {
                    continue;
                }

                // A symbol that fails to parse does not drop the entry: the raw symbol is printed
                // and the key is created with a null unit.
                Units.Unit unitOrNull = null;
                try {
                    unitOrNull = Units.Unit.ParseSymbol(unit.Value);
                } catch (System.Exception) {
                    System.Console.WriteLine(unit.Value);
                }

                yield return new PropertyKey(key.Value, text.Value, source.Value, unitOrNull);
            }
        }

        /// <summary>
        /// The target file must already exist; its content is fully replaced and written on one
        /// line with no indentation.
        /// </summary>
        public static void Save(string filePath, IEnumerable<PropertyKey> propertyKeys) {
            if (!System.IO.File.Exists(filePath)) {
                throw new System.IO.FileNotFoundException("file not exist.");
            }

            var element = new XElement("Properties");
            AddPropertyKeys(element, propertyKeys);
            element.Save(filePath, SaveOptions.DisableFormatting);
        }
    }
}

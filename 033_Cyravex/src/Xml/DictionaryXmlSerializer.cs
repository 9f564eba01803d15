/*
 * Reads and writes any IDictionary as a sequence of item elements, each holding a key child and a
 * value child whose contents XmlSerializer produces for the key and value types. WriteXml emits
 * only the items, while ReadXml starts on an enclosing element and consumes it through its end
 * tag, so the caller must write that wrapper for the two to match.
 */
namespace Cyravex.Xml
{
    using System.Collections.Generic;
    using System.Xml;
    using System.Xml.Serialization;

    public class DictionaryXmlSerializer
    {
        public struct Constants
        {
            public const string Item = "item";
            public const string Key = "key";
            public const string Value = "value";
        }

        public static void ReadXml<TKey, TValue>(IDictionary<TKey, TValue> dictionary, XmlReader reader)
        {
            var keySerializer = new XmlSerializer(typeof(TKey));
            var valueSerializer = new XmlSerializer(typeof(TValue));

            // The flag is captured before Read, because after Read moves past a self-closing
            // wrapper it no longer describes that wrapper; an empty wrapper adds no entries.
            var wasEmpty = reader.IsEmptyElement;
            reader.Read();

            if (wasEmpty)
                return;

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement("item");

                reader.ReadStartElement("key");
                var key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadStartElement("value");
                var value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();

                // Add, not the indexer, so a key repeated in the XML fails instead of overwriting
                // the earlier entry.
                dictionary.Add(key, value);

                reader.ReadEndElement();
                // Skips whitespace so the loop condition sees either the next item or the
                // wrapper's end tag.
                reader.MoveToContent();
            }

            reader.ReadEndElement();
        }

        public static void WriteXml<TKey, TValue>(IDictionary<TKey, TValue> dictionary, XmlWriter writer)
        {
            var keySerializer = new XmlSerializer(typeof(TKey));
            var valueSerializer = new XmlSerializer(typeof(TValue));

            foreach (var key in dictionary.Keys)
            {
                writer.WriteStartElement("item");

                writer.WriteStartElement("key");
                keySerializer.Serialize(writer, key);
                writer.WriteEndElement();

                writer.WriteStartElement("value");
                var value = dictionary[key];
                valueSerializer.Serialize(writer, value);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }
    }
}

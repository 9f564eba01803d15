/*
 * Handles the caller element in both directions: an implicit conversion reads one from XML, and
 * GetAttributes plus ToXElement write it back. Reading requires the caller tag and an action
 * attribute, and copies the other attributes as found. Writing always emits action first, then
 * language, name, version and xmlVersion, each only when non-empty, so a read-then-write round
 * trip drops empty attributes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Linq;
using static Cyravex.Base.SelectionTool.Services.IndustryConfigurationValues;
using Cyravex.Xml;

namespace Cyravex.SelectionTool.Platform.Siemens.IndustryConfiguration
{
    [DebuggerDisplay("Action={Action}, Name={Name}, Language={Language}, Version={Version}, XmlVersion={" +
                     "XmlVersion}")]
    public class CallerElement : BaseIndustryConfigurationElement
    {
        public Caller.AttributeValues.ActionTypes Action { get; set; }

        /// <summary>
        /// Used by the deserializer when it assigns an XElement to Caller. Only the local name is
        /// compared, so any namespace on the tag is accepted, while attributes are looked up by
        /// unqualified names.
        /// </summary>
        public static implicit operator CallerElement(XElement element)
        {
            if (Xml.Elements.Caller != element.Name.LocalName)
            {
                throw new IndustryConfigurationException("invalid element");
            }

            CallerElement caller = new CallerElement();
            string attributeActionStringValue = element.GetAttributeValue("action");
            if (string.IsNullOrEmpty(attributeActionStringValue))
            {
                throw new IndustryConfigurationException("invalid element");
            }
            // Parsing ignores case, so differently cased spellings of a member name give the same
            // value; a name that matches no member makes Enum.Parse throw an ArgumentException
            // instead of the IndustryConfigurationException above.
            caller.Action = (Caller.AttributeValues.ActionTypes)Enum.Parse(typeof(Caller.AttributeValues.ActionTypes), attributeActionStringValue, true);
            caller.Language = element.GetAttributeValue("language");
            caller.Name = element.GetAttributeValue("name");
            caller.Version = element.GetAttributeValue("version");
            caller.XmlVersion = element.GetAttributeValue("xmlVersion");
            return caller;
        }

        public string Name { get; set; }

        public string Language { get; set; }

        public string Version { get; set; }

        public string XmlVersion { get; set; }

        /// <summary>
        /// Lazily yields the pairs in output order. ToXElement adds them as unqualified attributes,
        /// so only the element tag takes the namespace.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> GetAttributes()
        {
            yield return new KeyValuePair<string, string>("action", Action.ToString());
            if (!string.IsNullOrEmpty(Language))
            {
                yield return new KeyValuePair<string, string>("language", Language);
            }
            if (!string.IsNullOrEmpty(Name))
            {
                yield return new KeyValuePair<string, string>("name", Name);
            }
            if (!string.IsNullOrEmpty(Version))
            {
                yield return new KeyValuePair<string, string>("version", Version);
            }
            if (!string.IsNullOrEmpty(XmlVersion))
            {
                yield return new KeyValuePair<string, string>("xmlVersion", XmlVersion);
            }
        }

        public override XElement ToXElement(bool includeNamespaceAttribute = false)
        {
            XElement element = CreateXElement(Xml.Elements.Caller, includeNamespaceAttribute);
            foreach (KeyValuePair<string, string> pair in GetAttributes())
            {
                element.Add(new XAttribute(pair.Key, pair.Value));
            }

            return element;
        }

        public struct Xml
        {
            public struct Elements
            {
                public const string Caller = "caller";
            }
        }
    }
}

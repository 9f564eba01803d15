/*
 * Base for the industry configuration XML elements. Each subclass builds its own XElement in
 * ToXElement and uses CreateXElement, so the tag is namespaced once SetNamespace has supplied a
 * namespace.
 */
using System.Xml.Linq;
using Cyravex.Xml;

namespace Cyravex.SelectionTool.Platform.Siemens.IndustryConfiguration
{
    public abstract class BaseIndustryConfigurationElement : IConvertibleToXElement
    {
        public XNamespace Namespace { get; private set; }
        public string NamespacePrefix { get; private set; }

        /// <summary>
        /// Empty prefixes and null namespaces are ignored, so earlier values stay; a namespace set
        /// without a prefix leaves NamespacePrefix null.
        /// </summary>
        public void SetNamespace(string prefix, XNamespace @namespace)
        {
            if (!string.IsNullOrEmpty(prefix))
            {
                NamespacePrefix = prefix;
            }

            if (null != @namespace)
            {
                Namespace = @namespace;
            }
        }

        public abstract XElement ToXElement(bool includeNamespaceAttribute = false);

        /// <summary>
        /// Without a namespace the name stays unqualified; with includeNamespaceAttribute the
        /// element also declares the xmlns prefix for the namespace.
        /// </summary>
        public XElement CreateXElement(string name, bool includeNamespaceAttribute, params object[] content)
        {
            if (null == Namespace)
            {
                return new XElement(name, content);
            }

            if (includeNamespaceAttribute)
            {
                return new XElement(Namespace + name, new XAttribute(XNamespace.Xmlns + NamespacePrefix, Namespace));
            }

            return new XElement(Namespace + name, content);
        }
    }
}

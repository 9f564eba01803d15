using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

namespace Cyravex.Windows.Controls.Xaml
{
    /// <summary>
    /// The styles of the resource dictionaries the rendered contents name, shared by all renderers.
    /// A style is an element with an x:Key; its other attributes, and the Property/Value pairs of
    /// its Setter children, are its attribute keys and values, e.g.
    /// &lt;Style x:Key="TestStyle1" Stroke="Black" StrokeThickness="5" /&gt;.
    /// </summary>
    public class XamlRendererStyles
    {
        private static readonly XamlRendererStyles Instance = new XamlRendererStyles();

        private readonly HashSet<string> _loadedSources = new HashSet<string>();

        private readonly Dictionary<string, Dictionary<string, string>> _styles = new Dictionary<string, Dictionary<string, string>>();

        private XamlRendererStyles()
        {
        }

        public static XamlRendererStyles GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Reads the styles of the resource dictionary at source once: a pack URI from the
        /// application's resources, else a file, relative to the application directory.
        /// A later style of the same key replaces an earlier one.
        /// </summary>
        public void AddElementToResourceDictionary(string source)
        {
            lock (_styles)
            {
                if (!_loadedSources.Add(source))
                {
                    return;
                }

                var uri = new Uri(source, UriKind.RelativeOrAbsolute);
                XElement dictionary;
                if (uri.IsAbsoluteUri && uri.Scheme == PackUriHelper.UriSchemePack)
                {
                    using (var stream = Application.GetResourceStream(uri).Stream)
                    {
                        dictionary = XElement.Load(stream);
                    }
                }
                else
                {
                    dictionary = XElement.Load(uri.IsAbsoluteUri ? uri.LocalPath : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, source));
                }

                foreach (var style in dictionary.Descendants().Where(e => e.Attributes().Any(IsKey)))
                {
                    var values = style.Attributes()
                        .Where(a => !a.IsNamespaceDeclaration && !IsKey(a) && a.Name.LocalName != "TargetType")
                        .ToDictionary(a => a.Name.LocalName, a => a.Value);
                    foreach (var setter in style.Elements().Where(e => e.Attribute("Property") != null))
                    {
                        values[setter.Attribute("Property").Value] = (string) setter.Attribute("Value");
                    }
                    _styles[style.Attributes().First(IsKey).Value] = values;
                }
            }
        }

        /// <summary>
        /// Returns null for a name no loaded dictionary defines.
        /// </summary>
        public Dictionary<string, string> GetStyleByStyleName(string styleName)
        {
            lock (_styles)
            {
                Dictionary<string, string> style;
                return _styles.TryGetValue(styleName, out style) ? style : null;
            }
        }

        private static bool IsKey(XAttribute attribute)
        {
            return attribute.Name.LocalName == "Key";
        }
    }
}

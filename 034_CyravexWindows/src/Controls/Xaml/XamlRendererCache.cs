using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Cyravex.Windows.Controls.Xaml.Shapes;

namespace Cyravex.Windows.Controls.Xaml
{
    /// <summary>
    /// Draw objects already built for a content element and a set of customize properties, shared
    /// by all renderers. The element is matched by reference, the properties by their values.
    /// </summary>
    public static class XamlRendererCache
    {
        private static readonly Dictionary<XElement, Dictionary<string, IList<IDrawObject>>> Cache =
            new Dictionary<XElement, Dictionary<string, IList<IDrawObject>>>();

        public static void AddToCache(IEnumerable<IDrawObject> drawObjects, XElement xamlContent,
            IEnumerable<XamlRendererCustomizeProperty> customizeProperties)
        {
            lock (Cache)
            {
                Dictionary<string, IList<IDrawObject>> entries;
                if (!Cache.TryGetValue(xamlContent, out entries))
                {
                    entries = new Dictionary<string, IList<IDrawObject>>();
                    Cache.Add(xamlContent, entries);
                }
                // A copy, since the renderer clears its own list before the next build.
                entries[GetKey(customizeProperties)] = drawObjects.ToList();
            }
        }

        public static void ClearCache()
        {
            lock (Cache)
            {
                Cache.Clear();
            }
        }

        /// <summary>
        /// Returns null when nothing is cached for the pair.
        /// </summary>
        public static IEnumerable<IDrawObject> GetFromCache(XElement xamlContent,
            IEnumerable<XamlRendererCustomizeProperty> customizeProperties)
        {
            lock (Cache)
            {
                Dictionary<string, IList<IDrawObject>> entries;
                IList<IDrawObject> drawObjects;
                return Cache.TryGetValue(xamlContent, out entries) &&
                       entries.TryGetValue(GetKey(customizeProperties), out drawObjects)
                    ? drawObjects
                    : null;
            }
        }

        private static string GetKey(IEnumerable<XamlRendererCustomizeProperty> customizeProperties)
        {
            return customizeProperties == null
                ? string.Empty
                : string.Join("\n", customizeProperties.Select(p => p.Attribute + "|" + p.PropertyName + "|" + p.PropertyValue));
        }
    }
}

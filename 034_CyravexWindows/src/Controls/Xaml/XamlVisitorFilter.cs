using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Cyravex.Windows.Controls.Xaml
{
    /// <summary>
    /// Copies the content into a new tree of only the elements to draw. An element with a Tag is
    /// optional: it stays when its Tag is AlwaysVisible or when a customize property names its Tag
    /// as PropertyName; with ShowAll every element stays. Canvas resources are registered with the
    /// renderer and left out of the copy.
    /// </summary>
    public class XamlVisitorFilter
    {
        private readonly XamlRenderer _renderer;
        private readonly IEnumerable<XamlRendererCustomizeProperty> _customizeProperties;

        public XamlVisitorFilter(XamlRenderer renderer, IEnumerable<XamlRendererCustomizeProperty> customizeProperties)
        {
            _renderer = renderer;
            _customizeProperties = customizeProperties ?? Enumerable.Empty<XamlRendererCustomizeProperty>();
        }

        public bool ShowAll { get; set; }

        /// <summary>
        /// The copy of the visited root, null when the root itself was left out.
        /// </summary>
        public XElement TransformedElement { get; private set; }

        /// <summary>
        /// Copies element, if it stays, with its attributes under target, then visits its children
        /// under the copy.
        /// </summary>
        public void VisitSimple(XElement element, XElement target)
        {
            if (element.Name.LocalName == XamlRenderer.ElementNames.CanvasResources)
            {
                _renderer.FilterCanvasResource(element);
                return;
            }
            if (!IsVisible(element))
            {
                return;
            }

            var copy = new XElement(element.Name, element.Attributes());
            target.Add(copy);
            if (TransformedElement == null)
            {
                TransformedElement = copy;
            }
            foreach (var child in element.Elements())
            {
                VisitSimple(child, copy);
            }
        }

        private bool IsVisible(XElement element)
        {
            var tag = element.Attribute(XamlRenderer.AttributeKeys.Tag);
            return ShowAll || tag == null || tag.Value == XamlRenderer.AttributeValues.AlwaysVisible ||
                   _customizeProperties.Any(p => p.PropertyName == tag.Value);
        }
    }
}

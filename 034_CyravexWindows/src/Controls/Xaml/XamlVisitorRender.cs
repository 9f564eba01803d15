/*
 * Renders a parsed XAML element tree onto one DrawingContext. It walks the tree depth first and
 * hands each recognised element to the matching Create method of XamlRenderer. The renderer,
 * drawing context, property customisations and area contexts are held for the whole walk and
 * passed unchanged to every call. Only StackPanel also receives the area contexts.
 */
using System.Collections.Generic;
using System.Windows.Media;
using System.Xml.Linq;

namespace Cyravex.Windows.Controls.Xaml
{
    /// <summary>
    /// Walks the filtered content and lets the renderer draw each shape; child elements are drawn
    /// after their parent, so they lie on top. Elements of no shape (transforms, resources) draw
    /// nothing, nor do their children.
    /// </summary>
    public class XamlVisitorRender
    {
        private readonly XamlRenderer _renderer;
        private readonly DrawingContext _drawingContext;
        private readonly IEnumerable<XamlRendererCustomizeProperty> _customizeProperties;
        private readonly IEnumerable<IActionXamlRenderer> _areasContexts;

        public XamlVisitorRender(XamlRenderer renderer, DrawingContext drawingContext,
            IEnumerable<XamlRendererCustomizeProperty> customizeProperties, IEnumerable<IActionXamlRenderer> areasContexts)
        {
            _renderer = renderer;
            _drawingContext = drawingContext;
            _customizeProperties = customizeProperties;
            _areasContexts = areasContexts;
        }

        /// <summary>
        /// Recurses once per nesting level, so an element's whole subtree is drawn before its next
        /// sibling, and siblings go in document order. Example: a Canvas holding a Border that
        /// contains a Label, followed by an Ellipse, draws Canvas, Border, Label, Ellipse.
        /// </summary>
        public void VisitForRender(XElement element, XElement parentElement)
        {
            // A null element draws nothing, so a caller may pass a possibly null root directly.
            if (element == null)
            {
                return;
            }
            // Only the local name is compared, so an element matches whatever XML namespace it
            // carries.
            switch (element.Name.LocalName)
            {
                case XamlRenderer.ElementNames.Border:
                    _renderer.CreateBorder(_drawingContext, element, parentElement, _customizeProperties);
                    break;
                case XamlRenderer.ElementNames.Canvas:
                    _renderer.CreateCanvas(_drawingContext, element, parentElement, _customizeProperties);
                    break;
                case XamlRenderer.ElementNames.Ellipse:
                    _renderer.CreateEllipse(_drawingContext, element, parentElement, _customizeProperties);
                    break;
                case XamlRenderer.ElementNames.Image:
                    _renderer.CreateImage(_drawingContext, element, parentElement, _customizeProperties);
                    break;
                case XamlRenderer.ElementNames.Label:
                    _renderer.CreateLabel(_drawingContext, element, parentElement, _customizeProperties);
                    break;
                case XamlRenderer.ElementNames.Line:
                    _renderer.CreateLine(_drawingContext, element, parentElement, _customizeProperties);
                    break;
                case XamlRenderer.ElementNames.Path:
                    _renderer.CreatePath(_drawingContext, element, parentElement, _customizeProperties);
                    break;
                case XamlRenderer.ElementNames.Polygon:
                    _renderer.CreatePolygon(_drawingContext, element, parentElement, _customizeProperties);
                    break;
                case XamlRenderer.ElementNames.Rectangle:
                    _renderer.CreateRectangle(_drawingContext, element, parentElement, _customizeProperties);
                    break;
                case XamlRenderer.ElementNames.StackPanel:
                    _renderer.CreateStackPanel(_drawingContext, element, parentElement, _customizeProperties, _areasContexts);
                    break;
                // Returning here instead of breaking is what keeps the loop below from visiting
                // the children of unknown elements.
                default:
                    return;
            }
            // Each child gets this element as its parent; the root's parent is whatever the first
            // caller passes.
            foreach (var child in element.Elements())
            {
                VisitForRender(child, element);
            }
        }
    }
}

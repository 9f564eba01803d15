using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Xml.Linq;

namespace Cyravex.Windows.Controls.Xaml.Shapes
{
    /// <summary>
    /// A rectangle that is also a clickable area: drawing it registers it in XamlRenderAreas, bound
    /// to the area context whose Name equals the Name of <see cref="XamlContent"/>, and tells that
    /// context where its area lies.
    /// </summary>
    public class DrawActionRectangle : DrawRectangle
    {
        public XElement XamlContent { get; set; }

        public IList<XamlRendererArea> XamlRenderAreas { get; set; }

        public IEnumerable<IActionXamlRenderer> XamlAreasContexts { get; set; }

        public override void Draw(DrawingContext drawingContext)
        {
            base.Draw(drawingContext);
            if (XamlRenderAreas == null)
            {
                return;
            }

            var name = XamlContent == null ? null : (string) XamlContent.Attributes().FirstOrDefault(a => a.Name.LocalName == "Name");
            var context = XamlAreasContexts == null || name == null
                ? null
                : XamlAreasContexts.FirstOrDefault(c => c != null && c.Name == name);
            if (context != null)
            {
                context.AreaStartX = CanvasLeft;
                context.AreaStartY = CanvasTop;
                context.AreaWidth = Width;
                context.AreaHeight = Height;
            }

            // Every render replays this, so an area of the same bounds is replaced, not added again.
            foreach (var old in XamlRenderAreas.Where(IsSameBounds).ToList())
            {
                XamlRenderAreas.Remove(old);
            }
            XamlRenderAreas.Add(new XamlRendererArea
            {
                ActionXamlRenderer = context,
                StartX = CanvasLeft,
                StartY = CanvasTop,
                Width = Width,
                Height = Height
            });
        }

        private bool IsSameBounds(XamlRendererArea area)
        {
            return area.StartX == CanvasLeft && area.StartY == CanvasTop && area.Width == Width && area.Height == Height;
        }
    }
}

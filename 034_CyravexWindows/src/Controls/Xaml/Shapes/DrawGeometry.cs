using System.Windows.Media;

namespace Cyravex.Windows.Controls.Xaml.Shapes
{
    /// <summary>
    /// A path or polygon. GeometryPen, when set, replaces the outline of LineColor/LineThickness;
    /// TranslateTransform, when set, moves the geometry into place.
    /// </summary>
    public class DrawGeometry : DrawObject
    {
        public Geometry Geometry { get; set; }

        public Pen GeometryPen { get; set; }

        public TranslateTransform TranslateTransform { get; set; }

        public override void Draw(DrawingContext drawingContext)
        {
            if (TranslateTransform != null)
            {
                drawingContext.PushTransform(TranslateTransform);
            }
            drawingContext.DrawGeometry(Background, GeometryPen ?? CreatePen(), Geometry);
            if (TranslateTransform != null)
            {
                drawingContext.Pop();
            }
        }
    }
}

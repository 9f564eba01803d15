/*
 * Fills and outlines a rectangle with Background and the pen from CreatePen.
 */
using System.Windows;
using System.Windows.Media;

namespace Cyravex.Windows.Controls.Xaml.Shapes
{
    /// <summary>
    /// A rectangle at Canvas.Left/Canvas.Top of the given size.
    /// </summary>
    public class DrawRectangle : DrawObject
    {
        public double CanvasLeft { get; set; }

        public double CanvasTop { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public override void Draw(DrawingContext drawingContext)
        {
            // Rect throws on a negative Width or Height, so both must be zero or more.
            drawingContext.DrawRectangle(Background, CreatePen(), new Rect(CanvasLeft, CanvasTop, Width, Height));
        }
    }
}

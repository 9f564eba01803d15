/*
 * Draws a FormattedText at a point, optionally turned by a rotation.
 */
using System.Windows;
using System.Windows.Media;

namespace Cyravex.Windows.Controls.Xaml.Shapes
{
    /// <summary>
    /// Text whose top-left corner is at Canvas.Left/Canvas.Top, turned by RotateTransform when set.
    /// </summary>
    public class DrawText : DrawObject
    {
        public double CanvasLeft { get; set; }

        public double CanvasTop { get; set; }

        public FormattedText FormattedText { get; set; }

        public RotateTransform RotateTransform { get; set; }

        public override void Draw(DrawingContext drawingContext)
        {
            // The transform is pushed only when set and popped under the same test, so every Push
            // has its Pop. The rotation's centre is in canvas coordinates, not relative to the
            // text.
            if (RotateTransform != null)
            {
                drawingContext.PushTransform(RotateTransform);
            }
            drawingContext.DrawText(FormattedText, new Point(CanvasLeft, CanvasTop));
            if (RotateTransform != null)
            {
                drawingContext.Pop();
            }
        }
    }
}

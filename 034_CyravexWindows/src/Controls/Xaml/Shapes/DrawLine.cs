/*
 * Strokes a straight line from (X1, Y1) to (X2, Y2) with the pen from CreatePen; Background is not
 * used, since a line has no area.
 */
using System.Windows;
using System.Windows.Media;

namespace Cyravex.Windows.Controls.Xaml.Shapes
{
    public class DrawLine : DrawObject
    {
        public double X1 { get; set; }

        public double X2 { get; set; }

        public double Y1 { get; set; }

        public double Y2 { get; set; }

        public override void Draw(DrawingContext drawingContext)
        {
            drawingContext.DrawLine(CreatePen(), new Point(X1, Y1), new Point(X2, Y2));
        }
    }
}

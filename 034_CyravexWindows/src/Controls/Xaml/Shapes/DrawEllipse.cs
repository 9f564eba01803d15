/*
 * Fills and outlines an ellipse centred on CenterPoint, with RadiusWidth and RadiusHeight as its
 * horizontal and vertical half-axes, using Background and the pen from CreatePen.
 */
using System.Windows;
using System.Windows.Media;

namespace Cyravex.Windows.Controls.Xaml.Shapes
{
    public class DrawEllipse : DrawObject
    {
        public Point CenterPoint { get; set; }

        public double RadiusWidth { get; set; }

        public double RadiusHeight { get; set; }

        public override void Draw(DrawingContext drawingContext)
        {
            drawingContext.DrawEllipse(Background, CreatePen(), CenterPoint, RadiusWidth, RadiusHeight);
        }
    }
}

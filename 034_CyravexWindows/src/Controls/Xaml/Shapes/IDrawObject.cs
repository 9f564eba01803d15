/*
 * Contract for a shape that draws itself into a WPF DrawingContext.
 */
using System.Windows.Media;

namespace Cyravex.Windows.Controls.Xaml.Shapes
{
    public interface IDrawObject
    {
        void Draw(DrawingContext drawingContext);
    }
}

using System.Windows.Media;

namespace Cyravex.Windows.Controls.Xaml.Shapes
{
    /// <summary>
    /// Fill and outline shared by the shapes. No outline is drawn without a LineColor or with a
    /// LineThickness of 0.
    /// </summary>
    public abstract class DrawObject : IDrawObject
    {
        public Brush Background { get; set; }

        public Brush LineColor { get; set; }

        public double LineThickness { get; set; }

        public abstract void Draw(DrawingContext drawingContext);

        protected Pen CreatePen()
        {
            return LineColor == null || LineThickness <= 0 ? null : new Pen(LineColor, LineThickness);
        }
    }
}

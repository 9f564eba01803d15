/*
 * Draws a picture file into a box, scaled by a Stretch mode, centred and clipped to the box. The
 * bitmap is loaded and frozen on the first Draw call and reused afterwards, so a later change of
 * ImageUri has no effect.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Cyravex.Windows.Controls.Xaml.Shapes
{
    /// <summary>
    /// The picture file of ImageUri placed into the box at Canvas.Left/Canvas.Top as Stretch says.
    /// The file is read once, at the first draw.
    /// </summary>
    public class DrawImage : DrawObject
    {
        private BitmapImage _bitmap;

        public double CanvasLeft { get; set; }

        public double CanvasTop { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public Uri ImageUri { get; set; }

        public Stretch Stretch { get; set; }

        public override void Draw(DrawingContext drawingContext)
        {
            if (_bitmap == null)
            {
                _bitmap = new BitmapImage();
                _bitmap.BeginInit();
                // OnLoad reads the whole file during EndInit, so the frozen bitmap needs nothing
                // further from the file.
                _bitmap.CacheOption = BitmapCacheOption.OnLoad;
                _bitmap.UriSource = ImageUri;
                _bitmap.EndInit();
                _bitmap.Freeze();
            }

            var box = new Rect(CanvasLeft, CanvasTop, Width, Height);
            var scaleX = Width / _bitmap.Width;
            var scaleY = Height / _bitmap.Height;
            // Fill, and any other value, keeps the two scales separate. Example: a 200x100 box and
            // a 100x100 picture give scaleX 2 and scaleY 1. Uniform draws 100x100 at CanvasLeft +
            // 50. UniformToFill draws 200x200 at CanvasTop - 50, with top and bottom cut off. Fill
            // draws 200x100, and None draws 100x100 centred.
            switch (Stretch)
            {
                case Stretch.None:
                    scaleX = scaleY = 1;
                    break;
                case Stretch.Uniform:
                    scaleX = scaleY = Math.Min(scaleX, scaleY);
                    break;
                case Stretch.UniformToFill:
                    scaleX = scaleY = Math.Max(scaleX, scaleY);
                    break;
            }
            var width = _bitmap.Width * scaleX;
            var height = _bitmap.Height * scaleY;
            // Centred in the box; what reaches past the box is cut off.
            drawingContext.PushClip(new RectangleGeometry(box));
            drawingContext.DrawImage(_bitmap, new Rect(CanvasLeft + (Width - width) / 2, CanvasTop + (Height - height) / 2, width, height));
            drawingContext.Pop();
        }
    }
}

using System.IO;
using System.Windows.Media.Imaging;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.Infrastructure
{
    /// <summary>
    /// Writes a rendered network diagram to a PNG file.
    /// </summary>
    internal static class NetworkConfiguratorGraphicExportHelper
    {
        /// <summary>
        /// The image is stored at the zoom the user sees: a zoom factor of 2 doubles width and
        /// height. The 24 V DC view (packageViewMode) keeps the rendered size, because its diagram is
        /// drawn without the zoom. The file gets the given dpi.
        /// </summary>
        public static void Export(BitmapSource bitmapSource, string fileName, double resolution, double zoomFactor, bool packageViewMode)
        {
            BitmapSource image = bitmapSource;
            if (!packageViewMode && zoomFactor > 0 && zoomFactor != 1)
            {
                image = new TransformedBitmap(bitmapSource, new System.Windows.Media.ScaleTransform(zoomFactor, zoomFactor));
            }

            // A new image of the same pixels carries the requested dpi into the file.
            var stride = (image.PixelWidth * image.Format.BitsPerPixel + 7) / 8;
            var pixels = new byte[stride * image.PixelHeight];
            image.CopyPixels(pixels, stride, 0);
            var output = BitmapSource.Create(image.PixelWidth, image.PixelHeight, resolution, resolution, image.Format, image.Palette, pixels, stride);

            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(output));
            using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                encoder.Save(stream);
            }
        }
    }
}

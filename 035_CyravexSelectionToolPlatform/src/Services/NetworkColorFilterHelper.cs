using System.Windows.Media;
using System.Windows.Media.Imaging;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;

namespace Cyravex.SelectionTool.Platform.Services
{
    /// <summary>
    /// Recolours network images by setting greenish-blue and whitish pixels to one fixed colour.
    /// All other pixels, and the alpha of every pixel, are left unchanged.
    /// </summary>
    internal static class NetworkColorFilterHelper
    {
        /// <summary>
        ///   Applies the network color filter.
        /// </summary>
        /// <param name="imageSource">The image source.</param>
        /// <returns>
        ///   The filtered image.
        /// </returns>
        public static BitmapSource ApplyNetworkColorFilter(string imageSource)
        {
            // A string is parsed as an absolute URI. A relative path makes the Uri constructor
            // throw UriFormatException.
            var image = LoadImage(imageSource);
            // The loop assumes 4 bytes per pixel in B, G, R, A order, so any other format is
            // returned unfiltered.
            if (image.Format != PixelFormats.Bgra32)
            {
                return image;
            }

            var pixels = GetPixels(image);
            // Each step of 4 moves to the next pixel. The alpha byte at i + 3 is never read.
            for (var i = 0; i < pixels.Length; i = i + 4)
            {
                if (IsFilteredColor(pixels, i))
                {
                    SetToDefault(pixels, i);
                }
            }

            var pixelFormat = PixelFormats.Bgra32;
            // Width, height and DPI come from the source. The stride of width * 4 matches
            // GetPixels.
            var result = new WriteableBitmap(image.PixelWidth, image.PixelHeight, image.DpiX, image.DpiY, pixelFormat, null);
            result.WritePixels(new System.Windows.Int32Rect(0, 0, image.PixelWidth, image.PixelHeight), pixels, image.PixelWidth * 4, 0);
            // A frozen bitmap is read-only and can be used from threads other than the one that
            // created it.
            result.Freeze();
            return result;
        }

        /// <summary>
        ///   Gets the pixels.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <returns>
        ///   The pixels.
        /// </returns>
        private static byte[] GetPixels(BitmapImage image)
        {
            // Rows are packed without padding: a 10-pixel-wide image has a stride of 40 bytes.
            var stride = image.PixelWidth * 4;
            var pixels = new byte[image.PixelHeight * stride];
            image.CopyPixels(pixels, stride, 0);
            return pixels;
        }

        /// <summary>
        ///   Determines whether the pixel is colored greenish-blueish or white in BGRA32 Format.
        /// </summary>
        /// <param name="pixels">The pixels.</param>
        /// <param name="i">The index of the pixel.</param>
        /// <returns>
        ///   <c>true</c> if the pixel should be colored dark yellow, otherwise <c>false</c>.
        /// </returns>
        private static bool IsFilteredColor(byte[] pixels, int i)
        {
            //Pixel patterns contain 4 octets in the order: BLUE, GREEN, RED, ALPHA
            var blue = pixels[i];
            var green = pixels[i + 1];
            var red = pixels[i + 2];
            //Because the image used to be the color of GREENPROJECTOR, the colors turned out greenish-blueish.
            //We could create another svg and export a png with the correct blank spots or just check for the color of GREENPROJECTOR.
            //To not backoff the interlinked component graphic series, we opted for the filter.
            if (green > 116 && red < 100 && green + 70 > red + blue)
            {
                return true;
            }
            //White spots in circles
            return red > 150 && blue > 150 && red + blue > 3 * green;
        }

        /// <summary>
        ///   Loads the image from the source.
        /// </summary>
        /// <param name="imageSource">The image source.</param>
        /// <returns>
        ///   Any image loaded from the image source.
        /// </returns>
        /// <exception cref="Cyravex.Base.Prism.SelectionTool.BaseModules.Image.GraphicPresenterException">
        ///   Unkown type of image source.
        /// </exception>
        private static BitmapImage LoadImage(object imageSource)
        {
            if (imageSource is BitmapImage)
            {
                return imageSource as BitmapImage;
            }
            else if (imageSource is string)
            {
                return new BitmapImage(new System.Uri(imageSource as string));
            }

            throw new GraphicPresenterException("Unkown type of image source.");
        }

        /// <summary>
        ///   Sets the pixel to the default series graphic color.
        /// </summary>
        /// <param name="pixels">The pixels.</param>
        /// <param name="i">The index of the pixel.</param>
        private static void SetToDefault(byte[] pixels, int i)
        {
            // Only blue, green and red are written. Alpha keeps its original value, so
            // transparency is preserved.
            pixels[i] = /*blue*/133;
            pixels[i + 1] = /*green*/116;
            pixels[i + 2] = /*red*/97;
        }
    }
}

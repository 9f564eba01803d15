using System;
using System.IO;
using System.IO.Compression;
using System.Windows.Media.Imaging;

namespace Cyravex.Windows.Controls.Image
{
    /// <summary>
    /// An image whose picture is given as base64 text, e.g. the payload of an SVG data URI.
    /// </summary>
    public class Base64Image : System.Windows.Controls.Image
    {
        private string _base64Source;

        /// <summary>
        /// True when the bytes under the base64 text are GZip-compressed. Set it before
        /// <see cref="Base64Source"/>, which decodes at once.
        /// </summary>
        public bool ShouldCompress { get; set; }

        /// <summary>
        /// The base64 text of the picture; setting it decodes the picture into Source, null or
        /// empty clears Source.
        /// </summary>
        public string Base64Source
        {
            get { return _base64Source; }
            set
            {
                _base64Source = value;
                Source = string.IsNullOrEmpty(value) ? null : Decode(value, ShouldCompress);
            }
        }

        private static BitmapImage Decode(string base64, bool compressed)
        {
            var bytes = Convert.FromBase64String(base64);
            if (compressed)
            {
                using (var zip = new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress))
                using (var plain = new MemoryStream())
                {
                    zip.CopyTo(plain);
                    bytes = plain.ToArray();
                }
            }

            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            // OnLoad reads the whole stream now, so the stream is not needed afterwards.
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.StreamSource = new MemoryStream(bytes);
            bitmap.EndInit();
            bitmap.Freeze();
            return bitmap;
        }
    }
}

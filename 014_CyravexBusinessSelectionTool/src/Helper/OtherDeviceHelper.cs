using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using Cyravex.Collections.Generic;

namespace Cyravex.Business.SelectionTool.Helper
{
    /// <summary>
    /// Helper class for Other Device related things
    /// </summary>
    public static class OtherDeviceHelper
    {
        /// <summary>
        /// Compresses the specified data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>The compressed data.</returns>
        private static byte[] Compress(byte[] data)
        {
            // The GZip stream is closed before ToArray so its footer is flushed into the memory
            // stream; reading earlier would give truncated data.
            using (var compressedStream = new System.IO.MemoryStream())
            using (var zipStream = new System.IO.Compression.GZipStream(compressedStream, System.IO.Compression.CompressionMode.Compress))
            {
                zipStream.Write(data, 0, data.Length);
                zipStream.Close();
                return compressedStream.ToArray();
            }
        }

        /// <summary>
        /// Converts the bitmapImage to byte array.
        /// </summary>
        /// <param name="bitmapImage">The bitmap image which should be converted.</param>
        /// <returns>The JPEG encoded image data.</returns>
        private static byte[] ConvertToByteArray(BitmapImage bitmapImage)
        {            
            var memoryStream = new System.IO.MemoryStream();

            // Images are re-encoded as JPEG whatever their source format.
            var encoder = new JpegBitmapEncoder { Frames = { BitmapFrame.Create(bitmapImage) } };

            encoder.Save(memoryStream);
            // GetBuffer returns the whole internal buffer, which can be longer than the encoded
            // data.
            return memoryStream.GetBuffer();
        }

        /// <summary>
        /// Decompresses the specified data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>The decompressed data.</returns>
        private static byte[] Decompress(byte[] data)
        {
            using (var compressedStream = new System.IO.MemoryStream(data))
            using (var zipStream = new System.IO.Compression.GZipStream(compressedStream, System.IO.Compression.CompressionMode.Decompress))
            using (var resultStream = new System.IO.MemoryStream())
            {
                var buffer = new byte[4096];
                int read;

                // Read returns 0 only at the end of the compressed data, so the loop copies the
                // full output in 4096-byte chunks.
                while ((read = zipStream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    resultStream.Write(buffer, 0, read);
                }
                return resultStream.ToArray();
            }
        }

        /// <summary>
        /// Gets the graphic.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>The graphic of the device, or null if none is set.</returns>
        public static BitmapImage GetGraphic(Device device)
        {
            // The stored value is a Base64 string of GZip-compressed JPEG bytes, the format
            // SetGraphic writes.
            object property = device.GetProperty("OtherDeviceGraphic");

            if (property == null)
                return null;

            byte[] imageData = Convert.FromBase64String(property.ToString());

            imageData = Decompress(imageData);

            var image = new BitmapImage();

            image.BeginInit();
            image.StreamSource = new System.IO.MemoryStream(imageData);
            image.EndInit();
            // Freezing makes the image usable from threads other than the one that created it.
            image.Freeze();
            
            return image;
        }

        /// <summary>
        /// Gets the running modes.
        /// </summary>
        /// <param name="networkInterface">The network interface.</param>
        /// <returns>The running modes of the network interface.</returns>
        public static IEnumerable<string> GetRunningModes(NetworkInterface networkInterface)
        {
            // Every interface can be slave; master is added only when the CanBeMaster property is
            // true.
            bool canBeMaster = networkInterface.Properties.GetKeyValueAsBool("CanBeMaster");

            List<string> runningModes = new List<string> { "Slave" };

            if (canBeMaster)
                runningModes.Add("Master");

            return runningModes;

        }

        /// <summary>
        /// Sets the graphic.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="path">The path.</param>
        public static void SetGraphic(Device device,string path)
        {
            // A null, empty or non-existent path clears the stored graphic rather than failing.
            if (String.IsNullOrEmpty(path) || !System.IO.File.Exists(path))
            {
                device.RemoveProperty("OtherDeviceGraphic");
            }
            else
            {
                var bitmapImage = new BitmapImage(new Uri(path));

                byte[] imageData = ConvertToByteArray(bitmapImage);

                imageData = Compress(imageData);

                string imageString = Convert.ToBase64String(imageData);
                // Stored as Base64 so the binary image fits in a string property.
                device.SetProperty("OtherDeviceGraphic", imageString, true);
            }
        }
    }
}

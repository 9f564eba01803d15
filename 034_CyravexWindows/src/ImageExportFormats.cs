namespace Cyravex.Windows
{
    /// <summary>
    /// Object defines all available image export files.
    /// </summary>
    public enum ImageExportFormats
    {
        /// <summary>
        /// Selects how an exported image is returned: bytes, bitmap, control or file path.
        /// </summary>
        ByteArray,
        BitmapSource,
        ContentControl,
        ImagePath,
        WpfObject,
        Bitmap,
        Png,
        /// <summary>
        /// The width in pixels of the rendered image.
        /// </summary>
        Width,
        Default,
        NotDefined,
        Base64,
        BitmapImage,
        Picture,
        PngImage,
        Svg
    }
}

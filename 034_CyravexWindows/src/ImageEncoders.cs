namespace Cyravex.Windows
{
    /// <summary>
    /// Object defines all available image encoders.
    /// </summary>
    public enum ImageEncoders
    {
        /// <summary>
        /// Numbering starts at 1, so the default value 0 matches no encoder.
        /// </summary>
        Png = 1,
        Jpeg = 2,
        Bmp = 3,
        Gif = 4,
        Tiff = 5,
        Wmp = 6,
        BitmapEncoder = 7
    }
}

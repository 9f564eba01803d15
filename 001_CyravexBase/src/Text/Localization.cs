namespace Cyravex.Base.Text
{
    /// <summary>
    /// Characters used when texts are shortened for display.
    /// </summary>
    public static class Localization
    {
        /// <summary>
        /// Appended to a text that was cut.
        /// </summary>
        public const string CharacterEllipsis = "...";
    }
}

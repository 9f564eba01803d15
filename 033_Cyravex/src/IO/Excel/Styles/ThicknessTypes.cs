namespace Cyravex.IO.Excel.Styles
{
    /// <summary>
    /// Defines types of a border.
    /// </summary>
    public enum ThicknessTypes
    {
        /// <summary>
        /// None is 0, the default value of an unset field of this type.
        /// </summary>
        None, Thin, Medium, Thick,

        /// <summary>
        /// The names the style readers use: a single line is thin, a double one medium, a heavy
        /// one thick.
        /// </summary>
        Single = Thin, Double = Medium, Heavy = Thick
    }
}

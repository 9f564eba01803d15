namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ValueObjects
{
    /// <summary>
    /// Values rise with severity, so a larger number means a worse result.
    /// </summary>
    public enum ErrorStatus
    {
        /// <summary>
        ///   Beschreibt die Fehlernummer im Erfolgsfall...
        /// </summary>
        Ok = 0,

        /// <summary>
        ///   Beschreibt die Fehlernummer im Warnungfall...
        /// </summary>
        Warning = 1,

        /// <summary>
        ///   Beschreibt die Fehlernummer im Fehlerfall...
        /// </summary>
        Error = 2,
    }
}

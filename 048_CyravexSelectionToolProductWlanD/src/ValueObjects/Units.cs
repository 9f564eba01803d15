namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ValueObjects
{
    /// <summary>
    /// Text keys for unit symbols, not the symbols themselves; they are passed to the localization
    /// service to obtain the displayed unit.
    /// </summary>
    public static class Units
    {
        #region Constants and Fields

        /// <summary>
        ///   Beschreibt das Symbol für Megahertz
        /// </summary>
        /// <value>
        ///   "WlanDistanceCalculator.Units.MHz".
        /// </value>
        public const string MegaHertz = "WlanDistanceCalculator.Units.MHz";

        /// <summary>
        ///   Beschreibt das Symbol für Gigahertz
        /// </summary>
        /// <value>
        ///   "WlanDistanceCalculator.Units.GHz".
        /// </value>
        public const string GigaHertz = "WlanDistanceCalculator.Units.GHz";

        /// <summary>
        ///   Beschreibt das Symbol für die Datenrate
        /// </summary>
        /// <value>
        ///   "WlanDistanceCalculator.Units.MBProS".
        /// </value>
        public const string MegaBytePerSecond = "WlanDistanceCalculator.Units.MBProS";

        /// <summary>
        ///   Beschreibt das Symbol für die Leistungsangabe
        /// </summary>
        /// <value>
        ///   "WlanDistanceCalculator.Units.dBm".
        /// </value>
        public const string DecibelMilliwatt = "WlanDistanceCalculator.Units.dBm";

        /// <summary>
        ///   Beschreibt das Symbol für Dezibel
        /// </summary>
        /// <value>
        ///   "WlanDistanceCalculator.Units.dB".
        /// </value>
        public const string Decibel = "WlanDistanceCalculator.Units.dB";

        /// <summary>
        ///   Beschreibt das Symbol für Dezibel-Isotropic
        /// </summary>
        /// <value>
        ///   "WlanDistanceCalculator.Units.dBi".
        /// </value>
        public const string DecibelIsotropic = "WlanDistanceCalculator.Units.dBi";

        /// <summary>
        ///   Beschreibt das Symbol für Meter (z.B. bei Entfernungswerten)
        /// </summary>
        /// <value>
        ///   "WlanDistanceCalculator.Units.Meter".
        /// </value>
        public const string Meter = "WlanDistanceCalculator.Units.Meter";

        #endregion
    }
}

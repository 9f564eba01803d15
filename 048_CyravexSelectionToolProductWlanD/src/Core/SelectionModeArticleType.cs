namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Core
{
    /// <summary>
    ///   Beschreibt, ob man einen Artikel für den Access Point Bereich oder den Antennenbereich aussuchen möchte (relevant für Profi-Net).
    ///   (NICHT VERWECHSELN MIT "Participants", welches für Access Point 1 (hier als "Antenna" betrachtet) und Access Point 2 (hier als "Device" betrachtet) verantwortlich ist.
    /// </summary>
    public enum SelectionModeArticleType
    {
        /// <summary>
        /// Selects the access point side; not the same as the participant indices.
        /// </summary>
        Device,
        /// <summary>
        /// Selects the antenna side.
        /// </summary>
        Antenna,
        /// <summary>
        /// Selects a participant, the access point side: the same mode as Device.
        /// </summary>
        Participant = Device
    }
}

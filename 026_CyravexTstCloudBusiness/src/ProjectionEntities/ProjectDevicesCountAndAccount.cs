#region


#endregion

namespace Cyravex.TstCloud.Business.ProjectionEntities
{
    /// <summary>
    ///     Datenobjekt, welches die Gerätescount und ob Ownership benötigt wird
    /// </summary>
    public class ProjectDevicesCountAndAccount
    {
        /// <summary>
        ///     Liefert die Devicezahl zurück
        /// </summary>
        public int DeviceCount { get; set; }

        /// <summary>
        ///     Kontoinformation welche für die Ownership (letztendlichen Besitz) verwendet wird
        /// </summary>
        public string AccountId { get; set; }
    }
}

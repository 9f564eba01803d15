#region

using System;
using System.Collections.Generic;
using System.Diagnostics;

#endregion

namespace Cyravex.TstCloud.Business
{
    /// <summary>
    /// Eine Anwendungs-Release mit optionalem technischem und Live-Releasedatum sowie Texten und
    /// Editionen.
    /// </summary>
    [DebuggerDisplay("ReleaseId={ReleaseId}, AppName={Name}, AppVersion={Version}")]
    public class Release
    {
        /// <summary>
        /// Neue Releases erhalten sofort eine ID und leere Sammlungen, sodass Texts und Editions
        /// ohne null-Prüfung befüllt werden können.
        /// </summary>
        public Release()
        {
            ReleaseId = KeyGenerator.GenerateKey();
            Texts = new List<ReleaseText>();
            Editions = new List<ReleaseEdition>();
        }

        /// <summary>
        ///     Erstellungsdatum
        /// </summary>
        public DateTime CreationDate { get; set; }

        /// <summary>
        /// Hinterlegte Release-Editionen
        /// </summary>
        public virtual ICollection<ReleaseEdition> Editions { get; set; }

        /// <summary>
        ///     letztes Änderungsdatum
        /// </summary>
        public DateTime LastModifyDate { get; set; }

        /// <summary>
        ///     ReleaseDate
        /// </summary>
        public virtual ReleaseDate LiveRelease { get; set; }

        /// <summary>
        ///     ID des Live-Releasedatums
        /// </summary>
        public int? LiveReleaseId { get; set; }

        /// <summary>
        ///     Applikations-Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///     Release-ID
        /// </summary>
        public string ReleaseId { get; set; }

        /// <summary>
        ///     ReleaseDate
        /// </summary>
        public virtual ReleaseDate TechnicalRelease { get; set; }

        /// <summary>
        ///     ID des Technical-Releasedatums
        /// </summary>
        public int? TechnicalReleaseId { get; set; }

        /// <summary>
        ///     Liste von Texten zu der jeweiligen Releases
        /// </summary>
        public virtual ICollection<ReleaseText> Texts { get; set; }

        /// <summary>
        ///     Applikations-Version
        /// </summary>
        public string Version { get; set; }
    }
}

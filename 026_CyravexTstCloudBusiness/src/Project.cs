#region

using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics;

#endregion

namespace Cyravex.TstCloud.Business
{
    /// <summary>
    /// Projekt eines Kontos; anders als Folder und Release wird die Id hier nicht im Konstruktor
    /// erzeugt und muss vor dem Speichern gesetzt werden.
    /// </summary>
    [DebuggerDisplay("Id={Id}, ProjectName={ProjectName}, AccountId={AccountId}, UsedBySessionId={UsedBySessionId}")]
    public class Project
    {
        /// <summary>
        ///     Zugehöriger Account
        /// </summary>
        [ForeignKey("AccountId")]
        [Required]
        public Account Account { get; set; }

        /// <summary>
        ///     FremdSchlüssel: AccountId
        /// </summary>
        public string AccountId { get; set; }

        /// <summary>
        ///     Autor des Projektes
        /// </summary>
        public string Author { get; set; }

        /// <summary>
        ///     Inhalt des Projektes
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        ///     Erstellungsdatum
        /// </summary>
        public DateTime CreationDate { get; set; }

        /// <summary>
        ///     Anzahl der Device-Nodes
        /// </summary>
        public int DeviceCount { get; set; }

        /// <summary>
        ///     Referenz zum enthaltenen Ordner
        /// </summary>
        public string FolderId { get; set; }

        /// <summary>
        ///     Projektid
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        ///     letztes Änderungsdatum
        /// </summary>
        public DateTime LastModifyDate { get; set; }

        /// <summary>
        ///     Anzahl der Projekt-Nodes
        /// </summary>
        public int ProjectCount { get; set; }

        /// <summary>
        ///     Name des Projektes
        /// </summary>
        public string ProjectName { get; set; }

        /// <summary>
        ///     Shareinformationen
        /// </summary>
        public virtual ShareInformation ShareInformation { get; set; }

        /// <summary>
        ///     Derzeit in Benutzung
        /// </summary>        
        public string UsedBySessionId { get; set; }

        /// <summary>
        /// Liefert einen zusammengesetzten Schlüssel aus Projekt- und Konto-ID, z. B. Id "p1" und
        /// AccountId "m7" ergeben "p1|m7".
        /// </summary>
        public string GetMergedKey()
        {
            // Enthält Id oder AccountId selbst ein "|", ist der Schlüssel nicht mehr eindeutig
            // zerlegbar; null-Werte ergeben leere Teile, etwa "p1|".
            return string.Format("{0}|{1}", Id, AccountId);
        }
    }
}

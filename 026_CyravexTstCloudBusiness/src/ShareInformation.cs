#region

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics;

#endregion

namespace Cyravex.TstCloud.Business
{
    /// <summary>
    /// Freigabedaten eines Projekts; ist ExpireDate null, gibt es keinen Ablaufzeitpunkt.
    /// </summary>
    [DebuggerDisplay("SharedId={SharedId}, ExpireDate={ExpireDate}, Project={Project}")]
    public class ShareInformation
    {
        public ShareInformation()
        {
            // Die Kontenliste wird vorab angelegt, damit beteiligte Konten ohne null-Prüfung
            // ergänzt werden können; ein Konto kann an mehreren Freigaben beteiligt sein.
            InvolvedCollaborativeAccounts = new List<Account>();
        }

        /// <summary>
        ///     Speichert der Wert, ob dieses Projekt ein Kollaboratives Projekt ist. (Mehrere können zugreifen)
        /// </summary>
        public bool CollaborativeWorking { get; set; }

        /// <summary>
        ///     Erstellungsdatum
        /// </summary>
        public DateTime CreationDate { get; set; }

        /// <summary>
        ///     Ablaufzeitpunkt zum teilen
        /// </summary>
        public DateTime? ExpireDate { get; set; }

        /// <summary>
        ///     Enthält ShareInfo-Schutz mit einem Passwort
        /// </summary>
        public bool HasPassword { get; set; }

        /// <summary>
        ///     Beinhaltet eine Sammlung von Accounts welche an diesem Datensatz arbeiten
        /// </summary>
        public virtual ICollection<Account> InvolvedCollaborativeAccounts { get; set; }

        /// <summary>
        ///     Gibt das Passwort an mit welchem es möglich ist dieses Projekt zu laden
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        ///     Referenz zum geteilten Projekt
        /// </summary>
        public virtual Project Project { get; set; }

        /// <summary>
        ///     Beinhaltet den Inhalt des Project-Devices (zusätzlicher Overhead) um know-how schutz zu ermöglichen
        /// </summary>
        public string ShareContent { get; set; }

        /// <summary>
        ///     Referenz der Sharing-ID
        /// </summary>
        public string SharedId { get; set; }
    }
}

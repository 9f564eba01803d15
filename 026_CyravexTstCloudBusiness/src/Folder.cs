#region

using System.Diagnostics;

#endregion

namespace Cyravex.TstCloud.Business
{
    /// <summary>
    /// Ordner eines Kontos; Verschachtelung erfolgt nur über ParentId, ohne Navigationseigenschaft
    /// zum übergeordneten Ordner.
    /// </summary>
    [DebuggerDisplay("Id={Id}, FolderName={FolderName}, AccountId={AccountId}")]
    public class Folder
    {
        public Folder()
        {
            // Die ID wird schon beim Erzeugen vergeben, damit neue Ordner vor dem Speichern
            // referenziert werden können.
            Id = KeyGenerator.GenerateKey();
            // Ein leerer String statt null kennzeichnet hier einen Ordner ohne übergeordneten
            // Ordner; Abfragen auf Wurzelordner müssen auf leer prüfen.
            ParentId = string.Empty;
        }

        /// <summary>
        ///     Zugehöriger Account
        /// </summary>
        public Account Account { get; set; }

        /// <summary>
        ///     FremdSchlüssel: AccountId
        /// </summary>
        public string AccountId { get; set; }

        /// <summary>
        ///     Name des Folders
        /// </summary>
        public string FolderName { get; set; }

        /// <summary>
        ///     FolderId
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        ///     Id des parents von diesem Ordner (für verschachtelung)
        /// </summary>
        public string ParentId { get; set; }
    }
}

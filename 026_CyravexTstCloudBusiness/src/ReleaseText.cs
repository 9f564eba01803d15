#region

using System.Diagnostics;

#endregion

namespace Cyravex.TstCloud.Business
{
    /// <summary>
    /// Sprachabhängiger Text zu einer Release; pro Release können mehrere Einträge je Sprache und
    /// Type existieren.
    /// </summary>
    [DebuggerDisplay("Id={Id}, Language={Language}, Type={Type}, Text={Value}")]
    public class ReleaseText
    {
        /// <summary>
        ///     Eindeutige ID des Release-Textes
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        ///     Sprache des Textes (z. B. de)
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        ///     Die zugehörige Release
        /// </summary>
        public virtual Release Release { get; set; }

        /// <summary>
        ///     Fremdschlüssel der Release
        /// </summary>
        public string ReleaseId { get; set; }

        /// <summary>
        ///     Der Text-Type (DropDown-Type)
        ///     1 - Features
        ///     2 - Bugfixes
        ///     3 - ReleaseNoteUrls
        /// </summary>
        public TextTypes Type { get; set; }

        /// <summary>
        ///     Der Text
        /// </summary>
        public string Value { get; set; }
    }
}

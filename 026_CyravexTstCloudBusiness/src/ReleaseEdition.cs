#region

using System.Diagnostics;

#endregion

namespace Cyravex.TstCloud.Business
{
    /// <summary>
    /// Eine Edition einer Release; ReleaseId ist der Fremdschlüssel zur Navigation Release und muss
    /// mit deren ReleaseId übereinstimmen.
    /// </summary>
    [DebuggerDisplay("ReleaseId={ReleaseId}, Name={Name}, ZipUrl={ZipUrl}")]
    public class ReleaseEdition
    {
        /// <summary>
        ///     Name der Edition
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///     Die zugehörige Release
        /// </summary>
        public virtual Release Release { get; set; }

        /// <summary>
        ///     Fremdschlüssel der Release
        /// </summary>
        public string ReleaseId { get; set; }
        /// <summary>
        ///     Url zum ZIP
        /// </summary>
        public string ZipUrl { get; set; }
        /// <summary>
        ///     Hash aller zu kopierenden Dateien
        /// </summary>
        public string FilesHash { get; set; }
    }
}

using System;

namespace Cyravex.TstCloud.Business
{
    /// <summary>
    /// Der Text-Type (DropDown-Type)
    /// 1 - Features
    /// 2 - Bugfixes
    /// 3 - ReleaseNoteUrls
    /// </summary>
    public enum TextTypes
    {
        /// <summary>
        /// unbekannt - Standardwert
        /// </summary>
        Unknown,

        /// <summary>
        /// Features
        /// </summary>
        Features,

        /// <summary>
        /// Bugfixes
        /// </summary>
        Bugfixes,
        
        /// <summary>
        /// URLs für Release-Notes
        /// </summary>
        ReleaseNoteUrls
    }
}

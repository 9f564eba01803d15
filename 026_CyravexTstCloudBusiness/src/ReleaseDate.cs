#region

using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics;

#endregion

namespace Cyravex.TstCloud.Business
{
    /// <summary>
    /// Ein Releasedatum; dieselbe Klasse dient sowohl als TechnicalRelease als auch als LiveRelease
    /// einer Release.
    /// </summary>
    [DebuggerDisplay("Id={Id}, Person={Person}, Date={Date}, License-Confirmation={LicenseConfirmationRequired}")]
    public class ReleaseDate
    {
        /// <summary>
        /// Kommentar zum Release Datum
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        ///     Datum
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// Eindeutige ID des Release-Datums
        /// </summary>                   
        public int Id { get; set; }

        /// <summary>
        /// Lizensbestätigung erforderlich        
        /// </summary>
        public bool LicenseConfirmationRequired { get; set; }

        /// <summary>
        ///     Person
        /// </summary>
        public string Person { get; set; }

        /// <summary>
        /// Die zugehörige Release
        /// </summary>
        public virtual Release Release { get; set; }
    }
}

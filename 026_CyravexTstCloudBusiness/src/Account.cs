/*
 * Entity for a mall account keyed by MallId, with free-form Settings text and the projects held
 * under it; the constructor starts Projects as an empty list, so new accounts can take projects
 * without a null check.
 */
#region

using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;

#endregion

namespace Cyravex.TstCloud.Business
{
    [DebuggerDisplay("MallId={MallId}, Project-Count={Projects.Count}")]
    public class Account
    {
        public Account()
        {
            Projects = new List<Project>();
        }

        /// <summary>
        ///     Mall-ID
        /// </summary>
        [Key]
        public string MallId { get; set; }
        /// <summary>
        ///     Settings
        /// </summary>
        public string Settings { get; set; }

        /// <summary>
        ///     Sammlung von Projekten des Kontos
        /// </summary>
        public virtual ICollection<Project> Projects { get; set; }
    }
}

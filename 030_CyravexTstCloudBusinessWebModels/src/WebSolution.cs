/*
 * Extends the business object view of a solution with its creation and last-write times.
 */
using System;
using System.Runtime.Serialization;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.TstCloud.Business.Web.Models
{
    [DataContract]
    public class WebSolution : WebBusinessObject
    {
        public WebSolution()
        {
        }

        public WebSolution(Solution solution) : base((Identifiable)solution)
        {
            // Null is rejected earlier by the base constructor after the Identifiable cast, so
            // this check is not reached for null.
            if (null == solution)
            {
                throw new ArgumentNullException(nameof(solution));
            }

            CreationTime = solution.CreationTime;
            LastWriteTime = solution.LastWriteTime;
        }
        #region Properties

        [DataMember(Name = "creationTime")]
        public DateTime CreationTime
        {
            get;
            set;
        }

        [DataMember(Name = "lastWriteTime")]
        public DateTime LastWriteTime
        {
            get;
            set;
        }
        #endregion Properties
    }
}

/*
 * Carries the outcome of an edition import as a serialized data contract. The errors constructor
 * copies the sequence into an array and sets Success only when that array is empty. The
 * parameterless constructor leaves Errors null and Success false.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Cyravex.TstCloud.Business.Web.Models
{
    [DataContract]
    public class EditionImportResult
    {
        public EditionImportResult()
        {
        }

        public EditionImportResult(IEnumerable<string> errors)
        {
            Errors = errors.ToArray();
            Success = !Errors.Any();
        }

        [DataMember(Name = "errors")]
        public string[] Errors
        {
            get;
            set;
        }

        [DataMember(Name = "success")]
        public bool Success
        {
            get;
            set;
        }
    }
}

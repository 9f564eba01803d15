/*
 * Serializable reference to a catalog item that carries only its string id.
 */
#region

using System.Runtime.Serialization;

#endregion

namespace Cyravex.TstCloud.Business.Editions
{
    [DataContract]
    public class CatalogItem
    {
        #region Properties

        [DataMember(Name = "id")]
        public string Id { get; set; }

        #endregion
    }
}

/*
 * Serializable reference to a theme, identified only by its string id.
 */
#region

using System.Runtime.Serialization;

#endregion

namespace Cyravex.TstCloud.Business.Editions
{
    [DataContract]
    public class Theme
    {
        #region Properties

        [DataMember(Name = "id")]
        public string Id { get; set; }

        #endregion
    }
}

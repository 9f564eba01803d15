/*
 * Serializable edition settings: an id, plus references to a list type, a theme, a standard
 * catalog item, and the chosen catalog items and device types, each serialized under its
 * camel-case name.
 */
#region

using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using Cyravex.TstCloud.Business.Editions;

#endregion

namespace Cyravex.TstCloud.Business.Editions
{
    [DataContract]
    public class Edition
    {
        #region ctor/dtor

        /// <summary>
        /// Both collections are left null here, so a caller must assign them before adding items.
        /// </summary>
        public Edition()
        {
        }

        #endregion

        #region Properties

        [DataMember(Name = "id")]
        public string Id { get; set; }

        [DataMember(Name = "listType")]
        public ListType ListType { get; set; }

        [DataMember(Name = "selectedCatalogItems")]
        public virtual ICollection<CatalogItem> SelectedCatalogItems { get; set; }

        [DataMember(Name = "selectedDeviceTypes")]
        public virtual ICollection<DeviceType> SelectedDeviceTypes { get; set; }

        [DataMember(Name = "standardKmat")]
        public CatalogItem StandardKmat { get; set; }

        [DataMember(Name = "theme")]
        public Theme Theme { get; set; }

        #endregion
    }
}

/*
 * Describes one accessory selection for an accessory type: catalog and accessory Mlfb lists, extra
 * string properties and a selected group id.
 */
using System;
using System.Collections.Generic;

namespace Cyravex.Base.ValueObjects.ModuleAccessories
{
    public class AccessoriesSelectionItem
    {
        #region Construction

        public AccessoriesSelectionItem(string accessoryType)
        {
            // A null or empty type is rejected. The type cannot change after construction, while
            // the collections start empty but can be replaced.
            if (string.IsNullOrEmpty(accessoryType))
            {
                throw new ArgumentNullException("accessoryType");
            }

            AccessoryType = accessoryType;
            CatalogMlfbs = new List<string>();
            AccessoryMlfbs = new List<string>();
            Properties = new Dictionary<string, string>();
        }

        #endregion

        #region Properties

        public IEnumerable<string> AccessoryMlfbs { get; set; }
        public string AccessoryType { get; private set; }
        public IList<string> CatalogMlfbs { get; set; }
        public Dictionary<string, string> Properties { get; set; }
        public string SelectedGroupId { get; set; }

        #endregion
    }
}

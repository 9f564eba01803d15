/*
 * Represents one row of a property comparison: a key and its localized form, raw and localized
 * values for the compared items, a header flag and a structure level. Value equality covers all
 * six properties, while the hash uses only the two keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Cyravex.TstCloud.Business.Web.Models
{
    [DataContract]
    public class WebCompareValue : IEquatable<WebCompareValue>
    {
        #region Properties

        [DataMember(Name = "isHeader")]
        public bool IsHeader
        {
            get;
            set;
        }

        [DataMember(Name = "localizedPropertyKey")]
        public string LocalizedPropertyKey
        {
            get;
            set;
        }

        [DataMember(Name = "localizedPropertyValues")]
        public List<object> LocalizedPropertyValues
        {
            get;
            set;
        }

        [DataMember(Name = "propertyKey")]
        public string PropertyKey
        {
            get;
            set;
        }

        [DataMember(Name = "propertyValues")]
        public List<object> PropertyValues
        {
            get;
            set;
        }

        [DataMember(Name = "structureLevel")]
        public int StructureLevel
        {
            get;
            set;
        }

        #endregion Properties

        #region IEquatable

        public override int GetHashCode()
        {
            // Hashing only the keys keeps equal rows hashing alike, since Equals also requires
            // equal keys. A null key counts as 0, and two identical key strings cancel to 0 under
            // XOR.
            var propertyKeyHash = PropertyKey == null ? 0 : PropertyKey.GetHashCode();
            var localizedPropertyKeyHash = LocalizedPropertyKey == null ? 0 : LocalizedPropertyKey.GetHashCode();

            return propertyKeyHash ^ localizedPropertyKeyHash;
        }

        public bool Equals(WebCompareValue other)
        {
            // The checks run from the scalar fields to the value lists and return at the first
            // difference. The other object must not be null.
            if (PropertyKey != other.PropertyKey)
            {
                return false;
            }

            if (!IsHeader.Equals(other.IsHeader))
            {
                return false;
            }

            if (!StructureLevel.Equals(other.StructureLevel))
            {
                return false;
            }

            if (LocalizedPropertyKey != other.LocalizedPropertyKey)
            {
                return false;
            }

            // SequenceEqual compares items in order with default equality, so boxed numbers of
            // different types differ; for example, 1 as int and 1L are unequal. Both lists must be
            // non-null.
            if (!PropertyValues.SequenceEqual(other.PropertyValues))
            {
                return false;
            }

            if (!LocalizedPropertyValues.SequenceEqual(other.LocalizedPropertyValues))
            {
                return false;
            }

            return true;
        }

        #endregion IEquatable
    }
}

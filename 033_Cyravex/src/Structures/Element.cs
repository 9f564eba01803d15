/*
 * A structure leaf whose identity is made entirely of its key/value Properties. Id, Name and Type
 * are typed views over three fixed keys, and equality compares the whole property set rather than
 * references.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Cyravex.Collections.Generic;

namespace Cyravex.Structures
{
    [DebuggerDisplay("Id={Id}, Name={Name}, Type={Type}")]
    public class Element : KeyValueContainer<string, object>, IStructuredContextItem, IEquatable<Element>
    {
        public string Id
        {
            get { return Properties.GetKeyValue(PropertyNames.Id) as string; }
            set { Properties.SetKeyValue(PropertyNames.Id, value); }
        }

        public bool IsValid
        {
            // Valid when at least one of Id, Name or Type is non-empty; an element with none of
            // them set is invalid.
            get { return !string.IsNullOrEmpty(Id) || !string.IsNullOrEmpty(Name) || !string.IsNullOrEmpty(Type); }
        }

        public string Name
        {
            get { return Properties.GetKeyValue(PropertyNames.Name) as string; }
            set { Properties.SetKeyValue(PropertyNames.Name, value); }
        }

        public string Type
        {
            get { return Properties.GetKeyValue(PropertyNames.Type) as string; }
            set { Properties.SetKeyValue(PropertyNames.Type, value); }
        }

        /// <summary>
        /// Equal when both hold the same number of keys and every key here exists in the other with
        /// an object.Equals-equal value. For example, {Id:"a"} and {Id:"a", Name:"b"} fail on
        /// count.
        /// </summary>
        public bool Equals(Element other)
        {
            if (Properties.Count != other.Properties.Count) {
                return false;
            }

            foreach (var key in Properties.Keys) {
                if (!other.Properties.ContainsKey(key)) {
                    return false;
                }

                // Because the counts already match and every key here is found in the other, this
                // loop also covers the other direction.
                var v0 = Properties[key];
                var v1 = other.Properties.GetKeyValue(key);

                if (!object.Equals(v0, v1)) {
                    return false;
                }
            }

            return true;
        }

        public struct PropertyNames
        {
            public const string Id = "Id";
            public const string Name = "Name";
            public const string Type = "Type";
        }
    }
}

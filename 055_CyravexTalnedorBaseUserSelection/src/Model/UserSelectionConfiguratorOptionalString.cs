using System;
using System.Linq;

using Cyravex.Collections.Generic;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Model
{
    /// <summary>
    /// Implementation of UserSelectionConfiguratorOptionalValue for string
    /// </summary>
    public class UserSelectionConfiguratorOptionalString : UserSelectionConfiguratorOptionalValue<string>
    {
        private const string AvailableValuesPropertyKey = "AvailableValues";
        private const string ConflictingValuesPropertyKey = "ConflictingValues";

        private const string NullablePropertyKey = "Nullable";

        /// <summary>
        /// Gets or sets the available values.
        /// </summary>
        /// <value>
        /// The available values.
        /// </value>
        public ScalarTypeList<string> AvailableValues
        {
            get
            {
                if(Properties.ContainsKey(AvailableValuesPropertyKey))
                {
                    // A stored object of another type yields null here rather than an exception.
                    return Properties[AvailableValuesPropertyKey] as ScalarTypeList<string>;
                }
                // The getter never stores this empty list, so adding to the returned list does not
                // change the model; assign a list through the setter instead.
                return new ScalarTypeList<string>();
            }
            set
            {
                if(null == value)
                {
                    throw new UserSelectionConfiguratorException("AvailableValues is null.");
                }

                // Null or empty entries are rejected so every stored value is a usable string.
                if(value.Any(string.IsNullOrEmpty))
                {
                    throw new UserSelectionConfiguratorException("A Value in AvailableValues is null or empty." );
                }

                Properties[AvailableValuesPropertyKey] = value;
            }
        }
        /// <summary>
        /// Gets or sets the conflicting values list.
        /// </summary>
        /// <value>
        /// The conflicting values.
        /// </value>
        public ScalarTypeList<string> ConflictingValues
        {
            get
            {
                if(Properties.ContainsKey(ConflictingValuesPropertyKey))
                {
                    return Properties[ConflictingValuesPropertyKey] as ScalarTypeList<string>;
                }
                // As with AvailableValues, changes to this empty list are not kept.
                return new ScalarTypeList<string>();
            }
            set
            {
                if(null == value)
                {
                    throw new UserSelectionConfiguratorException("ConflictingValues is null.");
                }

                // The same rules as AvailableValues apply: a null list or a null or empty entry
                // throws.
                if(value.Any(string.IsNullOrEmpty))
                {
                    throw new UserSelectionConfiguratorException("A Value in ConflictingValues is null or empty.");
                }

                Properties[ConflictingValuesPropertyKey] = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is nullable.
        /// </summary>
        /// <value>
        ///   <c>true</c> if nullable; otherwise, <c>false</c>.
        /// </value>
        public bool Nullable
        {
            get
            {
                object storedValue;
                bool found = Properties.TryGetValue(NullablePropertyKey,out storedValue);
                if (found)
                {
                    // The stored value is cast to string, so a non-string under this key throws
                    // InvalidCastException.
                    return StringToBool((string)storedValue);
                }

                // A missing key reads as not nullable.
                return false;
            }

            set { Properties[NullablePropertyKey] = BoolToString(value); }
        }

        /// <summary>
        /// Creates the storage format.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        protected override string CreateStorageFormat(string value)
        {
            // Strings are stored unchanged, so the value and its storage form are the same.
            return value;
        }

        /// <summary>
        /// Parses the storage format.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        protected override string ParseStorageFormat(string value)
        {
            return value;
        }
    }
}

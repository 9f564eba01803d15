using System.Diagnostics;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Model
{
    /// <summary>
    /// Container for optional values.
    /// </summary>
    /// <typeparam name="T">Type of value</typeparam>
    [DebuggerDisplay("TreeId={TreeId} Value={Value}")]
    public abstract class UserSelectionConfiguratorOptionalValue<T> : UserSelectionConfiguratorOptionalValueBase
    {
        /// <summary>
        /// Creates the storage format.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        protected abstract string CreateStorageFormat( T value );

        /// <summary>
        /// Parses the storage format.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        protected abstract T ParseStorageFormat( string value );

        /// <summary>
        /// C'tor of UserSelectionConfiguratorOptionalValue class
        /// </summary>
        protected UserSelectionConfiguratorOptionalValue()
        {
            // A new instance starts with no value, so reading Value throws until a value is set.
            HasValue = false;
        }

        /// <summary>
        /// Gets or sets the value.
        /// set also enables value usage
        /// </summary>
        public T Value
        {
            get
            {
                // Reading an unset value is an error; use GetValueOrDefault when the value may be
                // absent.
                if (!HasValue)
                {
                    throw new System.InvalidOperationException("Value was accessed while null.");
                }
                return ParseStorageFormat(Properties[ValuePropertyKey] as string);
            }

            set
            {
                // Assigning any value, even null, marks the value as present and puts it into
                // graph calculation.
                HasValue = true;
                Properties[ValuePropertyKey] = CreateStorageFormat( value );
            }
        }

        /// <summary>
        /// Gets the value of this instance or the default of <typeparamref name="T"/> if
        /// <see cref="HasValue"/> is false, e.g. null for a string and 0 for an int.
        /// </summary>
        public T GetValueOrDefault()
        {
            return GetValueOrDefault(default(T));
        }

        /// <summary>
        /// Gets the value of this instance or a default value if <see cref="HasValue"/> is false.
        /// </summary>
        /// <returns></returns>
        public T GetValueOrDefault( T defaultValue )
        {
            if( !HasValue )
            {
                return defaultValue;
            }

            // This goes through the Value getter, so the stored text is parsed again on every
            // call.
            return Value;
        }
    }
}

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Model
{
    /// <summary>
    /// Container for optional values
    /// </summary>
    public abstract class UserSelectionConfiguratorOptionalValueBase : UserSelectionConfiguratorBusinessObject
    {
        private const string IsRequiredPropertyKey = "IsRequired";
        private const string IsInternalPropertyKey = "IsInternal";
        protected const string ValuePropertyKey = "Value";

        /// <summary>
        /// get if value is defined
        /// set if a value should be used during the calculation of the graph
        /// </summary>
        public bool HasValue { get; protected set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is internal.
        /// Internal selections have no representation in the user interface's user selection list.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is internal; otherwise, <c>false</c>.
        /// </value>
        public bool IsInternal
        {
            get
            {
                object storedValue;
                bool found = Properties.TryGetValue(IsInternalPropertyKey, out storedValue);
                if(found)
                {
                    // Flags are stored as strings; a non-string stored under this key throws
                    // InvalidCastException.
                    return StringToBool((string)storedValue);
                }

                // A missing key reads as false, so a flag that was never set counts as not
                // internal.
                return false;
            }

            set { Properties[IsInternalPropertyKey] = BoolToString(value); }
        }

        /// <summary>
        /// get or set a value indicating whether the value is required in the user selection
        /// </summary>
        public bool IsRequired
        {
            get
            {
                object storedValue;
                bool found = Properties.TryGetValue(IsRequiredPropertyKey,out storedValue);
                if(found)
                {
                    return StringToBool((string)storedValue);
                }

                // A missing key reads as not required.
                return false;
            }

            set { Properties[IsRequiredPropertyKey] = BoolToString(value); }
        }

        /// <summary>
        /// Clear property value and remove it from model
        /// </summary>
        public void ClearValue()
        {
            // The flag and the stored entry are cleared together, so Value cannot return a stale
            // value.
            HasValue = false;
            if(Properties.ContainsKey(ValuePropertyKey))
            {
                Properties.Remove(ValuePropertyKey);
            }
        }
    }

}

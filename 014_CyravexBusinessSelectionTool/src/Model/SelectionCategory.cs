namespace Cyravex.Business.SelectionTool.Model
{
    using System;
    using System.Runtime.Serialization;
    using Cyravex.Collections.Generic;

    /// <summary>
    /// Instances of this class represent SelectionTypes of the type Selection-Category.
    /// </summary>
    /// <remarks>
    /// SelectionCategory is a Structure Level for further SelectionOptions or further SelectionGoups
    /// The Identifier is the TextID of the severall last underling SelectionOption or the testId of the ResourceText
    /// </remarks>
    [Serializable]
    public class SelectionCategory : SelectionNode 
    {
        #region Constructors
        
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectionCategory"/> class.
        /// </summary>
        /// <param name="textId">The text id.</param>
        /// <param name="selectionCategoryType">Type of the selection category.</param>
        /// <param name="tableColumn">The database table column this selection category is representing.</param>
        public SelectionCategory(string textId, string selectionCategoryType, string tableColumn = null)
            : this(textId, selectionCategoryType, tableColumn, null)
        {
            // These two assignments repeat what the chained constructor already did, so the result
            // is the same either way.
            this.Type = "SelectionCategory";
            this.Cloneable = bool.FalseString;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectionCategory"/> class.
        /// </summary>
        /// <param name="textId">The text id.</param>
        /// <param name="selectionCategoryType">Type of the selection category.</param>
        /// <param name="tableColumn">The database table column this selection category is representing.</param>
        /// <param name="optionType">The &quot;AND&quot; or &quot;OR&quot; type.</param>
        public SelectionCategory(string textId, string selectionCategoryType, string tableColumn, string optionType)
            : base(textId)
        {
            this.Type = "SelectionCategory";
            // A null category type is stored as an empty string, so the getter never returns null
            // after construction.
            this.SelectionCategoryType = selectionCategoryType ?? "";
            this.TableColumn = tableColumn;
            // A null or empty option type leaves OptionType unset rather than storing an empty
            // value.
            if (!string.IsNullOrEmpty(optionType))
            {
                this.OptionType = optionType;
            }

            // Categories built without an explicit cloneable flag default to "False".
            this.Cloneable = bool.FalseString;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectionCategory"/> class.
        /// </summary>
        /// <param name="textId">The text id.</param>
        /// <param name="selectionCategoryType">Type of the selection category.</param>
        /// <param name="tableColumn">The database table column this selection category is representing.</param>
        /// <param name="optionType">The &quot;AND&quot; or &quot;OR&quot; type.</param>
        /// <param name="cloneable">True if selection category is allowed to be cloned for a new device in the same project.</param>
        public SelectionCategory(string textId, string selectionCategoryType, string tableColumn, string optionType, string cloneable)
            : base(textId)
        {
            this.Type = "SelectionCategory";
            this.SelectionCategoryType = selectionCategoryType ?? "";
            this.TableColumn = tableColumn;
            if (!string.IsNullOrEmpty(optionType))
            {
                this.OptionType = optionType;
            }

            // The flag is kept as a string; null or empty falls back to "False", and any other
            // text is stored unchanged.
            this.Cloneable = !string.IsNullOrEmpty(cloneable) ? cloneable : bool.FalseString;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectionCategory"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected SelectionCategory(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion
        #region PropertyNames

        /// <summary>
        /// Strings constants for type save naming.
        /// </summary>
        public struct PropertyNames
        {
            /// <summary>
            /// Property: <see cref="SelectionCategory.OptionType"/>
            /// </summary>
            public const string OptionType = "OptionType";

            /// <summary>
            /// Property: <see cref="SelectionCategory.SelectionCategoryType"/>
            /// </summary>
            public const string SelectionCategoryType = "SelectionCategoryType";

            /// <summary>
            /// Property: <see cref="SelectionCategory.TableColumn"/>
            /// </summary>
            public const string TableColumn = "TableColumn";

            /// <summary>
            /// Property: <see cref="SelectionCategory.Cloneable"/>
            /// </summary>
            public const string Cloneable = "Cloneable";
        }

        /// <summary>
        /// Strings constants for type save naming.
        /// </summary>
        public struct SelectionType
        {
            /// <summary>
            /// Multi selection type.
            /// </summary>
            public const string Multi = "Multi";

            /// <summary>
            /// Single selection type.
            /// </summary>
            public const string Single = "Single";
        }

        /// <summary>
        /// Strings constants for type save naming.
        /// </summary>
        public struct OptionTypeValues
        {
            /// <summary>
            /// AND
            /// </summary>
            public const string And = "AND";

            /// <summary>
            /// OR
            /// </summary>
            public const string Or = "OR";
        }

        #endregion
        #region Public properties

        /// <summary>
        /// Gets or sets the type of the option.
        /// </summary>
        /// <value>
        /// The type of the option.
        /// </value>
        public string OptionType
        {
            get
            {
                // Returns null when the key is missing or the stored value is not a string.
                return this.Properties.GetKeyValue(PropertyNames.OptionType) as string;
            }

            set
            {
                this.Properties.SetKeyValue(PropertyNames.OptionType, value);
            }
        }

        /// <summary>
        /// Gets or sets the type of the selection category.
        /// </summary>
        /// <value>
        /// The type of the selection category.
        /// </value>
        public string SelectionCategoryType
        {
            get
            {
                return this.Properties.GetKeyValue(PropertyNames.SelectionCategoryType) as string;
            }

            set
            {
                this.Properties.SetKeyValue(PropertyNames.SelectionCategoryType, value);
            }
        }

        /// <summary>
        /// Gets or sets the table column.
        /// </summary>
        /// <value>
        /// The table column.
        /// </value>
        public string TableColumn
        {
            get
            {
                return this.Properties.GetKeyValue(PropertyNames.TableColumn) as string;
            }

            set
            {
                this.Properties.SetKeyValue(PropertyNames.TableColumn, value);
            }
        }

        /// <summary>
        /// Gets or sets the cloneable of the selection category.
        /// </summary>
        /// <value>
        /// The cloneable.
        /// </value>
        public string Cloneable
        {
            get
            {
                // The value is a string such as "False", not a bool, so callers must parse or
                // compare it as text.
                return this.Properties.GetKeyValue(PropertyNames.Cloneable) as string;
            }

            set
            {
                this.Properties.SetKeyValue(PropertyNames.Cloneable, value);
            }
        }

        #endregion
        #region Overrides 

        /// <summary>
        /// Creates a copy of the instance.
        /// </summary>
        /// <returns>
        /// A copy of the instance.
        /// </returns>
        public override object Clone()
        {
            // Uses the five-argument constructor so that Cloneable is passed through rather than
            // reset to "False".
            var selectionCategory = new SelectionCategory(this.SelectionTypeId,
                                                          this.SelectionCategoryType,
                                                          this.TableColumn,
                                                          this.OptionType,
                                                          this.Cloneable);
            // Applied after construction, so the copied properties overwrite the values the
            // constructor set.
            this.CopyPropertiesTo(selectionCategory);
            return selectionCategory;
        }

        #endregion
    }
}

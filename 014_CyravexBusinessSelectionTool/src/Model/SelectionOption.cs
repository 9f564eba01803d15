namespace Cyravex.Business.SelectionTool.Model
{
    using System;
    using System.Runtime.Serialization;
    using Cyravex.Collections.Generic;
    using Cyravex.Units;

    /// <summary>
    /// Instances of this class represent SelectionTypes of the type Selection-Option.
    /// </summary>
    [Serializable]
    public class SelectionOption : SelectionNode
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectionOption"/> class.
        /// </summary>
        /// <param name="selectionTypeId">The selection type id string from the database</param>
        /// <inheritdoc />
        public SelectionOption(string selectionTypeId)
            : base(selectionTypeId)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectionOption"/> class.
        /// </summary>
        /// <param name="selectionTypeId">The selection type id string from the database</param>
        /// <param name="tableColumn">The database table column this selection option is representing.</param>
        /// <param name="tableValue">The database table value this selection option is representing.</param>
        /// <inheritdoc />
        public SelectionOption(string selectionTypeId, string tableColumn, string tableValue)
            : base(selectionTypeId)
        {
            // Both values go into the Properties store, so CopyPropertiesTo carries them into
            // clones.
            this.TableColumn = tableColumn;
            this.TableValue = tableValue;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectionOption"/> class.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
        /// <inheritdoc />
        protected SelectionOption(SerializationInfo info,
                         StreamingContext context)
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
            /// Property: TableColumn
            /// </summary>
            public const string TableColumn = "TableColumn";

            /// <summary>
            /// Property: TableValue
            /// </summary>
            public const string TableValue = "TableValue";

            /// <summary>
            /// Property: TargetUnit
            /// </summary>
            public const string TargetUnit = "TargetUnit";
        }

        /// <summary>
        /// Key names for entries in the Properties store; the dotted names group the copy-path and
        /// evaluation entries.
        /// </summary>
        public struct Keys
        {
            /// <summary>
            /// Defines a key to find the Value of a Selectionoption
            /// </summary>
            public const string Value = "Value";

            /// <summary>
            /// Defines a key for the GroupId for this SelectionTypeId
            /// </summary>
            public const string SelectionGroupTypeId = "CopySelectionOptionPath.SelectionGroupTypeId";

            /// <summary>
            /// Defines a key for the CategoryId for this SelectionTypeId
            /// </summary>
            public const string SelectionCategoryTypeId = "CopySelectionOptionPath.SelectionCategoryTypeId";

            /// <summary>
            /// Defines a key for the OptionId for this SelectionTypeId
            /// </summary>
            public const string SelectionOptionTypeId = "CopySelectionOptionPath.SelectionOptionTypeId";

            /// <summary>
            /// Defines a key for the EvaluationType.
            /// </summary>
            public const string EvaluationType = "SelectionOptionEvalution.EvaluationType";

            /// <summary>
            /// Defines a key for the Target SelectionOption's TypeID.
            /// </summary>
            public const string TargetSelectionOptionTypeId = "SelectionOptionEvalution.TargetSelectionOptionTypeId";

        }

        /// <summary>
        /// Values expected under the keys above; only Addition is defined for EvaluationType.
        /// </summary>
        public struct Values
        {
            public struct EvaluationType
            {
                /// <summary>
                /// Addition
                /// </summary>
                public const string Addition = "Addition";
            }
        }
        #endregion

        #region Public properties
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
        /// Gets or sets the table value.
        /// </summary>
        /// <value>
        /// The table value.
        /// </value>
        public string TableValue 
        {
            get
            {
                return this.Properties.GetKeyValue(PropertyNames.TableValue) as string;
            }

            set
            {
                this.Properties.SetKeyValue(PropertyNames.TableValue, value);
            }
        }

        /// <summary>
        /// Gets or sets the target unit.
        /// </summary>
        /// <value>
        /// The target unit.
        /// </value>
        public Unit TargetUnit
        {
            get
            {
                var name = this.Properties.GetKeyValue(PropertyNames.TargetUnit) as string;
                return name == null ? null : Unit.ParseName(name);
            }

            set
            {
                // The property store takes scalar values only, so the unit is kept by its name.
                this.Properties.SetKeyValue(PropertyNames.TargetUnit, value == null ? null : value.Name);
            }
        }
        #endregion
        #region Overrides

        /// <summary>
        /// Creates a copy of the instance.
        /// </summary>
        /// <returns>A copy of the instance.</returns>
        public override object Clone()
        {
            var selectionOption = new SelectionOption(this.SelectionTypeId);
            this.CopyPropertiesTo(selectionOption);
            // The selected value is removed so the clone starts unset while its other settings
            // stay; Remove is guarded by ContainsKey.
            if (selectionOption.Properties.ContainsKey(Keys.Value))
            {
                selectionOption.Properties.Remove(Keys.Value);
            }
            return selectionOption;
        }

        #endregion
    }
}
